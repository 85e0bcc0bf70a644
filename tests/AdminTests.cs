/*
 * Holds xUnit tests for the admin panels and the delete links. They run over HTTP as the admin and
 * check page bodies and rows in the shared site database. Each test edits shared data (links,
 * smilies, categories, settings, the announcement) and sets it back at the end, so tests after it
 * in the "site" collection see the starting state. Several tests turn off the Referer header to
 * check the panels' redirect fallback.
 */
using System.IO;
using Xunit;

namespace telrevex.Tests
{
    /// <summary>Administration and the delete links: jobs A1 to A9 and W5 (A10 is the start test).</summary>
    [Collection("site")]
    public class AdminTests
    {
        private readonly SiteFixture site;

        public AdminTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Admin.aspx shows the close-site alert. A link renamed straight in the database stays
        /// hidden behind the page cache until the cache is cleared.
        /// </summary>
        [Fact]
        public void A1_basic_clears_all_caches_and_close_site_only_alerts()
        {
            Browser admin = Blog.Admin(site);
            Answer page = admin.Get("Admin.aspx", "Default.aspx");
            Assert.Contains("You Can Not Close The Website!", page.Body);
            admin.Get("Default.aspx");
            site.Sql("UPDATE blog_Link SET lnk_Name = 'Renamed link' WHERE lnk_ID = 1");
            Assert.DoesNotContain("Renamed link", admin.Get("Default.aspx").Body);
            admin.SendReferer = false;
            // With no Referer, clearing the cache must land on the Basic panel.
            Assert.EndsWith("Admin.aspx?in=Basic", Blog.ClearCache(admin).Url);
            Assert.Contains("Renamed link", admin.Get("Default.aspx").Body);
            // Puts the starting link name back and clears the cache again for later tests.
            site.Sql("UPDATE blog_Link SET lnk_Name = 'Mono Project' WHERE lnk_ID = 1");
            Blog.ClearCache(admin);
        }

        [Fact]
        public void A2_announce_saves_the_text_and_its_show_flag()
        {
            Browser admin = Blog.Admin(site);
            Answer page = admin.Get("Admin.aspx?in=Announce", "Default.aspx");
            Assert.Contains("Welcome to the TelreVex blog [smile]</textarea>", page.Body);
            // A smiley code in the text must be rendered as that smiley's image from the skin.
            admin.Submit(page, "message", "It's [smile] news", "chk_Show", "on", "btn_Save", "save");
            Assert.Contains("<p>It's <img src=\"skins/TelreVex/images/smilies/smile.gif\" alt=\"smile.gif\" /> news</p>", admin.Get("Default.aspx").Body);
            // With chk_Show left out the flag is stored as 0, and the text no longer shows on the
            // home page.
            admin.Submit(admin.Get("Admin.aspx?in=Announce", "Default.aspx"), "message", "Hidden news", "btn_Save", "save");
            Assert.Equal("Hidden news|0", site.Sql("SELECT announce || '|' || announceShow FROM blog_Announce"));
            Assert.DoesNotContain("news</p>", admin.Get("Default.aspx").Body);
            admin.SendReferer = false;
            admin.Submit(admin.Get("Admin.aspx?in=Announce"), "message", "Old | new", "chk_Show", "on", "btn_Save", "save");
            // Asked twice, so the second answer, which may come from the cache, must also show the
            // | unchanged.
            Assert.Contains("<p>Old | new</p>", admin.Get("Default.aspx").Body);
            Assert.Contains("<p>Old | new</p>", admin.Get("Default.aspx").Body);
            // Puts the starting announcement back, shown.
            admin.Submit(admin.Get("Admin.aspx?in=Announce", "Default.aspx"), "message", "Welcome to the TelreVex blog [smile]", "chk_Show", "on", "btn_Save", "save");
            Assert.Equal("Welcome to the TelreVex blog [smile]|1", site.Sql("SELECT announce || '|' || announceShow FROM blog_Announce"));
        }

        [Fact]
        public void A3_links_are_edited_added_and_deleted_and_an_empty_row_is_not_added()
        {
            Browser admin = Blog.Admin(site);
            admin.SendReferer = false;
            Answer page = admin.Get("Admin.aspx?in=Links", "Default.aspx");
            // Rows are posted as repeated name, link and rss fields; a name holding a comma must
            // stay one name.
            admin.Submit(page, "name", "Mono, .NET", "link", "http://www.mono-project.com/", "rss", "",
                "name", "New link", "link", "http://new.invalid/", "rss", "http://new.invalid/rss", "ddl_Action", "update", "btn_Execute", "go");
            Assert.Equal("Mono, .NET|New link", site.Sql("SELECT group_concat(lnk_Name, '|') FROM blog_Link"));
            Assert.Contains("http://new.invalid/\">New link", admin.Get("Default.aspx").Body);

            page = admin.Get("Admin.aspx?in=Links", "Default.aspx");
            string newId = site.Sql("SELECT lnk_ID FROM blog_Link WHERE lnk_Name = 'New link'");
            // The delete action takes the new row's id in "selected".
            admin.Submit(page, "selected", newId, "ddl_Action", "delete", "btn_Execute", "go");
            page = admin.Get("Admin.aspx?in=Links", "Default.aspx");
            // A row whose name is a single space must not be inserted.
            admin.Submit(page, "name", "Mono Project", "link", "http://www.mono-project.com/", "rss", "",
                "name", " ", "link", "", "rss", "", "ddl_Action", "update", "btn_Execute", "go");
            Assert.Equal("Mono Project", site.Sql("SELECT group_concat(lnk_Name, '|') FROM blog_Link"));
        }

        [Fact]
        public void A4_smilies_are_edited_added_and_deleted_and_an_empty_row_is_not_added()
        {
            Browser admin = Blog.Admin(site);
            admin.SendReferer = false;
            Answer page = admin.Get("Admin.aspx?in=Smilies", "Default.aspx");
            // Renames the third smiley's code to [winky] and adds a fourth row, [grin].
            admin.Submit(page, "image", "smile.gif", "code", "[smile]", "image", "sad.gif", "code", "[sad]", "image", "wink.gif", "code", "[winky]",
                "image", "grin.gif", "code", "[grin]", "ddl_Action", "update", "btn_Execute", "go");
            Assert.Equal("[smile]|[sad]|[winky]|[grin]", site.Sql("SELECT group_concat(sm_code, '|') FROM blog_Smilies"));

            string grin = site.Sql("SELECT sm_id FROM blog_Smilies WHERE sm_code = '[grin]'");
            admin.Submit(admin.Get("Admin.aspx?in=Smilies", "Default.aspx"), "selected", grin, "ddl_Action", "delete", "btn_Execute", "go");
            // Restores [wink], and the all-empty fourth row must not be added.
            admin.Submit(admin.Get("Admin.aspx?in=Smilies", "Default.aspx"), "image", "smile.gif", "code", "[smile]", "image", "sad.gif", "code", "[sad]",
                "image", "wink.gif", "code", "[wink]", "image", "", "code", "", "ddl_Action", "update", "btn_Execute", "go");
            Assert.Equal("[smile]|[sad]|[wink]", site.Sql("SELECT group_concat(sm_code, '|') FROM blog_Smilies"));
        }

        [Fact]
        public void A5_attachments_are_listed_and_deleted_and_a_missing_one_is_reported()
        {
            // Puts a file under uploads for the attachment list to find.
            Directory.CreateDirectory(Path.Combine(site.Root, "uploads/2026"));
            File.WriteAllText(Path.Combine(site.Root, "uploads/2026/note.txt"), "note");
            Browser admin = Blog.Admin(site);
            Answer list = admin.Get("Admin.aspx?in=Attachment", "Default.aspx");
            Assert.Contains("uploads/2026/note.txt", list.Body);
            Assert.Contains("?in=Attachment&act=Delete&file=2026/note.txt", list.Body);

            Answer deleted = admin.Get("Admin.aspx?in=Attachment&act=Delete&file=2026/note.txt");
            Assert.Contains("附件删除成功", deleted.Body);
            Assert.Contains("window.location='Admin.aspx?in=Attachment'", deleted.Body);
            Assert.False(File.Exists(Path.Combine(site.Root, "uploads/2026/note.txt")));
            Answer missing = admin.Get("Admin.aspx?in=Attachment&act=Delete&file=2026/note.txt", "Admin.aspx?in=Attachment&from=it's");
            Assert.Contains("附件不存在", missing.Body);
            Assert.Contains("from=it\\u0027s'", missing.Body);
        }

        [Fact]
        public void A6_categories_are_listed_edited_added_and_deleted()
        {
            Browser admin = Blog.Admin(site);
            admin.SendReferer = false;
            // The starting category "Default" must be in the edit form.
            Answer page = admin.Get("Admin.aspx?in=Category", "Default.aspx");
            Assert.Contains("value=\"Default\"", page.Body);
            // Reorders the categories and adds "Notes, misc", which must keep its comma and sort
            // first by cat_order.
            admin.Submit(page, "name", "Default", "order", "2", "name", "Notes, misc", "order", "1", "ddl_Action", "update", "btn_Execute", "go");
            Assert.Equal("Notes, misc:1|Default:2", site.Sql("SELECT group_concat(cat_name || ':' || cat_order, '|') FROM (SELECT * FROM blog_Category ORDER BY cat_order)"));
            // The home page text before the first "Notes" must contain a category link.
            Assert.Contains("Default.aspx?cat=", admin.Get("Default.aspx").Body.Split(new[] { "Notes" }, System.StringSplitOptions.None)[0]);

            string notes = site.Sql("SELECT cat_id FROM blog_Category WHERE cat_name = 'Notes, misc'");
            // Puts an article with a comment into the new category, so the delete below has rows
            // to cascade through.
            int article = Blog.NewArticle(site, admin, Blog.Unique("noted"), "body", "ddl_log_catid", notes);
            Blog.Comment(new Browser(site.BaseUrl), article, "c", "c@localhost", "noted comment");
            page = admin.Get("Admin.aspx?in=Category", "Default.aspx");
            Assert.Contains("删除分类将删除分类下的所有文章，评论，及引用.", page.Body);
            admin.Submit(page, "selected", notes, "ddl_Action", "delete", "btn_Execute", "go");
            // Deleting the category must remove its article and that article's comment.
            Assert.Equal("0|0", site.Sql("SELECT (SELECT COUNT(*) FROM blog_Article WHERE log_id = " + article + ") || '|' || (SELECT COUNT(*) FROM blog_Comment WHERE log_id = " + article + ")"));
            // Restores Default to order 1; the empty row with order 0 must not be inserted.
            admin.Submit(admin.Get("Admin.aspx?in=Category", "Default.aspx"), "name", "Default", "order", "1", "name", "", "order", "0",
                "ddl_Action", "update", "btn_Execute", "go");
            Assert.Equal("Default:1", site.Sql("SELECT group_concat(cat_name || ':' || cat_order, '|') FROM blog_Category"));
        }

        [Fact]
        public void A7_settings_edit_blog_settings_that_take_effect_at_once()
        {
            Browser admin = Blog.Admin(site);
            // The saved skin is preselected, and the language list includes "tw".
            Answer page = admin.Get("Admin.aspx?in=Settings", "Default.aspx");
            Assert.Contains("<option selected=\"selected\" value=\"TelreVex\">TelreVex</option>", page.Body);
            Assert.Contains("value=\"tw\"", page.Body);
            // Name and value pairs: odd indexes hold the values, e.g. 1 is the title, 15 the
            // language, 19 the view mode and 29 recentArticleList.
            string[] values = { "txt_blogTitle", "Changed Title", "txt_blogDescription", "", "txt_baseURL", "http://127.0.0.1:8080/",
                "txt_logoImage", "", "txt_blogWebMaster", "admin", "txt_blogWebMasterEmail", "admin@localhost", "ddl_blogSkin", "TelreVex",
                "ddl_blogLanguage", "en", "txt_blogRssLanguage", "en", "ddl_defaultViewMode", "List", "txt_articlePerPageNormal", "10",
                "txt_articlePerPageList", "20", "txt_listEntryPerPage", "15", "txt_contentAutoSplitChars", "300",
                "txt_recentArticleList", "3", "txt_recentCommentList", "10", "btn_Save", "save" };
            admin.Submit(page, values);
            Assert.Equal("Changed Title||en|3", site.Sql("SELECT blogTitle || '|' || blogDescription || '|' || blogLanguage || '|' || recentArticleList FROM blog_Settings"));
            string home = admin.Get("Default.aspx").Body;
            Assert.Contains("<title>Changed Title", home);
            // English labels appear at once, since blogLanguage is now "en" and every cache was
            // cleared.
            Assert.Contains("Recent Articles", home);
            Assert.Contains("Changed Title Administration</title>", admin.Get("Admin.aspx").Body);
            Browser visitor = new Browser(site.BaseUrl);
            // A new visitor gets the List view by default; after ?mode=Normal that visitor keeps
            // the Normal view on the next plain request.
            Assert.Contains("class=\"bloglist\"", visitor.Get("Default.aspx").Body);
            Assert.DoesNotContain("class=\"bloglist\"", visitor.Get("Default.aspx?mode=Normal").Body);
            Assert.DoesNotContain("class=\"bloglist\"", visitor.Get("Default.aspx").Body);

            // Restores the title, description, language, view mode and recent article count.
            values[1] = "TelreVex Blog";
            values[3] = "A telrevex weblog";
            values[15] = "cn";
            values[19] = "Normal";
            values[29] = "10";
            admin.SendReferer = false;
            admin.Submit(admin.Get("Admin.aspx?in=Settings", "Default.aspx"), values);
            Assert.Contains("<title>TelreVex Blog", admin.Get("Default.aspx").Body);
        }

        [Fact]
        public void A8_database_shows_the_data_file_and_backs_it_up()
        {
            Browser admin = Blog.Admin(site);
            Answer page = admin.Get("Admin.aspx?in=Database");
            // Turned off after the GET, so the backup POST is sent without a Referer.
            admin.SendReferer = false;
            Assert.Contains(Path.Combine(site.Root, "App_Data/telrevex.db"), page.Body);
            // The data file's size must be shown as a non-zero number of KB.
            Assert.Matches("数据库大小: [1-9][0-9]* KB", page.Body);
            Answer after = admin.Submit(page, "btn_Backup", "backup");
            string[] backups = Directory.GetFiles(Path.Combine(site.Root, "App_Data/backup"));
            Assert.NotEmpty(backups);
            // The redirected page must list the backup just written.
            Assert.Contains("<li>" + Path.GetFileName(backups[0]) + " | ", after.Body);
        }

        [Fact]
        public void A9_misc_filter_and_group_panels_open()
        {
            Browser admin = Blog.Admin(site);
            Assert.Contains("<h2>其它操作</h2>", admin.Get("Admin.aspx?in=Misc").Body);
            Assert.Contains("<h2>文字过滤</h2>", admin.Get("Admin.aspx?in=Filter").Body);
            Assert.Contains("<h2>用户群组</h2>", admin.Get("Admin.aspx?in=Group").Body);
        }

        [Fact]
        public void W5_delete_links_remove_items_and_keep_the_articles_counts()
        {
            Browser admin = Blog.Admin(site);
            int id = Blog.NewArticle(site, admin, Blog.Unique("doomed"), "body");
            Blog.Comment(new Browser(site.BaseUrl), id, "a", "a@localhost", "first");
            Blog.Comment(new Browser(site.BaseUrl), id, "b", "b@localhost", "second");
            // Posts a trackback to the article, so its trackback count starts at 1.
            admin.Post("Trackback.aspx?id=" + id, new[] { new System.Collections.Generic.KeyValuePair<string, string>("url", "http://example.invalid/") });
            string page = admin.Get("PermaLink.aspx?id=" + id).Body;
            string cid = site.Sql("SELECT comm_id FROM blog_Comment WHERE comm_content = 'first' AND log_id = " + id);
            Assert.Contains("Item_Delete.ashx?act=CommDelete&id=" + id + "&cid=" + cid, page);

            // The same comment is deleted twice, and the comment count must drop only once, from 2
            // to 1.
            Assert.Contains("评论或留言已删除", admin.Get("Item_Delete.ashx?act=CommDelete&id=" + id + "&cid=" + cid, "PermaLink.aspx?id=" + id).Body);
            admin.Get("Item_Delete.ashx?act=CommDelete&id=" + id + "&cid=" + cid, "PermaLink.aspx?id=" + id);
            Assert.Equal("1|1", site.Sql("SELECT log_commentCount || '|' || log_trackbackCount FROM blog_Article WHERE log_id = " + id));

            string tid = site.Sql("SELECT tb_id FROM blog_Trackback WHERE log_id = " + id);
            Assert.Contains("引用已删除", admin.Get("Item_Delete.ashx?act=TbDelete&id=" + id + "&tid=" + tid, "Trackback.aspx?act=List").Body);
            // Deleting the trackback lowers only the trackback count.
            Assert.Equal("1|0", site.Sql("SELECT log_commentCount || '|' || log_trackbackCount FROM blog_Article WHERE log_id = " + id));

            Blog.Message(new Browser(site.BaseUrl), "m", "to delete");
            string gb = site.Sql("SELECT gb_id FROM GuestBook WHERE gb_content = 'to delete'");
            // The guestbook page must show the delete link for the new message.
            Assert.Contains("Item_Delete.ashx?act=MsgDelete&id=" + gb, admin.Get("Default.aspx?act=Gb").Body);
            admin.Get("Item_Delete.ashx?act=MsgDelete&id=" + gb, "Default.aspx?act=Gb");
            Assert.Equal("0", site.Sql("SELECT COUNT(*) FROM GuestBook WHERE gb_id = " + gb));

            Assert.Contains("日志已删除", admin.Get("Item_Delete.ashx?act=Delete&id=" + id, "Default.aspx").Body);
            // Deleting the article must also remove its remaining comment.
            Assert.Equal("0|0", site.Sql("SELECT (SELECT COUNT(*) FROM blog_Article WHERE log_id = " + id + ") || '|' || (SELECT COUNT(*) FROM blog_Comment WHERE log_id = " + id + ")"));
        }
    }
}
