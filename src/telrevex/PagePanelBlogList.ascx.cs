/*
 * Renders a paged list of articles with log_mode = 1 from the article and category tables,
 * optionally narrowed by a date, category, search text or featured flag taken from the query
 * string. On a non-postback load, Page_Load parses those parameters and reuses the unfiltered
 * DataSet cached under "Page_BlogList" when there is one. Otherwise it builds a query through
 * DataHandle, runs it, and caches the result only when no filter was given. It then pages the rows
 * with a PagedDataSource sized by the cached "articlePerPageList" setting, binds them to rptList,
 * and writes one navigation string into both the head and foot literals. Content_Substring and
 * Get_Admin_Opt return per-article excerpt and edit/delete HTML, and Get_Admin_Opt relies on
 * Page_Load having already filled the language tokens of the shared Admin_Opt template.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;
using telrevex.Layout;
using telrevex.CharsHandle;

namespace telrevex
{
    public class PagePart_PagePanelBlogList : LanguageInit_UserControl
    {
        protected PagePart_PagePanelAnnounce PagePanelAnnounce1;
        protected Literal ltl_ViewDate;
        protected Literal ltl_Page_Head_Navigate;
        protected Repeater rptList;
        protected Literal ltl_Page_Foot_Navigate;

        #region 字符处理对象
        /// <summary>
        /// Text helper used only by Content_Substring to shorten article content.
        /// </summary>
        CharsClass ChrCls = new CharsClass();
        #endregion

        #region 操作项
        /// <summary>
        /// Link template with two kinds of tokens: Page_Load fills the $T_...$ language tokens once
        /// per non-postback load, and Get_Admin_Opt fills $log_id$ and $blogSkin$ for each article.
        /// </summary>
        string Admin_Opt = "<a href=\"BlogEdit.aspx?act=Edit&id=$log_id$\" title=\"$T_edit$\"><img src=\"skins/$blogSkin$/images/icon_edit.gif\" alt=\"$T_edit$\" /></a> |\r\n"
            + "<a href=\"Item_Delete.ashx?act=Delete&id=$log_id$\" title=\"$T_delete$\" onclick=\"return confirm('$T_confirm_delete_article$?')\"><img src=\"skins/$blogSkin$/images/icon_del.gif\" alt=\"$T_delete$\" /></a> |";
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // All parsing, loading and binding happens only on the first request, so a postback
            // skips it and also leaves the language tokens in Admin_Opt unfilled.
            if (!Page.IsPostBack)
            {
                //=================初始化语言
                Admin_Opt = Admin_Opt.Replace("$T_edit$", lan.T_edit).Replace("$T_delete$", lan.T_delete).Replace("$T_confirm_delete_article$", lan.T_confirm_delete_article);

                //==============================================================
                //初始化参数
                string q;
                string Selected;
                string ViewPage = "";       //当前页码
                DateTime ViewDate;          //指定日期
                int ViewCat;                //指定分类
                PagedDataSource PDS = new PagedDataSource();

                //page
                if (Request.QueryString["page"] != null && Request.QueryString["page"] != "")//分页页码
                {
                    int PageNo;
                    // A non-numeric value falls back to "1", but a numeric non-positive one such
                    // as "-3" is kept here and only clamped to 1 after the data is loaded.
                    ViewPage = int.TryParse(Request["page"], out PageNo) ? PageNo.ToString() : "1";
                }
                else
                {
                    ViewPage = "1";
                }

                //date
                if (Request.QueryString["date"] != null && Request.QueryString["date"] != "")
                {
                    // When parsing fails, TryParse writes default(DateTime), which equals
                    // DateTime.MinValue, so an unreadable date behaves exactly like no date.
                    DateTime.TryParse(Request.QueryString["date"], out ViewDate);
                }
                else
                {
                    ViewDate = DateTime.MinValue;
                }

                //cat
                if (Request.QueryString["cat"] != null && Request.QueryString["cat"] != "")
                {
                    // A failed parse leaves ViewCat at 0, which every check below treats the same
                    // as no category.
                    int.TryParse(Request.QueryString["cat"], out ViewCat);
                }
                else
                {
                    ViewCat = 0;
                }

                //q
                if (Request.QueryString["q"] != null && Request.QueryString["q"] != "")
                {
                    q = Request.QueryString["q"];
                }
                else
                {
                    q = "";
                }

                //Selected
                if (Request.QueryString["Selected"] != null && Request.QueryString["Selected"] != "")
                {
                    Selected = Request.QueryString["Selected"];
                }
                else
                {
                    // Any value other than exactly "false" counts as a filter, but only "true"
                    // selects featured articles, so a value like "yes" ends in the plain listing.
                    Selected = "false";
                }

                //======================加载数据
                //如果存在数据，没有指定日期，非搜索方式就使用缓存中数据
                if (Cache["Page_BlogList"] != null && ViewDate == DateTime.MinValue && ViewCat <= 0 && q == "" && Selected == "false")
                {
                    DataSet ds = (DataSet)Cache["Page_BlogList"];
                    PDS.DataSource = ds.Tables[0].DefaultView;
                }
                else //非缓存则数据库访问并加入缓存
                {
                    //==============================================查询数据
                    //初始化DataHandle
                    DataHandle DbHand = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());

                    //查询基本参数
                    DbHand.TargetTableName = "blog_Article, blog_Category";
                    DbHand.DbSelectRecordFields = "log_id, log_catID, log_title, log_author, log_content, log_postTime, log_commentCount, log_viewCount, log_trackbackCount, cat_name";	//要查询的字段内容
                    DbHand.DbSelectArrayFields = "log_postTime DESC";

                    //默认显示首页条件, 也用于下面的条件都不适用的参数组合
                    int Filters = (ViewDate != DateTime.MinValue ? 1 : 0) + (ViewCat > 0 ? 1 : 0) + (q != "" ? 1 : 0) + (Selected != "false" ? 1 : 0);
                    // Together with the four blocks below, which each need their own filter set
                    // and all others unset, this makes exactly one block add conditions: zero
                    // filters, several filters or an unknown Selected value all get only the join
                    // and log_mode conditions.
                    if (Filters != 1 || Selected != "false" && Selected != "true")
                    {
                        DbHand.DbConditionAdd("log_catID = cat_id", "", OleDbType.VarChar);
                        DbHand.DbConditionAdd("log_mode = 1", "", OleDbType.VarChar);
                    }

                    //指定分类查询时增加查询条件
                    if (ViewDate == DateTime.MinValue && ViewCat > 0 && q == "" && Selected == "false")
                    {
                        DbHand.DbConditionAdd("log_catID = cat_id", "", OleDbType.VarChar);
                        DbHand.DbConditionAdd("log_catID", ViewCat.ToString(), OleDbType.BigInt);
                        DbHand.DbConditionAdd("log_mode = 1", "", OleDbType.VarChar);
                    }

                    //指定日期查询时增加查询条件
                    if (ViewDate != DateTime.MinValue && ViewCat <= 0 && q == "" && Selected == "false")
                    {
                        DbHand.DbConditionAdd("log_catID = cat_id", "", OleDbType.VarChar);
                        DbHand.DbConditionAdd("log_mode = 1", "", OleDbType.VarChar);
                        // Requiring the year, month and day differences to be zero together keeps
                        // only posts from the same calendar day as ViewDate.
                        DbHand.DbConditionAdd("DATEDIFF('yyyy', log_postTime, #" + ViewDate + "#)=0", "", OleDbType.VarChar);
                        DbHand.DbConditionAdd("DATEDIFF('m', log_postTime, #" + ViewDate + "#)=0", "", OleDbType.VarChar);
                        DbHand.DbConditionAdd("DATEDIFF('d', log_postTime, #" + ViewDate + "#)=0", "", OleDbType.VarChar);
                        // The label is the month number, the localized month word and the year, in
                        // that order.
                        ltl_ViewDate.Text = ViewDate.Month + lan.T_month + ViewDate.Year;
                    }

                    //指定搜索时增加条件
                    if (ViewDate == DateTime.MinValue && ViewCat <= 0 && q != "" && Selected == "false")
                    {
                        // Single quotes are doubled so the text stays inside the quoted LIKE
                        // pattern, which matches it anywhere in the title or the content.
                        string safeQ = q.Replace("'", "''");
                        DbHand.DbConditionAdd("log_catID = cat_id", "", OleDbType.VarChar);
                        DbHand.DbConditionAdd("log_mode = 1", "", OleDbType.VarChar);
                        DbHand.DbConditionAdd("(log_title LIKE '%" + safeQ + "%' OR log_content LIKE '%" + safeQ + "%')", "", OleDbType.VarChar);
                    }

                    //查询精选时增加条件
                    if (ViewDate == DateTime.MinValue && ViewCat <= 0 && q == "" && Selected == "true")
                    {
                        DbHand.DbConditionAdd("log_catID = cat_id", "", OleDbType.VarChar);
                        DbHand.DbConditionAdd("log_mode = 1", "", OleDbType.VarChar);
                        DbHand.DbConditionAdd("log_selected", "1", OleDbType.TinyInt);
                    }

                    //===========执行数据库查询和绑定
                    DataSet ds;
                    // The finally closes the handle even if ExecuteDataSet throws, and such an
                    // exception leaves Page_Load before ds is read.
                    try
                    {
                        ds = DbHand.ExecuteDataSet();             //返回数据
                    }
                    finally
                    {
                        DbHand.Close();
                    }
                    PDS.DataSource = ds.Tables[0].DefaultView;
                    //如果是默认首页则加入缓存
                    if (ViewDate == DateTime.MinValue && ViewCat <= 0 && q == "" && Selected == "false")
                    {
                        Cache.Insert("Page_BlogList", ds);
                    }
                    ds.Dispose();

                }
                //==============================================


                /*==============================================
                 * Page navigate
                 * 分页导航
                 *==============================================*/
                PDS.AllowPaging = true;
                // Unboxing requires the cached setting to be stored as a boxed Int16; a boxed int
                // would throw InvalidCastException here.
                PDS.PageSize = (Int16)Cache["articlePerPageList"];
                // Clamps non-positive pages, for example "-3" becomes "1" and gives
                // CurrentPageIndex 0.
                if (int.Parse(ViewPage) < 1) { ViewPage = "1"; }
                PDS.CurrentPageIndex = int.Parse(ViewPage) - 1;
                this.rptList.DataSource = PDS;
                this.rptList.DataBind();

                //加载导航
                string pg_str = "";
                // These checks run in order and each later match overwrites pg_str, so the link
                // suffix follows the precedence Selected=true, then q, then cat, then date, then
                // none. For example, with both date and cat set, the links carry "&cat=".
                if (ViewDate == DateTime.MinValue && ViewCat <= 0 && q == "")
                {
                    pg_str = new WebRuntime().Page_Navigate(PDS.PageCount, int.Parse(ViewPage), "");
                }
                if (ViewDate != DateTime.MinValue)
                {
                    pg_str = new WebRuntime().Page_Navigate(PDS.PageCount, int.Parse(ViewPage), "&date=" + ViewDate);
                }
                if (ViewCat > 0)
                {
                    pg_str = new WebRuntime().Page_Navigate(PDS.PageCount, int.Parse(ViewPage), "&cat=" + ViewCat);
                }
                if (q != "")
                {
                    // The search text is URL-encoded for the link, while the date is appended as
                    // its plain DateTime.ToString() text.
                    pg_str = new WebRuntime().Page_Navigate(PDS.PageCount, int.Parse(ViewPage), "&q=" + HttpUtility.UrlEncode(q));
                }
                if (Selected == "true")
                {
                    pg_str = new WebRuntime().Page_Navigate(PDS.PageCount, int.Parse(ViewPage), "&Selected=true");
                }

                ltl_Page_Head_Navigate.Text = pg_str;
                ltl_Page_Foot_Navigate.Text = pg_str;

            }
        }


        /// <summary>
        /// 获取截取是否展开阅读
        /// </summary>
        /// <param name="Content">文章内容</param>
        /// <param name="log_id">文章ID</param>
        /// <returns>返回带截断后链接</returns>
        protected string Content_Substring(string Content, int log_id)
        {
            // The cached limit is parsed again on each call; a limit of zero or less returns an
            // empty string, so no excerpt text is produced.
            if (int.Parse(Cache["contentAutoSplitChars"].ToString()) > 0)        //截取文章内容超出可显示字符数则后面加阅读全文
            {
                return ChrCls.Blog_Split(Content, int.Parse(Cache["contentAutoSplitChars"].ToString()), log_id);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 后台操作项
        /// </summary>
        /// <param name="log_id">文章ID</param>
        /// <returns>返回操作项内容</returns>
        protected string Get_Admin_Opt(string log_id)
        {
            // The edit and delete links are produced only when a blUser cookie is present; any
            // other request gets an empty string.
            if (Request.Cookies["blUser"] != null)
            {
                return Admin_Opt.Replace("$log_id$", log_id).Replace("$blogSkin$", Cache["blogSkin"].ToString());
            }
            else
            {
                return "";
            }
        }
    }
}
