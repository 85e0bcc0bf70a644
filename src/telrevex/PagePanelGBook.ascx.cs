/*
 * Guestbook panel: lists entries newest first with paging and an optional search term, binds the
 * smilies list, and handles posting a new entry. Without q, the entries come from the "Page_GBook"
 * cache, or are queried and cached with no expiry; with q they are always queried. One DataHandle
 * serves the entry query and then, after Reset, the smilies query. On first load a CommUser cookie
 * prefills name and email, and btn_Save_Click writes that cookie when auto login is checked. After
 * a valid post the entry is inserted, PageCacheClear("Page") is called, and the browser is sent
 * back to the referring page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls.Expressions;
using Prirolor.DataHandle.OleDb;
using telrevex.Layout;

namespace telrevex
{
    /// <summary>
    /// PagePanelGBook 的摘要说明
    /// </summary>
    public class PagePart_PagePanelGBook : LanguageInit_UserControl
    {
        protected Literal ltl_Page_Head_Navigate;
        protected Repeater rptGBook;
        protected Literal ltl_Page_Foot_Navigate;
        protected Repeater rpt_Smilies;
        protected CheckBox chk_gb_hidden;
        protected TextBox txt_gb_username;
        protected TextBox txt_gb_Email;
        protected CheckBox chk_AutoLogin;
        protected TextBox txt_CheckCode;
        protected HtmlTextArea message;
        protected Button btn_Save;
        #region Local(屬性)
        /// <summary>
        /// Edit and delete link template. Page_Load fills the language placeholders, and
        /// Get_Admin_Opt fills $gb_id$ and $blogSkin$ on each call.
        /// </summary>
        private string Admin_Opt = @"<a href=""BlogEdit.aspx?act=GbEdit&id=$gb_id$"" title=""$T_edit$""><img src=""skins/$blogSkin$/images/icon_edit.gif"" alt=""$T_edit$"" /></a> |
<a href=""Item_Delete.ashx?act=MsgDelete&id=$gb_id$"" title=""$T_delete$"" onclick=""return confirm('$T_confirm_delete_comment$?')""><img src=""skins/$blogSkin$/images/icon_del.gif"" alt=""$T_delete$"" /></a> |";
        #endregion
        #region Local(公共函數)
        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                string _PageNavigate = "";
                string _q;
                int _page;
                DataHandle dh;
                // Created before the cache check because the smilies section reuses it even when
                // the list came from the cache.
                dh = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                PagedDataSource objPage = new PagedDataSource();
                // The confirm placeholder receives the article-deletion prompt text.
                Admin_Opt = Admin_Opt.Replace("$T_edit$", lan.T_edit).Replace("$T_delete$", lan.T_delete).Replace("$T_confirm_delete_comment$", lan.T_confirm_delete_article);
                this.btn_Save.Text = lan.T_post;
                #region Request_QueryString
                if (Request.QueryString["page"] != null && Request.QueryString["page"] != "")
                {
                    // An unparsable page leaves 0, which is clamped to 1 below.
                    int.TryParse(Request["page"], out _page);
                }
                else
                {
                    _page = 1;
                }
                if (Request.QueryString["q"] != null && Request.QueryString["q"] != "")
                {
                    _q = Request.QueryString["q"];
                }
                else
                {
                    _q = "";
                }
                #endregion
                #region 留言本
                if ((Cache["Page_GBook"] != null) && (_q == ""))
                {
                    objPage.DataSource = ((System.Data.DataSet)Cache["Page_GBook"]).Tables[0].DefaultView;
                }
                else
                {
                    dh.TargetTableName = "GuestBook";
                    dh.DbSelectArrayFields = "gb_postTime DESC";
                    if (_q != "")
                    {
                        // Quotes are doubled before the term goes into the LIKE pattern. Without q
                        // no condition is added, and all entries are returned.
                        dh.DbConditionAdd("gb_content LIKE '%" + _q.Replace("'", "''") + "%'", "", System.Data.OleDb.OleDbType.VarChar);
                    }
                    DataSet ds = dh.ExecuteDataSet();
                    if (_q == "")
                    {
                        // Inserted without expiry arguments, so the entry is kept until removed or
                        // evicted; btn_Save_Click calls PageCacheClear("Page") after each new
                        // entry.
                        Cache.Insert("Page_GBook", ds);
                    }

                    objPage.DataSource = ds.Tables[0].DefaultView;
                    ds.Dispose();

                }
                objPage.AllowPaging = true;
                // Must be stored in the cache as Int16; unboxing any other type throws.
                objPage.PageSize = (Int16)Cache["listEntryPerPage"];
                if (_page < 1)
                {
                    _page = 1;
                }
                // Converts the 1-based page number to a 0-based index: page=2 gives 1.
                objPage.CurrentPageIndex = _page - 1;

                rptGBook.DataSource = objPage;
                rptGBook.DataBind();

                #region 分頁
                // With no entries PageCount is 0, and the navigation literals keep their markup
                // text.
                if (objPage.PageCount > 0)
                {
                    if (_q == "")
                    {
                        _PageNavigate = WebR.Page_Navigate(objPage.PageCount, _page, "&act=Gb");
                    }
                    else
                    {
                        _PageNavigate = WebR.Page_Navigate(objPage.PageCount, _page, "&act=Gb&q=" + HttpUtility.UrlEncode(_q));
                    }
                    ltl_Page_Head_Navigate.Text = _PageNavigate;
                    ltl_Page_Foot_Navigate.Text = _PageNavigate;
                }
                #endregion
                #endregion
                #region 表情
                // Reset before reuse, since the handle still carries the guestbook table, sort and
                // any search condition.
                dh.Reset();
                dh.TargetTableName = "blog_Smilies";
                dh.DbSelectArrayFields = "sm_id";
                rpt_Smilies.DataSource = dh.ExecuteDataSet().Tables[0].DefaultView;
                rpt_Smilies.DataBind();
                dh.Close();
                #endregion
                #region 自動登錄
                if (Request.Cookies["CommUser"] != null)
                {
                    string _CommUserInfo = Request.Cookies["CommUser"].Value;
                    // The cookie value is "name|email" as written by btn_Save_Click: "ann|mail"
                    // fills the name ann and the email mail.
                    string[] _CommUserArr = _CommUserInfo.Split('|');
                    this.txt_gb_username.Text = _CommUserArr[0];
                    this.txt_gb_Email.Text = _CommUserArr[1];
                    this.chk_AutoLogin.Checked = true;
                }
                #endregion
            }
        }
        #region btn_Save_Click 發表留言 - 保存
        /// <summary>
        /// btn_Save_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btn_Save_Click(object sender, EventArgs e)
        {
            // <-----------获得表单信息----------
            string _content, _username, _email, _CheckCode, _ip;
            // Stored as 0 or 1 in the TinyInt gb_hidden column.
            byte _hidden = 0;
            string _ErrMessage = "";
            _content = message.Value;
            _username = txt_gb_username.Text;
            _email = txt_gb_Email.Text;
            _CheckCode = txt_CheckCode.Text;
            _ip = Request.UserHostAddress;
            if (chk_gb_hidden.Checked)
            {
                _hidden = 1;
            }
            // 检查
            if (_username.Trim() == "")
            {
                // Errors accumulate as <li> items; this first check assigns, and the later ones
                // append.
                _ErrMessage = string.Format("<li>{0}</li>", lan.T_username_invalid);
            }
            if (_email.Trim() == "")
            {
                _ErrMessage += string.Format("<li>{0}</li>", lan.T_email_invalid);
            }
            if (_content.Trim() == "")
            {
                _ErrMessage += string.Format("<li>{0}</li>", lan.T_content_blank);
            }
            // The typed code must exactly equal the session CheckCode_msg value; a missing session
            // value counts as invalid.
            if (Session["CheckCode_msg"] == null || _CheckCode != Session["CheckCode_msg"].ToString())
            {
                _ErrMessage += string.Format("<li>{0}</li>", lan.T_scode_invalid);
            }
            if (_ErrMessage != "")
            {
                // The form-incomplete item goes in front of the collected errors before they are
                // stored in session for the error panel.
                _ErrMessage = string.Format("<li>{0}</li>", lan.T_form_incomplete) + _ErrMessage;
                Session["ErrMessage"] = _ErrMessage;
                Session["ErrCategory"] = lan.T_guestbook;
                // The return keeps invalid input from reaching the cookie and insert steps below.
                Response.Redirect("BlogEdit.aspx?act=ErrMsg");
                return;
            }
            #region 写cookie
            if (chk_AutoLogin.Checked)
            {
                // The value is "name|email", the format Page_Load splits on the next visit; the
                // cookie lasts 100 days.
                HttpCookie _CommCookies = new HttpCookie("CommUser", _username + "|" + _email); //留言板使用的cookie
                _CommCookies.Expires = System.DateTime.Now.AddDays(100);
                Response.Cookies.Add(_CommCookies);
            }
            #endregion
            // --------保存到数据库-----------
            DataHandle dh = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            dh.TargetTableName = "GuestBook";
            dh.DbParameterAdd("gb_content", _content, System.Data.OleDb.OleDbType.LongVarChar);
            dh.DbParameterAdd("gb_username", _username, System.Data.OleDb.OleDbType.VarChar);
            dh.DbParameterAdd("gb_Email", _email, System.Data.OleDb.OleDbType.VarChar);
            dh.DbParameterAdd("gb_hidden", _hidden.ToString(), System.Data.OleDb.OleDbType.TinyInt);
            dh.DbParameterAdd("gb_ip", _ip, System.Data.OleDb.OleDbType.VarChar);
            // The post time is passed as the server's current time in string form, typed as Date.
            dh.DbParameterAdd("gb_postTime", DateTime.Now.ToString(), System.Data.OleDb.OleDbType.Date);
            dh.ExecuteInsert();
            dh.Close();

            // 刷新
            new BlogDefaultLayout().PageCacheClear("Page");
            // Falls back to this page's raw URL when the browser sent no referrer.
            Response.Redirect(Request.UrlReferrer == null ? Request.RawUrl : Request.UrlReferrer.ToString());
        }
        #endregion
        /// <summary>
        /// 获得日志管理操作的链接
        /// </summary>
        /// <param name="gb_id"></param>
        /// <returns></returns>

        protected string Get_Admin_Opt(string gb_id)
        {
            // Returns the edit and delete links only when a blUser cookie exists; otherwise
            // nothing is rendered.
            if (Request.Cookies["blUser"] != null)
            {
                return Admin_Opt.Replace("$gb_id$", gb_id).Replace("$blogSkin$", Cache["blogSkin"].ToString());
            }
            return "";
        }

        /// <summary>
        /// 根据gb_replyUsername获得显示状态
        /// </summary>
        /// <param name="gb_replyUsername"></param>
        /// <returns></returns>
        protected string Get_Reply_Style(string gb_replyUsername)
        {
            // A blank or whitespace-only reply name hides the reply block: " " gives display:none,
            // and "admin" gives display:block.
            if (gb_replyUsername.Trim() != "")
            {
                return "display:block";
            }
            else
            {
                return "display:none";
            }
        }
        #endregion
        #region 設定物件與執行個體
        protected DefaultProfile Profile
        {
            get
            {
                return (DefaultProfile)this.Context.Profile;
            }
        }
        protected ASP.global_asax ApplicationInstance
        {
            get
            {
                return (ASP.global_asax)this.Context.ApplicationInstance;
            }
        }

        #endregion
        protected WebRuntime WebR = new WebRuntime();
    }
}
