/*
 * Lists comments joined to their articles, newest first, one page at a time, with an optional
 * search term q matched against comment text. Without q, the joined DataSet comes from the
 * "Page_Comment" cache or is queried and then cached for 30 minutes. With q it is always queried
 * and never cached. A PagedDataSource slices the rows by the cached page size and the page number
 * in the query string. The repeater binds that page, and the same navigation markup is written
 * above and below it. Get_Admin_Opt fills the per-row delete link from the Admin_Opt template.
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
    /// PagePanelComment 的摘要说明
    /// </summary>
    public class PagePart_PagePanelComment : LanguageInit_UserControl
    {
        protected Literal ltl_Page_Head_Navigate;
        protected Repeater rptComment;
        protected Literal ltl_Page_Foot_Navigate;
        #region Local(屬性)
        /// <summary>
        /// Delete-link template. Page_Load replaces the language placeholders once, and
        /// Get_Admin_Opt fills $log_id$, $comm_id$ and $blogSkin$ on each call.
        /// </summary>
        private string Admin_Opt =
@" <a href=""Item_Delete.ashx?act=CommDelete&id=$log_id$&cid=$comm_id$"" title=""$T_delete$"" onclick=""return confirm('$T_confirm_delete_comment$?')""><img src=""skins/$blogSkin$/images/icon_del.gif"" alt=""$T_delete$"" /></a> |";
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
                PagedDataSource objPage = new PagedDataSource();
                // Done before the DataBind below, so any Get_Admin_Opt result produced while
                // binding already carries the translated text.
                Admin_Opt = Admin_Opt.Replace("$T_delete$", lan.T_delete).Replace("$T_confirm_delete_comment$", lan.T_confirm_delete_comment);
                #region Request_QueryString
                if (Request.QueryString["page"] != null && Request.QueryString["page"] != "")
                {
                    // A non-numeric page leaves _page at 0, which the clamp after the query turns
                    // into 1: page=abc shows page 1.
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
                #region 文章页
                // The cache is read only for the unfiltered list; a search always queries.
                if ((Cache["Page_Comment"] != null) && (_q == ""))
                {
                    objPage.DataSource = ((System.Data.DataSet)Cache["Page_Comment"]).Tables[0].DefaultView;
                }
                else
                {
                    DataHandle dh = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                    dh.TargetTableName = "blog_Article, blog_Comment";
                    dh.DbSelectRecordFields = "blog_Article.log_id, log_title, comm_id, comm_author, comm_Email, comm_postTime, comm_content, comm_editmark";
                    dh.DbSelectArrayFields = "comm_postTime DESC";
                    if (_q == "")
                    {
                        // The join is passed as a whole condition expression with an empty value.
                        dh.DbConditionAdd("blog_Article.log_id = blog_Comment.log_id", "", System.Data.OleDb.OleDbType.VarChar);
                    }
                    else
                    {
                        dh.DbConditionAdd("blog_Article.log_id = blog_Comment.log_id", "", System.Data.OleDb.OleDbType.VarChar);
                        // Single quotes are doubled before the term goes into the LIKE pattern, so
                        // it's becomes it''s.
                        dh.DbConditionAdd("comm_content LIKE '%" + _q.Replace("'", "''") + "%'", "", System.Data.OleDb.OleDbType.VarChar);
                    }
                    DataSet ds = dh.ExecuteDataSet();
                    objPage.DataSource = ds.Tables[0].DefaultView;
                    if (_q == "")
                    {
                        // Absolute expiry 30 minutes from now; TimeSpan.Zero means no sliding
                        // expiry.
                        Cache.Insert("Page_Comment", ds, null, DateTime.Now.AddMinutes(30), TimeSpan.Zero);
                    }
                    ds.Dispose();
                    dh.Close();
                }
                objPage.AllowPaging = true;
                // Unboxing cast: the cached listEntryPerPage must be stored as Int16, or this
                // throws InvalidCastException.
                objPage.PageSize = (Int16)Cache["listEntryPerPage"];
                if (_page < 1)
                {
                    _page = 1;
                }
                // Page numbers are 1-based in the URL and 0-based here: page=3 gives index 2.
                objPage.CurrentPageIndex = _page - 1;

                rptComment.DataSource = objPage;
                rptComment.DataBind();

                #region 分頁
                if (_q == "")
                {
                    _PageNavigate = WebR.Page_Navigate(objPage.PageCount, _page, "&act=Comment");
                }
                else
                {
                    // q is URL-encoded so that spaces and '&' in the term survive inside the
                    // navigation links.
                    _PageNavigate = WebR.Page_Navigate(objPage.PageCount, _page, "&act=Comment&q=" + HttpUtility.UrlEncode(_q));
                }
                ltl_Page_Head_Navigate.Text = _PageNavigate;
                ltl_Page_Foot_Navigate.Text = _PageNavigate;
                #endregion
                #endregion
            }
        }
        /// <summary>
        /// 获得日志管理操作的链接
        /// </summary>
        /// <param name="log_id"></param>
        /// <param name="comm_id"></param>
        /// <returns></returns>
        protected string Get_Admin_Opt(string log_id, string comm_id)
        {
            // The delete link is rendered only when a blUser cookie is present; otherwise an empty
            // string is returned.
            if (Request.Cookies["blUser"] != null)
            {
                return Admin_Opt.Replace("$comm_id$", comm_id).Replace("$log_id$", log_id).Replace("$blogSkin$", Cache["blogSkin"].ToString());
            }
            return "";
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
