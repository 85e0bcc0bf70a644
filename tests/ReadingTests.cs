/*
 * Exercises the public side of the running site over HTTP: lists and articles, search, comments,
 * guestbook, trackbacks, sidebar, visitor stats, one-shot messages and check codes. All tests
 * share the single SiteFixture of the "site" collection, so the database keeps growing as they
 * run. Each test therefore creates its own content with Unique titles and either looks for that
 * content or takes expected counts from live SQL. Setup goes through Blog's helpers as the admin,
 * and reads use fresh Browser instances, so no admin login or remembered view mode colours what is
 * checked.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace telrevex.Tests
{
    /// <summary>Reading and the visitors' forms: jobs P1 to P12, U5 and U6.</summary>
    [Collection("site")]
    public class ReadingTests
    {
        private readonly SiteFixture site;

        public ReadingTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void P1_home_lists_public_articles_newest_first_cuts_long_ones_and_shows_the_announcement()
        {
            Browser admin = Blog.Admin(site);
            string older = Blog.Unique("older"), newer = Blog.Unique("newer"), draft = Blog.Unique("draft");
            // The older article gets a post time one minute back, so newest-first order rests on
            // time, not on insert order. Its 400 characters are long enough for the home page to
            // cut it and show the permalink cut-off text.
            Blog.NewArticle(site, admin, older, new string('x', 400), "txt_log_postTime", DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            Blog.NewArticle(site, admin, newer, "short");
            Blog.NewArticle(site, admin, draft, "hidden", "ddl_log_mode", "0");

            string home = new Browser(site.BaseUrl).Get("Default.aspx").Body;
            // IndexOf gives -1 for a missing title, so the > 0 test is needed; without it, a
            // missing newer title would still pass the order check. Matching on </a></h3> limits
            // the search to article headings.
            Assert.True(home.IndexOf(newer + "</a></h3>") < home.IndexOf(older + "</a></h3>") && home.IndexOf(newer + "</a></h3>") > 0);
            Assert.DoesNotContain(draft + "</a></h3>", home);
            // Confirms the draft was stored with mode 0, so its absence from the page isn't just a
            // failed insert.
            Assert.Equal("0", site.Sql("SELECT log_mode FROM blog_Article WHERE log_title = '" + draft + "'"));
            Assert.Contains("阅读全文", home);
            Assert.Contains("Welcome to the TelreVex blog", home);
        }

        [Fact]
        public void P2_view_mode_is_chosen_by_mode_and_remembered_in_bvMode()
        {
            Browser b = new Browser(site.BaseUrl);
            // The mode parameter picks the list layout and sets bvMode. The next request without
            // mode keeps List from the cookie, and mode=Normal overwrites it.
            Assert.Contains("class=\"bloglist\"", b.Get("Default.aspx?mode=List").Body);
            Assert.Equal("List", b.Cookie("bvMode"));
            Assert.Contains("class=\"bloglist\"", b.Get("Default.aspx").Body);
            Assert.DoesNotContain("class=\"bloglist\"", b.Get("Default.aspx?mode=Normal").Body);
            Assert.Equal("Normal", b.Cookie("bvMode"));
        }

        [Fact]
        public void P3_browse_by_category_date_selected_and_page()
        {
            Browser admin = Blog.Admin(site);
            string selected = Blog.Unique("selected"), draft = Blog.Unique("draft");
            // chk_log_selected marks the article as selected, so the Selected=true view must
            // include it.
            Blog.NewArticle(site, admin, selected, "chosen", "chk_log_selected", "on");
            Blog.NewArticle(site, admin, draft, "hidden", "ddl_log_mode", "0");
            Browser b = new Browser(site.BaseUrl);
            Assert.Contains(selected + "</a></h3>", b.Get("Default.aspx?cat=1").Body);
            Assert.DoesNotContain(selected + "</a></h3>", b.Get("Default.aspx?cat=999").Body);
            Assert.Contains(selected + "</a></h3>", b.Get("Default.aspx?date=" + DateTime.Now.ToString("yyyy-MM-dd")).Body);
            // A date in the past, on which no test posts, must not show today's article.
            Assert.DoesNotContain(selected + "</a></h3>", b.Get("Default.aspx?date=2001-02-03").Body);
            Assert.Contains(selected + "</a></h3>", b.Get("Default.aspx?Selected=true").Body);
            // Only the part before the sidebar is searched, because the sidebar can list titles
            // from any test.
            Assert.DoesNotContain("older", b.Get("Default.aspx?Selected=true&page=1").Body.Split(new[] { "id=\"sidebar\"" }, StringSplitOptions.None)[0]);
            // in both views: parameters that no branch takes together, or that are no number or date, give the home page's public articles
            foreach (string mode in new[] { "Normal", "List" })
                foreach (string query in new[] { "date=" + DateTime.Now.ToString("yyyy-MM-dd") + "&cat=1", "page=x", "date=x", "cat=x" })
                {
                    // A new Browser each time, so no bvMode cookie from an earlier loop decides
                    // the view.
                    Answer answer = new Browser(site.BaseUrl).Get("Default.aspx?mode=" + mode + "&" + query);
                    Assert.Equal(HttpStatusCode.OK, answer.Status);
                    Assert.Contains(selected, answer.Body);
                    Assert.DoesNotContain(draft, answer.Body);
                }

            // 170 old articles with one word: 17 pages of 10, paged with the >15-page navigation
            string word = Blog.Unique("paged");
            // A recursive CTE counts 1 to 170. Row i gets the title word followed by i and a post
            // time i minutes after 2000-01-01, so higher i is newer and listed first. The content
            // 'text & more' lets the ampersand search below match.
            site.Sql("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 170) " +
                "INSERT INTO blog_Article (log_catID, log_title, log_author, log_content, log_postTime, log_mode) " +
                "SELECT 1, '" + word + "' || i, 'admin', 'text & more', datetime('2000-01-01', '+' || i || ' minutes'), 1 FROM n");
            // Newest first at 10 per page, page 16 holds i = 20 down to 11. So word11 is there,
            // and word21, which is on page 15, is not.
            string page16 = b.Get("Default.aspx?q=" + word + "&page=16").Body;
            Assert.Contains(word + "11<", page16);
            Assert.DoesNotContain(word + "21<", page16);
            // With 17 pages (170 / 10), the navigation has first (<<) and last (>>) links carrying
            // the search word. The current page is a span, not a link.
            Assert.Contains("?page=1&q=" + word + "\"> &lt;&lt;", page16);
            Assert.Contains("?page=17&q=" + word + "\"> &gt;&gt;", page16);
            Assert.Contains("<span class=\"pagelink-current\">16</span>", page16);
            Assert.Contains("?page=16&q=" + word + "\"> 16 <", b.Get("Default.aspx?q=" + word + "&page=9").Body);
            // A query with & is re-encoded in navigation links as t+%26+m, so the ampersand
            // doesn't split the parameter. Every seeded row contains "t & m" within "text & more",
            // so page 16 exists.
            Assert.Contains("?page=17&q=t+%26+m\"> &gt;&gt;", b.Get("Default.aspx?q=t+%26+m&page=16").Body);
        }

        [Fact]
        public void P4_search_goes_to_each_kind_and_a_short_keyword_gives_the_error_page()
        {
            Browser b = new Browser(site.BaseUrl);
            // Each row pairs a searchType value with the address the search post must end at after
            // redirects.
            string[,] kinds = { { "articles", "Default.aspx?q=keyword" }, { "comments", "Default.aspx?act=Comment&q=keyword" },
                { "guestbook", "Default.aspx?act=Gb&q=keyword" }, { "trackbacks", "Trackback.aspx?act=List&q=keyword" } };
            for (int i = 0; i < kinds.GetLength(0); i++)
            {
                // Submit follows the redirect, so answer.Url is the final address the search led
                // to.
                Answer answer = b.Submit(b.Get("Default.aspx"), "q", "keyword", "searchType", kinds[i, 0], "search", "search");
                Assert.EndsWith(kinds[i, 1], answer.Url);
                Assert.Equal(HttpStatusCode.OK, answer.Status);
            }
            // Two characters is below the minimum keyword length, which sends the visitor to the
            // error page.
            Answer error = b.Submit(b.Get("Default.aspx"), "q", "ab", "searchType", "articles", "search", "search");
            Assert.Contains("BlogEdit.aspx?act=ErrMsg", error.Url);
            Assert.Contains("Keyword length must greater than 3 chars", error.Body);
        }

        [Fact]
        public void P5_article_shows_its_details_counts_each_view_and_an_unknown_id_goes_home()
        {
            int id = Blog.NewArticle(site, Blog.Admin(site), Blog.Unique("article"), "article body");
            Browser b = new Browser(site.BaseUrl);
            string page = b.Get("PermaLink.aspx?id=" + id).Body;
            Assert.Contains("article body", page);
            Assert.Contains("Default.aspx?cat=1\">Default</a>", page);
            // Two views of a new article give log_viewCount 2, so each request counts exactly
            // once.
            b.Get("PermaLink.aspx?id=" + id);
            Assert.Equal("2", site.Sql("SELECT log_viewCount FROM blog_Article WHERE log_id = " + id));
            // follow false keeps the redirect answer itself, so its status and target can be
            // checked.
            Answer unknown = b.Get("PermaLink.aspx?id=999999", null, false);
            Assert.Equal(HttpStatusCode.Found, unknown.Status);
            Assert.Equal("http://127.0.0.1:8080/", unknown.Location);
        }

        [Fact]
        public void P6_comment_is_shown_and_counted_and_remembers_the_visitor()
        {
            int id = Blog.NewArticle(site, Blog.Admin(site), Blog.Unique("commented"), "body");
            Browser b = new Browser(site.BaseUrl);
            string text = Blog.Unique("comment");
            // Comment follows the post's redirect, so back is the article page again, now showing
            // the new comment.
            Answer back = Blog.Comment(b, id, "visitor", "v@localhost", text);
            Assert.Contains("PermaLink.aspx?id=" + id, back.Url);
            Assert.Contains(text, back.Body);
            Assert.Equal("1", site.Sql("SELECT log_commentCount FROM blog_Article WHERE log_id = " + id));
            // CommUser holds name|email URL-encoded, and the next visit pre-fills the name field
            // from it.
            Assert.Equal("visitor|v@localhost", WebUtility.UrlDecode(b.Cookie("CommUser")));
            Assert.Contains("value=\"visitor\"", b.Get("PermaLink.aspx?id=" + id).Body);
            // A post without a Referer must still be accepted.
            b.SendReferer = false;
            Assert.Contains("again" + text, Blog.Comment(b, id, "visitor", "v@localhost", "again" + text).Body);
        }

        [Fact]
        public void P6_comment_without_a_field_or_with_a_wrong_code_gives_the_error_page()
        {
            int id = Blog.NewArticle(site, Blog.Admin(site), Blog.Unique("uncommented"), "body");
            Browser b = new Browser(site.BaseUrl);
            // The code is right here, so only the missing name may be reported, not a check-code
            // error.
            Answer empty = Blog.Comment(b, id, "", "v@localhost", "text");
            Assert.Contains("用户名错误", empty.Body);
            Assert.DoesNotContain("验证码错误", empty.Body);
            Answer page = b.Get("PermaLink.aspx?id=" + id);
            // A fresh code is drawn into the session, but abcd is submitted instead.
            Blog.CheckCode(b, "comm");
            Answer wrong = b.Submit(page, "txt_comm_username", "v", "txt_comm_Email", "v@localhost", "message", "text",
                "txt_CheckCode", "abcd", "btn_Save", "post");
            Assert.Contains("验证码错误", wrong.Body);
            // Neither failed post may store a comment.
            Assert.Equal("0", site.Sql("SELECT COUNT(*) FROM blog_Comment WHERE comm_content = 'text'"));
        }

        [Fact]
        public void P7_comments_list_shows_comments_and_searches_them()
        {
            int id = Blog.NewArticle(site, Blog.Admin(site), Blog.Unique("listed"), "body");
            Browser b = new Browser(site.BaseUrl);
            string first = Blog.Unique("first"), second = Blog.Unique("second");
            Blog.Comment(b, id, "a", "a@localhost", first);
            Blog.Comment(b, id, "b", "b@localhost", second);
            string list = b.Get("Default.aspx?act=Comment").Body;
            Assert.Contains(first, list);
            Assert.Contains(second, list);
            string found = b.Get("Default.aspx?act=Comment&q=" + first).Body;
            Assert.Contains(first, found);
            // The comment second can still appear outside the results, for example in the sidebar,
            // so only its <p> rendering is checked.
            Assert.DoesNotContain("<p>" + second + "</p>", found);

            // Sixteen direct inserts make the list long enough for a second page. Clearing the
            // cache makes the site read them, since they bypassed the site.
            for (int i = 0; i < 16; i++)
                site.Sql("INSERT INTO blog_Comment (log_id, comm_content, comm_author, comm_postTime) VALUES (" + id + ", 'old', 'o', '2000-01-01')");
            Blog.ClearCache(Blog.Admin(site));
            Assert.Contains("<h2>评论</h2>", SecondPage(b, "Default.aspx?act=Comment").Body);
            // A page value that is not a number falls back to page 1.
            Assert.Contains("<span class=\"pagelink-current\">1</span>", b.Get("Default.aspx?act=Comment&page=x").Body);
        }

        [Fact]
        public void P8_guestbook_takes_a_message_and_checks_its_code()
        {
            Browser b = new Browser(site.BaseUrl);
            string text = Blog.Unique("message");
            Assert.Contains(text, Blog.Message(b, "guest", text).Body);
            Answer page = b.Get("Default.aspx?act=Gb");
            // 0000x can never equal a four-digit session code.
            Blog.CheckCode(b, "msg");
            Answer wrong = b.Submit(page, "txt_gb_username", "guest", "txt_gb_Email", "g@localhost", "message", "x",
                "txt_CheckCode", "0000x", "btn_Save", "post");
            Assert.Contains("验证码错误", wrong.Body);
            Assert.DoesNotContain("登录时出现错误", wrong.Body);
            // Without a Referer, the guestbook post must still go through, and the non-numeric
            // page falls back to showing it.
            b.SendReferer = false;
            Assert.Contains("again" + text, Blog.Message(b, "guest", "again" + text).Body);
            Assert.Contains("again" + text, b.Get("Default.aspx?act=Gb&page=x").Body);
        }

        [Fact]
        public void P9_trackback_ping_is_stored_counted_answered_in_xml_and_listed()
        {
            int id = Blog.NewArticle(site, Blog.Admin(site), Blog.Unique("pinged"), "body");
            Browser b = new Browser(site.BaseUrl);
            b.Get("Trackback.aspx?act=List");
            string excerpt = Blog.Unique("excerpt");
            // A ping is a plain form POST, not a page postback, so Post is used instead of Submit.
            Answer ok = b.Post("Trackback.aspx?id=" + id, new[] { Pair("url", "http://example.invalid/post"), Pair("title", "Other post"),
                Pair("excerpt", excerpt), Pair("blog_name", "Other blog") });
            // The answer must be bare XML with error 0, not an HTML page.
            Assert.StartsWith("<?xml", ok.Body);
            Assert.Contains("<error>0</error>", ok.Body);
            Assert.DoesNotContain("<html", ok.Body);
            Assert.Equal("1", site.Sql("SELECT log_trackbackCount FROM blog_Article WHERE log_id = " + id));
            Assert.Contains(excerpt, b.Get("Trackback.aspx?act=List&q=" + excerpt).Body);
            Assert.DoesNotContain(excerpt, b.Get("Trackback.aspx?act=List&q=nothing-like-it").Body);
            // At 15 per page, the new ping is expected on the last page. For example, with 31
            // rows, (31 - 1) / 15 + 1 = 3.
            int lastPage = (int.Parse(site.Sql("SELECT COUNT(*) FROM blog_Trackback")) - 1) / 15 + 1;
            Assert.Contains(excerpt, b.Get("Trackback.aspx?act=List&page=" + lastPage).Body);

            // Sixteen old rows make a second page, and clearing the cache makes the list read
            // them.
            for (int i = 0; i < 16; i++)
                site.Sql("INSERT INTO blog_Trackback (log_id, tb_url, tb_title, tb_time) VALUES (" + id + ", 'http://old.invalid/', 'old', '2000-01-01')");
            Blog.ClearCache(Blog.Admin(site));
            Assert.Equal(HttpStatusCode.OK, SecondPage(b, "Trackback.aspx?act=List").Status);
            Assert.Contains("<span class=\"pagelink-current\">1</span>", b.Get("Trackback.aspx?act=List&page=x").Body);
        }

        [Fact]
        public void P9_trackback_ping_without_url_or_for_an_unknown_article_answers_the_xml_error()
        {
            Browser b = new Browser(site.BaseUrl);
            // A missing url and an unknown article each give error 1 with their own message.
            Answer noUrl = b.Post("Trackback.aspx?id=1", new[] { Pair("title", "t") });
            Assert.Contains("<error>1</error>", noUrl.Body);
            Assert.Contains("The \"url\" not specified", noUrl.Body);
            Answer unknown = b.Post("Trackback.aspx?id=999999", new[] { Pair("url", "http://example.invalid/") });
            Assert.Contains("<error>1</error>", unknown.Body);
            Assert.Contains("Invalid blog item referred.", unknown.Body);
        }

        [Fact]
        public void P10_sidebar_shows_user_categories_calendar_recent_items_search_stats_and_links()
        {
            Browser admin = Blog.Admin(site);
            string title = Blog.Unique("recent");
            int id = Blog.NewArticle(site, admin, title, "body");
            int draft = Blog.NewArticle(site, admin, Blog.Unique("draft"), "body", "ddl_log_mode", "0");
            Blog.Comment(new Browser(site.BaseUrl), id, "c", "c@localhost", "recent comment");
            string page = new Browser(site.BaseUrl).Get("Default.aspx").Body;
            Assert.Contains("txt_UserName", page);
            // The count beside the category comes from the live table, counting only mode-1
            // articles, so drafts are left out.
            Assert.Contains("Default.aspx?cat=1\">Default</a> (" + site.Sql("SELECT COUNT(*) FROM blog_Article WHERE log_catID = 1 AND log_mode = 1") + ")", page);
            Assert.DoesNotContain("PermaLink.aspx?id=" + draft + "\"", page);
            // The recent-comment link carries an anchor such as #comm42, and the article page must
            // have an element with that id.
            string anchor = Regex.Match(page, "PermaLink.aspx\\?id=" + id + "#(comm[0-9]+)").Groups[1].Value;
            Assert.Contains("id=\"" + anchor + "\"", new Browser(site.BaseUrl).Get("PermaLink.aspx?id=" + id).Body);
            Assert.Contains("Default.aspx?date=" + DateTime.Now.ToString("yyyy-MM-dd") + "\"", page);
            Assert.Contains("PermaLink.aspx?id=" + id + "\">" + title, page);
            Assert.Contains("recent comment", page);
            Assert.Contains("doSearch()", page);
            Assert.Contains("在线", page);
            Assert.Contains("http://www.mono-project.com/\">Mono Project", page);

            Browser b = new Browser(site.BaseUrl);
            Answer january = b.Get("Default.aspx?M=1&Y=2025");   // V: days since 2000-01-01, 9163 February 2025, 9191 March
            Assert.Contains("'calendar','V9163'", january.Body);
            // Posting the calendar's next-month argument moves to February, whose own next link
            // carries 9191. 9191 - 9163 = 28, the days of February 2025.
            Answer february = b.Submit(january, "__EVENTTARGET", "calendar", "__EVENTARGUMENT", "V9163");
            Assert.Contains("'calendar','V9191'", february.Body);
        }

        [Fact]
        public void P11_every_request_is_recorded_and_the_stats_panel_counts_them()
        {
            // Clearing the cache makes the panel show a freshly read count.
            Blog.ClearCache(Blog.Admin(site));
            string page = new Browser(site.BaseUrl).Get("Default.aspx").Body;
            string shown = Regex.Match(page, "到访: (\\d+)").Groups[1].Value;
            // The shown count equals the table count taken afterwards, so this request is recorded
            // before the panel is drawn.
            Assert.Equal(site.Sql("SELECT COUNT(*) FROM blog_VisitorRecord"), shown);
            Assert.Equal("/Default.aspx", site.Sql("SELECT vr_target FROM blog_VisitorRecord ORDER BY vr_id DESC LIMIT 1"));

            // the count the panel rests on, also without a field named to count
            Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(System.IO.Path.Combine(site.Root, "App_Data/telrevex.db"));
            dh.TargetTableName = "blog_Category";
            Assert.Equal(site.Sql("SELECT COUNT(*) FROM blog_Category"), dh.ExecuteRecordCount().ToString());
            dh.Close();
        }

        [Fact]
        public void P12_smiley_code_in_the_announcement_is_shown_as_its_image()
        {
            string home = new Browser(site.BaseUrl).Get("Default.aspx").Body;
            // The announcement's [smile] code must be replaced by its image tag and not left as
            // text.
            Assert.Contains("<img src=\"skins/TelreVex/images/smilies/smile.gif\" alt=\"smile.gif\" />", home);
            Assert.DoesNotContain("[smile]", home);
        }

        [Fact]
        public void U5_message_box_and_error_page_show_their_message_once()
        {
            Browser b = new Browser(site.BaseUrl);
            // An anonymous request to Admin.aspx redirects to the error page with the no-rights
            // message. A second visit no longer shows it, so the message is taken only once.
            Answer error = b.Get("Admin.aspx");
            Assert.Contains("BlogEdit.aspx?act=ErrMsg", error.Url);
            Assert.Contains("你没有进行此操作的权限", error.Body);
            Assert.DoesNotContain("你没有进行此操作的权限", b.Get("BlogEdit.aspx?act=ErrMsg").Body);

            Browser admin = Blog.Admin(site);
            // The message box links back to the Referer sent with the logout.
            Answer box = admin.Get("Default.aspx?act=LoginOut", "PermaLink.aspx?id=1");
            Assert.Contains("你已经退出", box.Body);
            Assert.Contains("href=\"" + site.BaseUrl + "PermaLink.aspx?id=1\"", box.Body);
            Assert.DoesNotContain("你已经退出", admin.Get("BlogEdit.aspx?act=MsgBox").Body);

            // each visitor's message waits for that visitor only
            Browser early = new Browser(site.BaseUrl);
            // Not following the redirect leaves the message waiting, since following would show it
            // and use it up.
            early.Follow = false;
            early.Submit(early.Get("Default.aspx"), "txt_UserName", "admin", "txt_Password", "wrong", "txt_CheckCode", "x", "btn_Login", "login");
            admin = Blog.Admin(site);
            admin.Follow = false;
            // An all-empty guestbook post as admin, also left unfollowed.
            admin.Submit(admin.Get("Default.aspx?act=Gb"), "txt_gb_username", "", "txt_gb_Email", "", "message", "", "txt_CheckCode", "", "btn_Save", "post");
            // A browser that posted nothing sees neither message, while early and admin each get
            // the error their own post caused.
            Assert.DoesNotContain("验证码错误", new Browser(site.BaseUrl).Get("BlogEdit.aspx?act=ErrMsg").Body);
            Assert.Contains("验证码错误", early.Get("BlogEdit.aspx?act=ErrMsg").Body);
            Assert.Contains("内容为空", admin.Get("BlogEdit.aspx?act=ErrMsg").Body);
            // The logout message waits only for admin, so a fresh browser sees no such message.
            admin.Get("Default.aspx?act=LoginOut", "Default.aspx", false);
            Assert.DoesNotContain("你已经退出", new Browser(site.BaseUrl).Get("BlogEdit.aspx?act=MsgBox").Body);
            Assert.Contains("你已经退出", admin.Get("BlogEdit.aspx?act=MsgBox").Body);
        }

        [Fact]
        public void U6_check_code_is_four_digits_kept_in_the_session_drawn_as_an_image()
        {
            Browser b = new Browser(site.BaseUrl);
            foreach (string form in new[] { "login", "comm", "msg", "ue" })
            {
                Answer image = b.Get("CheckCode.ashx?name=" + form);
                // Bytes 1 to 3 of a PNG file are the letters PNG. The code lives in the session
                // and never in a CheckCode_ cookie.
                Assert.Equal("PNG", image.Body.Substring(1, 3));
                Assert.Null(b.Cookie("CheckCode_" + form));
                Assert.Matches("^[0-9]{4}$", b.Get("SessionCode.ashx?name=" + form).Body);
            }

            // a code in a cookie that the browser was given by no one is no code
            Browser own = new Browser(site.BaseUrl);
            foreach (string form in new[] { "login", "comm", "msg" })
                own.Cookies.Add(new Uri(site.BaseUrl), new Cookie("CheckCode_" + form, "1234"));
            int id = Blog.NewArticle(site, Blog.Admin(site), Blog.Unique("coded"), "body");
            Assert.Contains("验证码错误", own.Submit(own.Get("Default.aspx"), "txt_UserName", "admin", "txt_Password", "admin888",
                "txt_CheckCode", "1234", "btn_Login", "login").Body);
            Assert.Contains("验证码错误", own.Submit(own.Get("PermaLink.aspx?id=" + id), "txt_comm_username", "v", "txt_comm_Email", "v@localhost",
                "message", "text", "txt_CheckCode", "1234", "btn_Save", "post").Body);
            Assert.Contains("验证码错误", own.Submit(own.Get("Default.aspx?act=Gb"), "txt_gb_username", "g", "txt_gb_Email", "g@localhost",
                "message", "x", "txt_CheckCode", "1234", "btn_Save", "post").Body);
        }

        /// <summary>Opens a list and follows its page navigation's "2" link.</summary>
        private static Answer SecondPage(Browser b, string list)
        {
            Answer page = b.Get(list);
            // The navigation's href starts with ?page=2 and is relative to the list's path, so it
            // is appended to the path with its query string removed.
            Answer second = b.Get(list.Split('?')[0] + Regex.Match(page.Body, "href=\"(\\?page=2[^\"]*)\"").Groups[1].Value);
            Assert.Contains("<span class=\"pagelink-current\">2</span>", second.Body);
            return second;
        }

        private static System.Collections.Generic.KeyValuePair<string, string> Pair(string key, string value)
        {
            return new System.Collections.Generic.KeyValuePair<string, string>(key, value);
        }
    }
}
