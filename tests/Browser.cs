using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace telrevex.Tests
{
    /// <summary>An answer from the site: status, redirect target and body.</summary>
    public class Answer
    {
        public HttpStatusCode Status;
        public string Location;
        public string Body;
        /// <summary>
        /// The address asked for last. After redirects are followed, this is the final page.
        /// </summary>
        public string Url;
    }

    /// <summary>Talks to the site as a browser does: keeps cookies, sends the Referer,
    /// follows redirects, and posts a page's form back with its hidden fields.</summary>
    public class Browser
    {
        public readonly CookieContainer Cookies = new CookieContainer();
        /// <summary>Whether Submit sends the Referer and follows the redirect, as a browser does unless told not to.</summary>
        public bool SendReferer = true, Follow = true;
        private readonly HttpClient client;
        private readonly Uri baseUri;

        public Browser(string baseUrl)
        {
            baseUri = new Uri(baseUrl);
            HttpClientHandler handler = new HttpClientHandler();
            // Redirects are followed by Send itself, so each Answer keeps its Location and Url and
            // the Referer can be carried on.
            handler.AllowAutoRedirect = false;
            handler.CookieContainer = Cookies;
            client = new HttpClient(handler);
            client.Timeout = TimeSpan.FromMinutes(3);
        }

        public Answer Get(string url, string referer = null, bool follow = true)
        {
            return Send(HttpMethod.Get, url, null, referer, follow);
        }

        public Answer Post(string url, IEnumerable<KeyValuePair<string, string>> form, string referer = null, bool follow = true)
        {
            return Send(HttpMethod.Post, url, form, referer, follow);
        }

        /// <summary>Posts the form of a page back with its hidden fields and the given name, value pairs;
        /// a name is a control's ID and stands for the field whose name ends with it.</summary>
        public Answer Submit(Answer page, params string[] pairs)
        {
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
            // Matches only hidden inputs whose type comes before name and name before value.
            // Values are HTML-decoded because the page writes them encoded.
            foreach (Match m in Regex.Matches(page.Body, "<input[^>]*type=\"hidden\"[^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\""))
                form.Add(new KeyValuePair<string, string>(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)));
            for (int i = 0; i < pairs.Length; i += 2)
            {
                // A control ID stands for the first field named with "$" plus the ID. When there
                // is none, the ID is used as the field name, as with "message" or "name".
                Match named = Regex.Match(page.Body, "name=\"([^\"]*\\$" + Regex.Escape(pairs[i]) + ")\"");
                string name = named.Success ? named.Groups[1].Value : pairs[i];
                // Only "__" names replace a hidden field already collected. Other names are added,
                // so repeated names, as in the Links rows, are all posted in order.
                form.RemoveAll(f => f.Key == name && name.StartsWith("__"));
                form.Add(new KeyValuePair<string, string>(name, pairs[i + 1]));
            }
            // The form always goes back to the page's own address, which is also the Referer when
            // one is sent.
            return Post(page.Url, form, SendReferer ? page.Url : null, Follow);
        }

        public string Cookie(string name)
        {
            Cookie c = Cookies.GetCookies(baseUri)[name];
            return c == null ? null : c.Value;
        }

        private Answer Send(HttpMethod method, string url, IEnumerable<KeyValuePair<string, string>> form, string referer, bool follow)
        {
            Uri uri = new Uri(baseUri, url);
            HttpRequestMessage request = new HttpRequestMessage(method, uri);
            request.Headers.UserAgent.ParseAdd("Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)");
            if (referer != null)
                request.Headers.Referrer = new Uri(baseUri, referer);
            if (form != null)
                request.Content = new FormUrlEncodedContent(form);
            HttpResponseMessage response = client.SendAsync(request).Result;
            Answer answer = new Answer();
            answer.Status = response.StatusCode;
            answer.Url = uri.ToString();
            // A relative Location is made absolute against the request's address.
            answer.Location = response.Headers.Location == null ? null : new Uri(uri, response.Headers.Location).ToString();
            answer.Body = response.Content.ReadAsStringAsync().Result;
            // Every redirect is followed with a GET that keeps the first request's referer.
            if (follow && answer.Location != null)
                return Get(answer.Location, referer, true);
            return answer;
        }
    }
}
