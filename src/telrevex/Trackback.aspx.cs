/*
 * Serves two things, chosen by the "act" query value. With act=List it binds a paged list of
 * trackbacks, each joined to its article title, to rptTrackback, optionally filtered by the search
 * text in "q". Any other act handles an incoming trackback ping: the request and the numeric "id"
 * go to Trackback_Class.ProcessPing, and its reply is written as XML. The unfiltered list is
 * cached for thirty minutes under "Page_Trackback", while searches query the database each time.
 * Admin_Opt is a delete-link template filled in two stages: language strings once per request,
 * then row ids and skin per call to Get_Admin_Opt.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using telrevex.Layout;

using Prirolor.DataHandle.OleDb;


namespace telrevex
{
    public class Trackback : LanguageInit_Page
    {
        protected PageHead PageHead1;
        protected Literal ltl_Page_Head_Navigate;
        protected Repeater rptTrackback;
        protected Literal ltl_Page_Foot_Navigate;
        protected PagePart_PagePanelUser PagePanelUser1;
        protected PagePart_PagePanelCategory PagePanelCategory1;
        protected telrevex.WeblogCalendar.telrevexCalendar calendar;
        protected PagePart_PagePanelNewArticle PagePanelNewArticle1;
        protected PagePart_PagePanelNewComment PagePanelNewComment1;
        protected PagePart_PagePanelSearch PagePanelSearch1;
        protected PagePart_PagePanelStats PagePanelStats1;
        protected PagePart_PagePanelLinks PagePanelLinks1;
        protected PageFoot PageFoot1;
        protected HtmlForm frm_Default;

        /// <summary>
        /// The $name$ tokens are placeholders that the string Replace calls below fill in. They are
        /// not expanded by any other means.
        /// </summary>
        private string Admin_Opt =
            " <a href=\"Item_Delete.ashx?act=TbDelete&id=$log_id$&tid=$tb_id$\" title=\"$T_delete$\" onclick=\"return confirm('$T_confirm_delete_trackback$?')\"><img src=\"skins/$blogSkin$/images/icon_del.gif\" alt=\"$T_delete$\" /></a> |";

        protected void Page_Load(object sender, EventArgs e)
        {
            // The field starts from its initializer on each request because a new page instance
            // handles each one. So this first stage of replacement never sees text that was
            // already substituted.
            Admin_Opt =
            Admin_Opt.Replace("$T_delete$", lan.T_delete).
            Replace("$T_confirm_delete_trackback$", lan.T_confirm_delete_trackback);
            string act = Request.QueryString["act"];
            switch (act)
            {
                case "List":
                    Trackback_DataBind();
                    break;
                default:
                    Trackback_Class tbc = new Trackback_Class();
                    // The content type is set before the reply is written. Response.End then stops
                    // the page, so no layout is rendered around the XML.
                    Response.ContentType = "text/xml";
                    Response.Write(tbc.ProcessPing(Request, int.Parse(Request.QueryString["id"])));
                    Response.End();
                    break;
            }
        }

        private void Trackback_DataBind()
        {
            string Page_Navigate = "";
            string Key, Key_Sql, Order_Sql;
            PagedDataSource objPds = new PagedDataSource();
            int gotoPageNo;
            // When "page" is not a number, TryParse leaves gotoPageNo at 0, and the clamp below
            // turns that into 1. For example, page=abc shows page 1.
            if (Request.QueryString["page"] != null && Request.QueryString["page"] != "")
            {
                int.TryParse(Request["page"], out gotoPageNo);
            }
            else
            {
                gotoPageNo = 1;
            }
            if (Request.QueryString["q"] != null && Request.QueryString["q"] != "")
            {
                Key = Request.QueryString["q"];
            }
            else
            {
                Key = "";
            }
            // The cache is used only for the unfiltered list. A search always runs its own query.
            if (Cache["Page_Trackback"] != null && Key == "")
            {
                objPds.DataSource = ((DataSet)Cache["Page_Trackback"]).Tables[0].DefaultView;
            }
            else
            {
                // The connection string is read from Application state under the
                // "Prirolor.DataHandle.OleDb" key.
                DataHandle MyDataHandle = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                MyDataHandle.TargetTableName =
                    "blog_Trackback LEFT OUTER JOIN blog_Article ON blog_Trackback.log_id = blog_Article.log_id";
                MyDataHandle.DbSelectRecordFields =
                    "blog_Trackback.log_id, tb_id, tb_url, tb_title, tb_blog, tb_excerpt, tb_time, log_title";
                if (Key != "")
                {
                    // Each single quote in the key is doubled so the key stays inside the SQL
                    // string literal. For example, O'Neil becomes O''Neil.
                    MyDataHandle.DbConditionAdd("tb_excerpt LIKE '%" + Key.Replace("'", "''") + "%'",
                        "", System.Data.OleDb.OleDbType.VarChar);
                }
                DataSet ds = MyDataHandle.ExecuteDataSet();
                objPds.DataSource = ds.Tables[0].DefaultView;
                if (Key == "")
                {
                    // The entry expires thirty minutes after insertion whether or not it is read,
                    // because a sliding expiration of TimeSpan.Zero means none. Searched results
                    // are never cached.
                    Cache.Insert("Page_Trackback",
                                        ds,
                                        null,
                                        System.DateTime.Now.AddMinutes(30),
                                        System.TimeSpan.Zero);
                }
                ds.Dispose();
                MyDataHandle.Close();
            }
            objPds.AllowPaging = true;
            // The cached value must be a boxed short, since unboxing to short needs that exact
            // type.
            objPds.PageSize = (short)(Cache["listEntryPerPage"]);

            if (gotoPageNo < 1)
                gotoPageNo = 1;
            // CurrentPageIndex is zero-based, so page=3 becomes index 2.
            objPds.CurrentPageIndex = gotoPageNo - 1;
            this.rptTrackback.DataSource = objPds;
            this.rptTrackback.DataBind();
            //This Part is For Page Navigation
            if (Key == "")
            {
                // The extra query text is added to each page link. With a search it carries the
                // URL-encoded key, so moving between pages keeps the filter.
                Page_Navigate = new WebRuntime().Page_Navigate(objPds.PageCount, gotoPageNo, "&act=List");
            }
            else
            {
                Page_Navigate = new WebRuntime().Page_Navigate(objPds.PageCount, gotoPageNo, "&act=List&q=" + HttpUtility.UrlEncode(Key));
            }
            // The same navigation markup is shown above and below the list.
            ltl_Page_Head_Navigate.Text = Page_Navigate;
            ltl_Page_Foot_Navigate.Text = Page_Navigate;
        }

        /// <summary>
        /// Returns the delete link only when the request carries a blUser cookie, and an empty
        /// string otherwise. For log_id "12" and tb_id "5", the link points to
        /// Item_Delete.ashx?act=TbDelete&amp;id=12&amp;tid=5. The method is protected, which lets
        /// the page's markup call it.
        /// </summary>
        protected string Get_Admin_Opt(string log_id, string tb_id)
        {
            if (Request.Cookies["blUser"] != null)
            {
                return Admin_Opt.Replace("$tb_id$", tb_id).
                    Replace("$log_id$", log_id).
                    Replace("$blogSkin$", Cache["blogSkin"].ToString());
            }
            else
            {
                return "";
            }
        }
    }
}
