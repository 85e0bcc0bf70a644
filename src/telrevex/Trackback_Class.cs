/*
 * Receives trackback pings for an article and sends pings to other blogs. ProcessPing checks the
 * request, confirms the article exists, stores the ping, raises the article's trackback count and
 * then drops the Page_ cache entries. It answers with the XML error 0 or error 1 response built by
 * RespondMsg. SendPing posts a form-encoded ping and returns without waiting, while PingResponse
 * closes the response in the background.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Web;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;

namespace telrevex
{
	public class Trackback_Class
	{
		private string OkMsg = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + "<response>\n" + "<error>0</error>\n" + "</response>\n";
		private string PreErrorMsg = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + "<response>\n" + "<error>1</error>\n" + "<message>";
		private string PostErrorMsg = "</message>\n" + "</response>\n";

		public Trackback_Class()
		{
		}

		private string RespondMsg(string msg)
		{
			// A null message means success; any other string is placed inside the message element
			// as given.
			if(msg == null)
				return OkMsg;
			return PreErrorMsg + msg + PostErrorMsg;
		}

		public string ProcessPing(HttpRequest request, int log_id)
		{
			if(request == null || log_id < 0)
				return RespondMsg("Invalid blog item referred.");

			if (!request.HttpMethod.Equals("POST"))
				return RespondMsg("Request MUST submitted in POST method.");

			string title = request.Form["title"];
			string url = request.Form["url"];
			string excerpt = request.Form["excerpt"];
			string blog_name = request.Form["blog_name"];
			string ip = request.UserHostAddress;

			if (url == null || url.Length == 0)
				return RespondMsg("The \"url\" not specified in the POST request.");

			// A missing title falls back to the url, cut to 40 characters by CutLeft.
			if (title == null || title.Length == 0)
				title = CutLeft(url,40);

			DataHandle dh = new DataHandle(HttpContext.Current.Application["Prirolor.DataHandle.OleDb"].ToString());
			dh.TargetTableName = "blog_Article";
			dh.DbSelectRecordFields = "log_id";
			dh.DbConditionAdd("log_id",log_id.ToString(),OleDbType.BigInt);
			if (!dh.ExecuteHasRows())
			{
				dh.Close();
				return RespondMsg("Invalid blog item referred.");
			}
			dh.Reset();
			dh.TargetTableName = "blog_Trackback";
			dh.DbParameterAdd("log_id",log_id.ToString(),OleDbType.BigInt);
			dh.DbParameterAdd("tb_url",url,OleDbType.VarWChar);
			dh.DbParameterAdd("tb_title",title,OleDbType.VarWChar);
			dh.DbParameterAdd("tb_blog",blog_name,OleDbType.VarWChar);
			dh.DbParameterAdd("tb_excerpt",excerpt,OleDbType.VarWChar);
			dh.DbParameterAdd("tb_time",DateTime.Now.ToString(),OleDbType.Date);
			dh.DbParameterAdd("tb_ip",ip,OleDbType.VarChar);
			dh.ExecuteInsert();
			dh.Reset();
			
			dh.ExecuteSqlSentence("UPDATE blog_Article SET log_trackbackCount = log_trackbackCount + 1 WHERE log_id = " + log_id);
			dh.Close();
			// Constructing BlogDefaultLayout first reloads the settings into the cache; the "Page"
			// mode then drops only Page_ keys, so the smiley table is rebuilt later on demand.
			new telrevex.Layout.BlogDefaultLayout().PageCacheClear("Page");
			return RespondMsg(null);
		}

		public void SendPing(string targetUrl, string url, string blog_name, string title, string excerpt)
		{
			HttpWebRequest req = (HttpWebRequest) WebRequest.Create(targetUrl);

			req.Method = "POST";
			req.ContentType = "application/x-www-form-urlencoded; charset=utf-8";

			string postData = "";

			// Null fields are left out of the body; with no url the body starts with "&".
			if (url != null)
				postData += "url=" + HttpUtility.UrlEncode(url);
			if (blog_name != null)
				postData += "&blog_name=" + HttpUtility.UrlEncode(blog_name);
			if (title != null)
				postData += "&title=" + HttpUtility.UrlEncode(title);
			if (excerpt != null)
				postData += "&excerpt=" + HttpUtility.UrlEncode(excerpt);

			byte [] data = Encoding.UTF8.GetBytes(postData);

			req.ContentLength = data.Length;

			using (Stream outStream = req.GetRequestStream())
			{
				outStream.Write(data, 0, data.Length);
			}

			req.BeginGetResponse(new AsyncCallback(PingResponse), req); // send, but don't wait for response
		}

		private static void PingResponse(IAsyncResult ar)
		{
			// EndGetResponse throws WebException on error status codes or network failure; the
			// exception is ignored, since no caller waits on the ping.
			try
			{
				((HttpWebRequest) ar.AsyncState).EndGetResponse(ar).Close();
			}
			catch (WebException)
			{
			}
		}

		/// <summary>
		/// For a 50-character url and len 40, the result is the first 38 characters plus six dots,
		/// 44 characters in all; len must be at least 2.
		/// </summary>
		protected string CutLeft(string s,int len)
		{
			if(s.Length > len)
			{
				return s.Substring(0,len - 2) + "......";
			}
			else
			{
				return s;
			}
		}
	}
}
