/*
 * Drives the site through a Browser the way a visitor or the administrator would, so tests can set
 * up articles, comments and messages. Admin returns a logged-in Browser. The form helpers each
 * fetch a page and post it back with Submit. Before a form is posted, CheckCode must run on the
 * same Browser, after the form page is loaded.
 */
using System;
using System.Threading;

namespace telrevex.Tests
{
    /// <summary>The flows that many tests walk through, done as a user does them in a browser.</summary>
    public static class Blog
    {
        /// <summary>
        /// The site's exact no-rights message text, for comparing against page bodies.
        /// </summary>
        public const string NoRights = "你没有进行此操作的权限";

        public static string CheckCode(Browser b, string form)
        {
            // Requesting the image makes the site store a fresh code for this form name in the
            // session. The second request reads that code back, which works only because both
            // requests share this Browser's session cookie.
            b.Get("CheckCode.ashx?name=" + form);
            return b.Get("SessionCode.ashx?name=" + form).Body;
        }

        public static Browser Admin(SiteFixture site)
        {
            Browser b = new Browser(site.BaseUrl);
            Answer page = b.Get("BlogEdit.aspx?act=UserLogin", "Default.aspx");
            b.Submit(page, "txt_UserName", "admin", "txt_Password", "admin888", "rbtnl_CookiesDay", "1",
                "txt_CheckCode", CheckCode(b, "login"), "btn_Login", "login");
            // Fails fast when the blUser cookie doesn't name admin, so later steps never run
            // silently as an anonymous visitor.
            if (b.Cookie("blUser") != "admin")
                throw new InvalidOperationException("admin login failed");
            return b;
        }

        /// <summary>Posts a new article through BlogEdit.aspx and answers its log_id.</summary>
        public static int NewArticle(SiteFixture site, Browser admin, string title, string content, params string[] more)
        {
            Answer page = admin.Get("BlogEdit.aspx", "Default.aspx");
            // Defaults for an article in category 1. The reading tests use ddl_log_mode "1" for a
            // public article and "0" for a draft.
            string[] fields = { "ddl_log_catid", "1", "txt_log_title", title, "fckMessage", content, "ddl_log_mode", "1",
                "txt_log_postTime", "", "txt_log_trackbackurl", "", "btn_Submit", "submit" };
            System.Collections.Generic.List<string> all = new System.Collections.Generic.List<string>(fields);
            // more holds name/value pairs. A name already among the defaults has its value
            // replaced, and any other name is appended. For example, {"ddl_log_mode","0"} turns
            // mode 1 into 0, while {"chk_log_selected","on"} adds a new pair.
            for (int i = 0; i < more.Length; i += 2)
            {
                int at = all.IndexOf(more[i]);
                if (at >= 0)
                    all[at + 1] = more[i + 1];
                else
                    all.AddRange(new[] { more[i], more[i + 1] });
            }
            Answer answer = admin.Submit(page, all.ToArray());
            // The id is looked up by title, so titles must be unique, which is what Unique is for.
            // An empty result means nothing was stored, and the answer body goes into the
            // exception to show why.
            string id = site.Sql("SELECT log_id FROM blog_Article WHERE log_title = '" + title + "'");
            if (id == "")
                throw new InvalidOperationException("no new article: " + answer.Body);
            return int.Parse(id);
        }

        public static Answer Comment(Browser b, int logId, string author, string email, string content)
        {
            Answer page = b.Get("PermaLink.aspx?id=" + logId);
            return b.Submit(page, "txt_comm_username", author, "txt_comm_Email", email, "message", content,
                "txt_CheckCode", CheckCode(b, "comm"), "chk_AutoLogin", "on", "btn_Save", "post");
        }

        public static Answer Message(Browser b, string author, string content)
        {
            Answer page = b.Get("Default.aspx?act=Gb");
            return b.Submit(page, "txt_gb_username", author, "txt_gb_Email", "v@localhost", "message", content,
                "txt_CheckCode", CheckCode(b, "msg"), "btn_Save", "post");
        }

        /// <summary>Admin.aspx, Basic: clear all caches.</summary>
        public static Answer ClearCache(Browser admin)
        {
            Answer page = admin.Get("Admin.aspx?in=Basic", "Default.aspx");
            // Submit replaces the page's hidden __EVENTTARGET with the link button's full name,
            // which raises that link's WebForms postback.
            return admin.Submit(page, "__EVENTTARGET", "Basic$lbtn_CacheClear");
        }

        public static string Unique(string prefix)
        {
            // Eight hex digits of a new GUID keep titles and texts apart across tests and runs.
            // For example, Unique("draft") gives draft followed by 8 hex characters.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static void WaitFor(Func<bool> done)
        {
            // Checks at most 100 times with 200 ms pauses, about 20 seconds in all, and returns
            // quietly either way, so the caller must assert the condition itself.
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(200);
        }
    }
}
