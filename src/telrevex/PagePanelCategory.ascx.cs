/*
 * Lists the categories in cat_order, each with the number of its articles whose log_mode is 1,
 * counted by a correlated subquery. The DataSet is cached under "Page_Category" with no dependency
 * or expiry set, so later loads bind from the cache without querying the database. Changes to
 * categories or articles show only after that key is removed from the cache.
 */
using System;
using System.Data;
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
    public partial class PagePart_PagePanelCategory : LanguageInit_UserControl
    {
        protected Repeater rptList;
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
        protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }

        protected void Page_Load(Object sender, EventArgs e)
        {
            // A null entry means never cached or already removed; both cases rebuild from the
            // database.
            if (Cache["Page_Category"] == null)
            {
       

                Prirolor.DataHandle.OleDb.DataHandle blogData = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());

                blogData.TargetTableName = "blog_Category";
                // For each category row, the subquery counts articles with log_catID equal to that
                // cat_id and log_mode 1, returned as cat_artCount.
                blogData.DbSelectRecordFields = "cat_id, cat_name, (SELECT COUNT(*) FROM blog_Article WHERE log_catID = cat_id AND log_mode = 1) AS cat_artCount";
                blogData.DbSelectArrayFields = "cat_order";

                DataSet cate_DataSet = blogData.ExecuteDataSet();
                // Cached before binding, so later requests reuse this result.
                Cache.Insert("Page_Category", cate_DataSet);

                rptList.DataSource = cate_DataSet.Tables[0].DefaultView;

                rptList.DataBind();

                cate_DataSet.Dispose();

                blogData.Close();
            }
            else
            {

                rptList.DataSource = ((DataSet)Cache["Page_Category"]).Tables[0].DefaultView;

                rptList.DataBind();
            }
            
        }
    }
}
