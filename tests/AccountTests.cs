/*
 * Holds xUnit tests that drive the running site over HTTP with Browser and check the results in
 * page bodies and in direct SQL on the site's database. They cover login, logout, the profile,
 * pages that need a login, writing articles, trackback pings and guestbook replies. All share
 * SiteFixture through the "site" collection, so xUnit runs them one after another against the same
 * data. Names from Blog.Unique keep rows apart, and tests that change the admin account set it
 * back.
 */
using System;
using Xunit;

namespace telrevex.Tests
{
    /// <summary>Accounts and writing: jobs U1 to U4 and W1 to W4.</summary>
    [Collection("site")]
    public class AccountTests
    {
        /// <summary>
        /// Shared site handed in by xUnit for the "site" collection.
        /// </summary>
        private readonly SiteFixture site;

        public AccountTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Fetches the home page for its login form, asks for a login check code and submits the
        /// form as admin. A null code sends the value Blog.CheckCode returned; any other code is
        /// posted as given, which lets a test send a wrong one.
        /// </summary>
        private Answer Login(Browser b, string password, string code)
        {
            Answer page = b.Get("Default.aspx");
            string cookie = Blog.CheckCode(b, "login");
            return b.Submit(page, "txt_UserName", "admin", "txt_Password", password, "txt_CheckCode", code ?? cookie, "btn_Login", "login");
        }

        [Fact]
        public void U1_login_from_the_sidebar_and_the_login_page_sets_blUser_and_shows_the_user()
        {
            Browser b = new Browser(site.BaseUrl);
            // The message box page comes back, and the blUser cookie then holds the user name.
            Answer box = Login(b, "admin888", null);
            Assert.Contains("你已经登录", box.Body);
            Assert.Equal("admin", b.Cookie("blUser"));
            string page = b.Get("Default.aspx").Body;
            Assert.Contains("<b>admin</b>", page);
            Assert.Contains("Default.aspx?act=LoginOut", page);

            // a browser that sends no Referer is logged in all the same, from either form
            Browser bare = new Browser(site.BaseUrl);
            // Without a Referer header both the sidebar form and the login page must still
            // complete the login.
            bare.SendReferer = false;
            Assert.Contains("你已经登录", Login(bare, "admin888", null).Body);
            Browser year = new Browser(site.BaseUrl);
            year.SendReferer = false;
            Answer form = year.Get("BlogEdit.aspx?act=UserLogin");
            // Choosing 365 in rbtnl_CookiesDay must give both login cookies an expiry more than
            // 300 days ahead.
            year.Submit(form, "txt_UserName", "admin", "txt_Password", "admin888", "rbtnl_CookiesDay", "365",
                "txt_CheckCode", Blog.CheckCode(year, "login"), "btn_Login", "login");
            Assert.True(year.Cookies.GetCookies(new Uri(site.BaseUrl))["blUser"].Expires > DateTime.Now.AddDays(300));
            Assert.True(year.Cookies.GetCookies(new Uri(site.BaseUrl))["blUserSign"].Expires > DateTime.Now.AddDays(300));

            // The stored password value is the one U3 restores for admin, so the admin password
            // logs this user in too; the & in the name must come back HTML-encoded.
            site.Sql("INSERT INTO blog_User (user_name, user_password) VALUES ('Tom&Jerry', '171469E80D32C0559F88')");
            Browser tom = new Browser(site.BaseUrl);
            tom.Submit(tom.Get("Default.aspx"), "txt_UserName", "Tom&Jerry", "txt_Password", "admin888", "txt_CheckCode", Blog.CheckCode(tom, "login"), "btn_Login", "login");
            Assert.Contains("<b>Tom&amp;Jerry</b>", tom.Get("Default.aspx").Body);
        }

        [Fact]
        public void U1_wrong_password_or_check_code_gives_the_error_page()
        {
            Browser b = new Browser(site.BaseUrl);
            // A wrong password and then a wrong check code each give their error page, and neither
            // sets blUser.
            Assert.Contains("用户名和密码不匹配", Login(b, "wrong", null).Body);
            Assert.Contains("验证码错误", Login(b, "admin888", "x").Body);
            Assert.Null(b.Cookie("blUser"));
        }

        [Fact]
        public void U2_logout_removes_blUser_and_shows_the_message_box()
        {
            // Logout is tried once with a Referer and once, on a fresh admin login, without one;
            // both show the logout message.
            Browser b = Blog.Admin(site);
            Answer box = b.Get("Default.aspx?act=LoginOut", "Default.aspx");
            Assert.Contains("你已经退出", box.Body);
            Assert.Null(b.Cookie("blUser"));
            Assert.Contains("你已经退出", Blog.Admin(site).Get("Default.aspx?act=LoginOut").Body);
        }

        [Fact]
        public void U3_profile_saves_its_fields_and_the_password_only_with_the_current_one()
        {
            // A second user with the same stored password shows that the profile save touches only
            // the logged-in admin's row.
            string other = Blog.Unique("same");
            site.Sql("INSERT INTO blog_User (user_name, user_password) VALUES ('" + other + "', '171469E80D32C0559F88')");
            Browser b = Blog.Admin(site);
            Answer page = b.Get("Default.aspx?act=UserEdit");
            b.SendReferer = false;
            Answer saved = b.Submit(page, "txt_Password", "admin888", "txt_NewPassword", "admin999", "txt_ReNewPassword", "admin999",
                "txt_Email", "me@localhost", "txt_HomePage", "http://me.invalid/", "ddl_GroupID", "2", "rbtnl_Gender", "2",
                "chk_HideEmail", "on", "txt_CheckCode", Blog.CheckCode(b, "ue"), "btn_Save_Change", "save");
            Assert.Contains("用户资料已更新", saved.Body);
            // The checked chk_HideEmail box is stored as 1.
            Assert.Equal("me@localhost|http://me.invalid/|2|2|1",
                site.Sql("SELECT user_email || '|' || user_homepage || '|' || user_groupID || '|' || user_gender || '|' || user_hideEmail FROM blog_User WHERE user_name = 'admin'"));
            // The other user's email stays empty and its password unchanged.
            Assert.Equal("|171469E80D32C0559F88", site.Sql("SELECT user_email || '|' || user_password FROM blog_User WHERE user_name = '" + other + "'"));

            page = b.Get("Default.aspx?act=UserEdit", "Default.aspx");
            // A current password that no longer matches must be refused; "admin999" is now the
            // valid one.
            Answer wrong = b.Submit(page, "txt_Password", "admin888", "txt_NewPassword", "", "txt_ReNewPassword", "", "txt_Email", "",
                "txt_HomePage", "", "ddl_GroupID", "1", "rbtnl_Gender", "0", "txt_CheckCode", Blog.CheckCode(b, "ue"), "btn_Save_Change", "save");
            Assert.Contains("用户名和密码不匹配", wrong.Body);

            page = b.Get("Default.aspx?act=UserEdit", "Default.aspx");
            // Sets the password and group back, so later logins with the usual password still
            // work.
            b.Submit(page, "txt_Password", "admin999", "txt_NewPassword", "admin888", "txt_ReNewPassword", "admin888", "txt_Email", "",
                "txt_HomePage", "", "ddl_GroupID", "1", "rbtnl_Gender", "0", "txt_CheckCode", Blog.CheckCode(b, "ue"), "btn_Save_Change", "save");
            Assert.Equal("171469E80D32C0559F88|1", site.Sql("SELECT user_password || '|' || user_groupID FROM blog_User WHERE user_name = 'admin'"));
        }

        [Fact]
        public void U4_pages_that_need_login_send_a_visitor_to_the_error_page()
        {
            // Every URL is tried twice: by a browser with no cookie, and by one with a hand-made
            // blUser cookie. Both must land on the ErrMsg page showing Blog.NoRights.
            foreach (string url in new[] { "Default.aspx?act=UserEdit", "BlogEdit.aspx", "BlogEdit.aspx?act=Edit&id=1",
                "BlogEdit.aspx?act=GbEdit&id=1", "Admin.aspx?in=Settings", "Item_Delete.ashx?act=Delete&id=1" })
            {
                // a blUser cookie that no login wrote is no login
                Browser named = new Browser(site.BaseUrl);
                named.Cookies.Add(new Uri(site.BaseUrl), new System.Net.Cookie("blUser", "admin"));
                foreach (Browser visitor in new[] { new Browser(site.BaseUrl), named })
                {
                    Answer answer = visitor.Get(url, "Default.aspx");
                    Assert.EndsWith("BlogEdit.aspx?act=ErrMsg", answer.Url);
                    Assert.Contains(Blog.NoRights, answer.Body);
                }
            }
        }

        [Fact]
        public void W1_new_article_shows_on_the_home_page_and_needs_title_and_content()
        {
            Browser admin = Blog.Admin(site);
            string title = Blog.Unique("new");
            // Passes chk_log_locked on, which must be stored as log_locked 1 beside author, mode
            // and the unselected flag.
            int id = Blog.NewArticle(site, admin, title, "<p>new content</p>", "chk_log_locked", "on");
            Assert.Equal("admin|1|1|0", site.Sql("SELECT log_author || '|' || log_mode || '|' || log_locked || '|' || log_selected FROM blog_Article WHERE log_id = " + id));
            Assert.Contains(title + "</a></h3>", new Browser(site.BaseUrl).Get("Default.aspx").Body);

            Answer page = admin.Get("BlogEdit.aspx", "Default.aspx");
            // A blank title and empty content are posted together, and both errors must show on
            // one page.
            Answer error = admin.Submit(page, "ddl_log_catid", "1", "txt_log_title", " ", "fckMessage", "", "ddl_log_mode", "1",
                "txt_log_postTime", "", "txt_log_trackbackurl", "", "btn_Submit", "submit");
            Assert.Contains("标题非法", error.Body);
            Assert.Contains("内容为空", error.Body);
        }

        [Fact]
        public void W2_edit_article_loads_it_and_saves_the_change()
        {
            Browser admin = Blog.Admin(site);
            int id = Blog.NewArticle(site, admin, Blog.Unique("edit"), "before");
            Answer page = admin.Get("BlogEdit.aspx?act=Edit&id=" + id, "PermaLink.aspx?id=" + id);
            // The stored content must come back inside the editor's textarea.
            Assert.Contains(">before</textarea>", page.Body);
            string changed = Blog.Unique("edited");
            Answer box = admin.Submit(page, "ddl_log_catid", "1", "txt_log_title", changed, "fckMessage", "after", "ddl_log_mode", "1",
                "txt_log_postTime", "2026-01-02 03:04:05", "txt_log_trackbackurl", "", "btn_Submit", "submit");
            Assert.Contains("PermaLink.aspx?id=" + id, box.Body);
            // Only the first 19 characters of log_postTime are compared, i.e. the date and time to
            // the second.
            Assert.Equal(changed + "|after|2026-01-02 03:04:05", site.Sql("SELECT log_title || '|' || log_content || '|' || substr(log_postTime, 1, 19) FROM blog_Article WHERE log_id = " + id));

            // opened without a Referer: saved, and the message box says so
            page = admin.Get("BlogEdit.aspx?act=Edit&id=" + id);
            // Without a Referer the save still happens, and the message box reports it.
            box = admin.Submit(page, "ddl_log_catid", "1", "txt_log_title", changed, "fckMessage", "again", "ddl_log_mode", "1",
                "txt_log_postTime", "2026-01-02 03:04:05", "txt_log_trackbackurl", "", "btn_Submit", "submit");
            Assert.Contains("日志内容已更新", box.Body);
            Assert.Equal("again", site.Sql("SELECT log_content FROM blog_Article WHERE log_id = " + id));
        }

        [Fact]
        public void W3_new_articles_with_a_trackback_url_ping_it_each_time()
        {
            Browser admin = Blog.Admin(site);
            int target = Blog.NewArticle(site, admin, Blog.Unique("target"), "target");
            string title = Blog.Unique("pinger");
            for (int i = 0; i < 3; i++)
                Blog.NewArticle(site, admin, title + i, "<b>pinging</b> text", "txt_log_trackbackurl", site.BaseUrl + "Trackback.aspx?id=" + target);
            string query = "SELECT group_concat(tb_title || '|' || tb_excerpt, ',') FROM (SELECT * FROM blog_Trackback WHERE log_id = " + target + " ORDER BY tb_title)";
            // Polls until three trackbacks exist, since the ping may finish after the page
            // returns.
            Blog.WaitFor(() => site.Sql(query).Split(',').Length == 3);
            // Ordered by title; the excerpt has lost the <b> tags of the posted content.
            Assert.Equal(title + "0|pinging text," + title + "1|pinging text," + title + "2|pinging text", site.Sql(query));
            Assert.Equal("3", site.Sql("SELECT log_trackbackCount FROM blog_Article WHERE log_id = " + target));

            // the permalink sent is the new article's, though an older one with its title has a later post time
            string twin = Blog.Unique("twin");
            // An article with the same title but a later post time and mode 0. The ping from the
            // newer article below must still carry the newer one's permalink.
            Blog.NewArticle(site, admin, twin, "older", "txt_log_postTime", "2030-01-01 00:00:00", "ddl_log_mode", "0");
            admin.Submit(admin.Get("BlogEdit.aspx", "Default.aspx"), "ddl_log_catid", "1", "txt_log_title", twin, "fckMessage", "newer",
                "ddl_log_mode", "1", "txt_log_postTime", "", "txt_log_trackbackurl", site.BaseUrl + "Trackback.aspx?id=" + target, "btn_Submit", "submit");
            query = "SELECT tb_url FROM blog_Trackback WHERE tb_title = '" + twin + "'";
            Blog.WaitFor(() => site.Sql(query) != "");
            // The expected id is the one whose content is "newer", looked up by content and title.
            Assert.EndsWith("PermaLink.aspx?id=" + site.Sql("SELECT log_id FROM blog_Article WHERE log_content = 'newer' AND log_title = '" + twin + "'"), site.Sql(query));
        }

        [Fact]
        public void W4_reply_to_a_guestbook_message_shows_under_it()
        {
            string text = Blog.Unique("asking");
            // A visitor posts the message, and its gb_id is then found by its unique text.
            Blog.Message(new Browser(site.BaseUrl), "guest", text);
            string gbId = site.Sql("SELECT gb_id FROM GuestBook WHERE gb_content = '" + text + "'");
            Browser admin = Blog.Admin(site);
            Answer page = admin.Get("BlogEdit.aspx?act=GbEdit&id=" + gbId, "Default.aspx?act=Gb");
            Assert.Contains(text, page.Body);
            string reply = Blog.Unique("reply");
            Answer back = admin.Submit(page, "message", reply, "txt_CheckCode", Blog.CheckCode(admin, "msg"), "btn_Save", "post");
            Assert.Contains(reply, back.Body);
            // The reply block must be rendered visible under the message.
            Assert.Contains("display:block", back.Body);
            Assert.Equal(reply + "|admin", site.Sql("SELECT gb_reply || '|' || gb_replyUsername FROM GuestBook WHERE gb_id = " + gbId));

            // opened without a Referer it goes back to the guestbook; an empty reply is a guestbook error, not a login one
            page = admin.Get("BlogEdit.aspx?act=GbEdit&id=" + gbId);
            // Opened without a Referer, the reply must still post and the returned page must show
            // it.
            Assert.Contains("again" + reply, admin.Submit(page, "message", "again" + reply, "txt_CheckCode", Blog.CheckCode(admin, "msg"), "btn_Save", "post").Body);
            page = admin.Get("BlogEdit.aspx?act=GbEdit&id=" + gbId, "Default.aspx?act=Gb");
            Answer empty = admin.Submit(page, "message", " ", "txt_CheckCode", Blog.CheckCode(admin, "msg"), "btn_Save", "post");
            // A blank reply gives the empty-content error and not the login error text.
            Assert.Contains("内容为空", empty.Body);
            Assert.DoesNotContain("登录时出现错误", empty.Body);
        }
    }
}
