/*
 * Shows one article chosen by the "id" query value, with its category, counters, comments and
 * smilies, and accepts new comments. On first load Page_Load raises the view count, reads the
 * article joined to its category, binds the comment and smiley repeaters, refills the name and
 * email boxes from the CommUser cookie, and adds edit and delete links when a blUser cookie is
 * present. btn_Save_Click checks the form and the session check code, inserts the comment, raises
 * the article's comment count, clears the cached pages and redirects back. Get_Admin_Opt builds
 * per-comment delete links from the Admin_Opt template, whose language and article placeholders
 * Page_Load fills first.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Caching;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;

namespace telrevex
{
    public partial class PagePart_PagePanelArticle : LanguageInit_UserControl
    {
        /// <summary>
        /// Server controls declared in the .ascx markup, bound by ASP.NET through matching control
        /// ids.
        /// </summary>
        protected Literal ltl_log_title;
        protected Literal ltl_Category;
        protected Literal ltl_log_author;
        protected Literal ltl_log_postTime;
        protected Literal ltl_log_content;
        protected Literal ltl_log_viewCount;
        protected Literal ltl_log_commentCount;
        protected Literal ltl_log_trackbackCount;
        protected Literal ltl_Admin_Opt;
        protected Repeater rpt_Comment;
        protected Repeater rpt_Smilies;
        protected TextBox txt_comm_username;
        protected TextBox txt_comm_Email;
        protected HtmlTextArea message;
        protected TextBox txt_CheckCode;
        protected CheckBox chk_comm_hidden;
        protected CheckBox chk_AutoLogin;
        protected Button btn_Save;
        /// <summary>
        /// 管理操作html代码及替换
        /// </summary>
        private string Admin_Opt = " <a href=\"Item_Delete.ashx?act=CommDelete&id=$log_id$&cid=$comm_id$\" title=\"$T_delete$\" onclick=\"return confirm('$T_confirm_delete_comment$?')\"><img src=\"skins/$blogSkin$/images/icon_del.gif\" alt=\"$T_delete$\" /></a> |";

        protected telrevex.Layout.WebRuntime WebR = new telrevex.Layout.WebRuntime();
        /// <summary>
        /// Typed view of the request's profile; the cast fails if Context.Profile is not a
        /// DefaultProfile.
        /// </summary>
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
        protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }

        /// <summary>
        /// Category id of the displayed article, taken from the joined row in Page_Load; stays null
        /// when no row is read.
        /// </summary>
        protected string cat_id;

        protected void Page_Load(Object sender, EventArgs e)
        {
            // All loading runs only on the first request; a postback from btn_Save ends in a
            // redirect instead of re-rendering.
            if (!this.Page.IsPostBack)
            {
                btn_Save.Text = lan.T_post;

                // int.Parse throws when the id is missing or not numeric, so this page always
                // needs a numeric id.
                int Blog_id = int.Parse(Request.QueryString["id"]);

                // Only language strings and the article id are filled here; Get_Admin_Opt later
                // fills $comm_id$ and $blogSkin$ for each comment.
                Admin_Opt = Admin_Opt.Replace("$T_delete$", lan.T_delete).Replace("$T_confirm_delete_comment$", lan.T_confirm_delete_comment).Replace("$log_id$", Blog_id.ToString());

                Prirolor.DataHandle.OleDb.DataHandle blogData = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                // The increment runs before the read below, so the shown count includes this
                // visit: a stored 41 is displayed as 42.
                blogData.ExecuteSqlSentence("UPDATE blog_Article SET log_viewCount = log_viewCount + 1 WHERE log_id = " + Blog_id);

                blogData.TargetTableName = "blog_Article, blog_Category";
                blogData.DbSelectRecordFields = "log_title, log_author, log_trackbackURL, log_content, log_postTime, log_commentCount, log_viewCount, log_trackbackCount, cat_id, cat_name";
                // The join between article and category is passed as a condition with no value.
                blogData.DbConditionAdd("log_catID = cat_id", "", OleDbType.VarChar);
                blogData.DbConditionAdd("log_id", Blog_id.ToString(), OleDbType.BigInt);

                OleDbDataReader Post_Detail = blogData.ExecuteReader();

                // No row means the id matches no article with a category; the reader and handle
                // are closed before the redirect, because Redirect ends the response and later
                // code does not run.
                if (Post_Detail.HasRows)
                {
                    while (Post_Detail.Read())
                    {
                        cat_id = Post_Detail["cat_id"].ToString();
                        ltl_Category.Text = Post_Detail["cat_name"].ToString();
                        ltl_log_author.Text = Post_Detail["log_author"].ToString();
                        ltl_log_commentCount.Text = Post_Detail["log_commentCount"].ToString();
                        ltl_log_content.Text = Post_Detail["log_content"].ToString();
                        ltl_log_postTime.Text = Post_Detail["log_postTime"].ToString();
                        // The title is written as visible text and again as the value of a hidden
                        // input with id blog_Title.
                        ltl_log_title.Text = string.Format("{0}<input id=\"blog_Title\" type=\"hidden\" value=\"{1}\"/>", Post_Detail["log_title"].ToString(), Post_Detail["log_title"].ToString());
                        ltl_log_trackbackCount.Text = Post_Detail["log_trackbackCount"].ToString();
                        ltl_log_viewCount.Text = Post_Detail["log_viewCount"].ToString();
                    }
                }
                else
                {
                    Post_Detail.Close();
                    blogData.Close();
                    Response.Redirect(Cache["baseURL"].ToString());
                    return;
                }
                Post_Detail.Close();

                // Reset clears the previous table, fields and conditions so the same handle can
                // run the comment query.
                blogData.Reset();
                blogData.TargetTableName = "blog_Comment";
                blogData.DbSelectRecordFields = "comm_id, comm_content, comm_author, comm_Email, comm_postTime, comm_ip";
                // Comments are listed newest first.
                blogData.DbSelectArrayFields = "comm_postTime DESC";
                blogData.DbConditionAdd("log_id", Blog_id.ToString(), OleDbType.BigInt);
                rpt_Comment.DataSource = blogData.ExecuteDataSet().Tables[0].DefaultView;
                rpt_Comment.DataBind();

                blogData.Reset();
                blogData.TargetTableName = "blog_Smilies";
                blogData.DbSelectArrayFields = "sm_id";
                // Smilies are bound with all columns, ordered by sm_id.
                rpt_Smilies.DataSource = blogData.ExecuteDataSet().Tables[0].DefaultView;
                rpt_Smilies.DataBind();

                blogData.Close();

                if (Request.Cookies["CommUser"] != null)
                {
                    // The cookie holds "name|email" as written by btn_Save_Click; element 0 is the
                    // name and element 1 the email.
                    string[] comm_user = Request.Cookies["CommUser"].Value.Split('|');

                    txt_comm_username.Text = comm_user[0];
                    txt_comm_Email.Text = comm_user[1];
                    // Ticking the box keeps it ticked, so the next comment rewrites the cookie
                    // with a fresh expiry.
                    chk_AutoLogin.Checked = true;
                }

                //登录后管理选项
                if (Request.Cookies["blUser"] != null)
                {
                    string item_opt;
                    item_opt = "<a href=\"BlogEdit.aspx?act=Edit&id={0}\" title=\"$T_edit$\"><img src=\"skins/{1}/images/icon_edit.gif\" alt=\"$T_edit$\" /></a> |\r\n<a href=\"Item_Delete.ashx?act=Delete&id={2}\" title=\"$T_delete$\" onclick=\"return confirm('$T_confirm_delete_article$?')\"><img src=\"skins/{3}/images/icon_del.gif\" alt=\"$T_delete$\" /></a> |";

                    // Format places the article id into positions 0 and 2 and the skin into 1 and
                    // 3, then the language placeholders are replaced.
                    ltl_Admin_Opt.Text = string.Format(item_opt, Blog_id, Cache["blogSkin"].ToString(), Blog_id, Cache["blogSkin"].ToString()).Replace("$T_edit$", lan.T_edit).Replace("$T_delete$", lan.T_delete).Replace("$T_confirm_delete_article$", lan.T_confirm_delete_article);
                }
            }
        }
        protected void btn_Save_Click(object sender, EventArgs e)
        {
            int comm_log_id;
            string comm_content, comm_author, comm_Email, comm_check_code, comm_ip;
            byte comm_hidden;
            string errStr = "";

            // The article id again comes from the query string; the form carries no id of its own.
            comm_log_id = int.Parse(Request.QueryString["id"]);
            comm_content = message.Value;
            comm_author = txt_comm_username.Text;
            comm_Email = txt_comm_Email.Text;
            comm_check_code = txt_CheckCode.Text;
            comm_ip = Request.UserHostAddress;

            if (chk_comm_hidden.Checked)
                comm_hidden = 1;
            else
                comm_hidden = 0;

            if (comm_author.Trim() == "") errStr += string.Format("<li>{0}</li>", lan.T_username_invalid);
            if (comm_Email.Trim() == "") errStr += string.Format("<li>{0}</li>", lan.T_email_invalid);
            if (comm_content.Trim() == "") errStr += string.Format("<li>{0}</li>", lan.T_content_blank);

            // A missing session code counts as a mismatch; the comparison is exact and
            // case-sensitive.
            if (Session["CheckCode_comm"] == null || comm_check_code != Session["CheckCode_comm"].ToString()) errStr += string.Format("<li>{0}</li>", lan.T_scode_invalid);

            // Errors are collected first so all of them are shown at once, headed by the
            // form-incomplete line, on BlogEdit.aspx in ErrMsg mode.
            if (errStr != "")
            {
                errStr = string.Format("<li>{0}</li>", lan.T_form_incomplete) + errStr;
                Session["ErrMessage"] = errStr;
                Session["ErrCategory"] = lan.T_login_error;
                Response.Redirect("BlogEdit.aspx?act=ErrMsg");
                return;
            }

            if (chk_AutoLogin.Checked)
            {
                HttpCookie myCookie;
                // Stored as "name|email" for 100 days, the format Page_Load splits on '|'.
                myCookie = new HttpCookie("CommUser", comm_author + "|" + comm_Email);
                myCookie.Expires = System.DateTime.Now.AddDays(100);
                Response.Cookies.Add(myCookie);
            }
            Prirolor.DataHandle.OleDb.DataHandle blogData = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            blogData.TargetTableName = "blog_Comment";
            blogData.DbParameterAdd("log_id", comm_log_id.ToString(), OleDbType.Integer);
            blogData.DbParameterAdd("comm_content", comm_content, OleDbType.LongVarChar);
            blogData.DbParameterAdd("comm_author", comm_author, OleDbType.VarChar);
            blogData.DbParameterAdd("comm_Email", comm_Email, OleDbType.VarChar);
            blogData.DbParameterAdd("comm_hidden", comm_hidden.ToString(), OleDbType.TinyInt);
            blogData.DbParameterAdd("comm_ip", comm_ip, OleDbType.VarChar);
            // The post time is the server's current local time passed as a string.
            blogData.DbParameterAdd("comm_postTime", System.DateTime.Now.ToString(), OleDbType.Date);
            blogData.ExecuteInsert();

            // The comment count lives on the article row and is raised after the insert, so a
            // failed insert leaves it unchanged.
            blogData.ExecuteSqlSentence("UPDATE blog_Article SET log_commentCount = log_commentCount + 1 WHERE log_id = " + comm_log_id);

            blogData.Close();

            // Cached pages are cleared so the new comment and count appear on the next view.
            new telrevex.Layout.BlogDefaultLayout().PageCacheClear("Page");

            // Returns to the referring page, or to this URL when the browser sent no referrer.
            Response.Redirect(Request.UrlReferrer == null ? Request.RawUrl : Request.UrlReferrer.ToString());
        }
        /// <summary>
        /// Returns a delete link for one comment only when a blUser cookie exists, otherwise an
        /// empty string.
        /// </summary>
        protected string Get_Admin_Opt(string comm_id)
        {
            if (Request.Cookies["blUser"] != null)
                return Admin_Opt.Replace("$comm_id$", comm_id).Replace("$blogSkin$", Cache["blogSkin"].ToString());
            else
                return "";
        }
    }
}
