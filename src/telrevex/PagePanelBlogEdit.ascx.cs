/*
 * Form for writing a new article or editing the one named by the "id" query value. On first load
 * Page_Load sets the editor's base path, fills defaults and client-side button handlers, keeps the
 * referrer in view state and calls BlogInfo_Init, which binds the category list and, when an id is
 * given, loads that article into the fields. btn_Submit_Click checks title and content, then
 * updates blog_Article when the id is above zero or inserts a new row otherwise, and clears the
 * cached pages. A new article with a trackback URL has its id looked up by title and a ping sent.
 * Results reach BlogEdit.aspx through session keys in MsgBox or ErrMsg mode.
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
using FredCK.FCKeditorV2;

namespace telrevex
{
    public partial class PagePart_PagePanelBlogEdit : LanguageInit_UserControl
    {
        protected Literal ltl_User;
        protected DropDownList ddl_log_catid;
        protected TextBox txt_log_title;
        protected TextBox txt_log_trackbackurl;
        protected FCKeditor fckMessage;
        protected DropDownList ddl_log_mode;
        protected CheckBox chk_log_locked;
        protected CheckBox chk_log_selected;
        protected TextBox txt_log_postTime;
        protected Button btn_Submit;
        protected Button btn_Reset;
        protected Button btn_Cancel;
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
        protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }

        protected void Page_Load(Object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                //设置编辑器路径
                string requrl = Request.Url.AbsolutePath;
                // Cuts the file name off the request path: "/blog/BlogEdit.aspx" gives a file name
                // of "BlogEdit.aspx" at index 6, so the remaining path is "/blog/".
                int length = requrl.LastIndexOf(new System.IO.FileInfo(requrl).Name);
                requrl = requrl.Remove(length, requrl.Length - length);
                fckMessage.BasePath = requrl + "/FCKeditor/";

                ltl_User.Text = Cache["blogWebMaster"].ToString();
                // Defaults the post time to now; BlogInfo_Init overwrites it when an existing
                // article is loaded.
                txt_log_postTime.Text = DateTime.Now.ToString();

                // Returning false from the client handler cancels the postback, so Reset and
                // Cancel never reach the server, and Submit posts only when CheckInputForm returns
                // true.
                btn_Submit.Attributes.Add("OnClick", "return CheckInputForm();");
                btn_Reset.Attributes.Add("OnClick", "this.form.reset();return false;");
                btn_Cancel.Attributes.Add("OnClick", "window.history.back();return false;");

                // The referrer is stored now because on the postback Request.UrlReferrer would be
                // this form itself.
                this.ViewState.Add("ReUrl", Request.UrlReferrer);

                BlogInfo_Init();
            }
        }
        protected void btn_Submit_Click(object sender, EventArgs e)
        {
            // Declared outside the try so the catch can close it if it was opened.
            Prirolor.DataHandle.OleDb.DataHandle blogData = null;
            try
            {
                string log_catID, log_title, log_author, log_trackbackURL, log_content, log_ip, log_postTime;
                int log_id;
                byte log_mode, log_locked, log_selected;
                string errStr = "";
                string okStr = "";

                log_catID = ddl_log_catid.SelectedValue;
                log_title = txt_log_title.Text;
                // The author is the blUser cookie value; without that cookie this line throws and
                // the catch shows the message.
                log_author = Request.Cookies["blUser"].Value;
                log_trackbackURL = txt_log_trackbackurl.Text;
                log_content = fckMessage.Value;
                log_mode = byte.Parse(ddl_log_mode.SelectedValue);
                log_ip = Request.UserHostAddress;

                // A missing or empty id gives 0, which later means insert instead of update.
                if (Request.QueryString["id"] != null && Request.QueryString["id"] != "")
                    log_id = int.Parse(Request.QueryString["id"]);
                else
                    log_id = 0;

                if (chk_log_locked.Checked)
                    log_locked = 1;
                else
                    log_locked = 0;

                if (chk_log_selected.Checked)
                    log_selected = 1;
                else
                    log_selected = 0;

                // A blank post time falls back to the current time.
                if (txt_log_postTime.Text.Trim() == "")
                    log_postTime = DateTime.Now.ToString();
                else
                    log_postTime = txt_log_postTime.Text;

                if (log_title.Trim() == "")
                    errStr += string.Format("<li>{0}</li>", lan.T_title_invalid);
                if (log_content.Trim() == "")
                    errStr += string.Format("<li>{0}</li>", lan.T_content_blank);

                if (errStr != "")
                {
                    errStr = string.Format("<li>{0}</li>", lan.T_form_incomplete) + errStr;
                    Session["ErrMessage"] = errStr;
                    Session["ErrCategory"] = lan.T_new_article;

                    // Passing false stops Redirect from aborting the thread inside this try, where
                    // catch (Exception) would otherwise turn it into an error page.
                    Response.Redirect("BlogEdit.aspx?act=ErrMsg", false);
                    return;
                }

                blogData = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                blogData.TargetTableName = "blog_Article";
                blogData.DbParameterAdd("log_catID", log_catID, OleDbType.Integer);
                blogData.DbParameterAdd("log_title", log_title, OleDbType.VarChar);
                blogData.DbParameterAdd("log_author", log_author, OleDbType.VarChar);
                // A blank trackback URL is left out of the parameters entirely.
                if (log_trackbackURL != "")
                    blogData.DbParameterAdd("log_trackbackURL", log_trackbackURL, OleDbType.VarChar);
                blogData.DbParameterAdd("log_content", log_content, OleDbType.LongVarChar);
                blogData.DbParameterAdd("log_mode", log_mode.ToString(), OleDbType.TinyInt);
                blogData.DbParameterAdd("log_locked", log_locked.ToString(), OleDbType.TinyInt);
                blogData.DbParameterAdd("log_selected", log_selected.ToString(), OleDbType.TinyInt);
                blogData.DbParameterAdd("log_postTime", log_postTime, OleDbType.Date);
                blogData.DbParameterAdd("log_ip", log_ip, OleDbType.VarChar);

                // An id above zero updates the row with that log_id; 0 inserts a new row.
                if (log_id > 0)
                {
                    blogData.DbConditionAdd("log_id", log_id.ToString(), OleDbType.BigInt);
                    blogData.ExecuteUpdate();
                }
                else
                    blogData.ExecuteInsert();

                // Cached pages are cleared so the saved article shows on the next view.
                new telrevex.Layout.BlogDefaultLayout().PageCacheClear("Page");

                if (log_id == 0)
                {
                    Session["MsgBoxUrl"] = "Default.aspx";

                    okStr = lan.T_save_done;

                    if (log_trackbackURL.Trim() != "")
                    {
                        telrevex.CharsHandle.CharsClass charsHandle = new telrevex.CharsHandle.CharsClass();
                        Trackback_Class trackback_Class = new Trackback_Class();

                        // The new row's id is not returned by the insert, so it is looked up as
                        // the highest log_id with the same title; if two articles share a title,
                        // the newest one is taken.
                        blogData.Reset();
                        blogData.TargetTableName = "blog_Article";
                        blogData.DbSelectRecordCount = 1;
                        blogData.DbSelectRecordFields = "log_id";
                        blogData.DbSelectArrayFields = "log_id DESC";
                        blogData.DbConditionAdd("log_title", log_title, OleDbType.VarWChar);
                        string N_log_id = blogData.ExecuteField();

                        // The excerpt sent with the ping is the content with tags removed, cut to
                        // 248 characters.
                        log_content = charsHandle.Text_Remove_WebTag(log_content);
                        log_content = charsHandle.Text_Substring(log_content, 248);

                        trackback_Class.SendPing(log_trackbackURL, Cache["baseURL"].ToString() + "PermaLink.aspx?id=" + N_log_id, Cache["blogWebMaster"].ToString(), log_title, log_content);

                        okStr += "<br/>" + lan.T_trackback_update_done;
                    }
                }
                else
                {
                    // Edits return to the page the form was opened from, or to Default.aspx when
                    // none was recorded.
                    Session["MsgBoxUrl"] = this.ViewState["ReUrl"] == null ? "Default.aspx" : this.ViewState["ReUrl"].ToString();
                    okStr = lan.T_update_done;
                }
                blogData.Close();

                Session["MsgBoxMessage"] = okStr;
                // false again keeps Redirect from aborting inside the try.
                Response.Redirect("BlogEdit.aspx?act=MsgBox", false);
            }
            catch (Exception ex)
            {
                if (blogData != null)
                    blogData.Close();
                Session["ErrMessage"] = string.Format("<li>{0}</li>", ex.Message);
                Session["ErrCategory"] = lan.T_new_article;

                Response.Redirect("BlogEdit.aspx?act=ErrMsg");
            }
        }
        /// <summary>
        /// Binds the category list in cat_order and, when an id is given, copies that article into
        /// the form; any exception is written into the response instead of being thrown.
        /// </summary>
        private void BlogInfo_Init()
        {
            try
            {
                int log_id;

                Prirolor.DataHandle.OleDb.DataHandle blogData = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                blogData.TargetTableName = "blog_Category";
                blogData.DbSelectArrayFields = "cat_order";
                ddl_log_catid.DataSource = blogData.ExecuteDataSet().Tables[0].DefaultView;
                ddl_log_catid.DataTextField = "cat_name";
                ddl_log_catid.DataValueField = "cat_id";
                ddl_log_catid.DataBind();

                if (Request.QueryString["id"] != null && Request.QueryString["id"] != "")
                {
                    log_id = int.Parse(Request.QueryString["id"]);

                    // The same handle is reset and reused for the article query.
                    blogData.Reset();
                    blogData.TargetTableName = "blog_Article";
                    blogData.DbConditionAdd("log_id", log_id.ToString(), OleDbType.BigInt);

                    OleDbDataReader logDataReader = blogData.ExecuteReader();

                    while (logDataReader.Read())
                    {
                        // Setting SelectedValue to a value not in the bound list throws, which
                        // lands in the catch.
                        ddl_log_catid.SelectedValue = logDataReader["log_catID"].ToString();
                        txt_log_title.Text = logDataReader["log_title"].ToString();
                        txt_log_trackbackurl.Text = logDataReader["log_trackbackURL"].ToString();
                        fckMessage.Value = logDataReader["log_content"].ToString();
                        ddl_log_mode.SelectedValue = logDataReader["log_mode"].ToString();

                        // The stored flags are read as bytes; 1 ticks the box and any other value
                        // clears it.
                        if ((byte)(logDataReader["log_locked"]) == 1)
                            chk_log_locked.Checked = true;
                        else
                            chk_log_locked.Checked = false;

                        if ((byte)(logDataReader["log_selected"]) == 1)
                            chk_log_selected.Checked = true;
                        else
                            chk_log_selected.Checked = false;

                        txt_log_postTime.Text = logDataReader["log_postTime"].ToString();
                    }
                    logDataReader.Close();
                }

                blogData.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }
    }
}
