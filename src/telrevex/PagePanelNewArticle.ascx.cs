/*
 * Lists the most recent articles with log_mode = 1, newest first, limited to the cached
 * recentArticleList count. The first request queries blog_Article and caches the DataSet under
 * "Page_NewArticle" with no expiry; later requests bind the cached copy. It binds on every
 * request, postbacks included.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls.Expressions;
using Prirolor.DataHandle.OleDb;

namespace telrevex
{
    /// <summary>
    /// PagePanelNewArticle 的摘要说明
    /// </summary>
    public class PagePart_PagePanelNewArticle : LanguageInit_UserControl
    {
        protected Repeater rptList;
        #region Local(公共函數)
        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Cache["Page_NewArticle"] == null)
            {
                // 声明数据处理对象
                DataHandle dh = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                dh.TargetTableName = "blog_Article";
                // Unboxing cast: recentArticleList must be cached as Int16, or this throws.
                dh.DbSelectRecordCount = (Int16)Page.Cache["recentArticleList"];
                dh.DbSelectRecordFields = "log_id, log_title";
                // Passes a whole condition expression with an empty value, not a field/value pair.
                dh.DbConditionAdd("log_mode = 1", "", OleDbType.VarChar);
                dh.DbSelectArrayFields = "log_postTime DESC";
                DataSet ds = dh.ExecuteDataSet();
                // Cached before binding, so both branches bind the first table of the same
                // DataSet.
                Cache.Insert("Page_NewArticle", ds);
                rptList.DataSource = ds.Tables[0].DefaultView;
                rptList.DataBind();
                ds.Dispose();
                dh.Close();

            }
            else
            {
                rptList.DataSource = ((System.Data.DataSet)Cache["Page_NewArticle"]).Tables[0].DefaultView;
                rptList.DataBind();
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
    }
}
