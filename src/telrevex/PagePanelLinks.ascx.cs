/*
 * Lists all rows of blog_Link ordered by lnk_Name. The first load queries the database and caches
 * the DataSet under "Page_Links" with no dependency or expiry set; later loads bind from that
 * cache entry until it is removed.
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
    public partial class PagePart_PagePanelLinks : LanguageInit_UserControl
    {
        protected Repeater rptList;
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
        protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }

        protected void Page_Load(Object sender, EventArgs e)
        {

            // A null entry means never cached or already removed, so the list is read again.
            if (Cache["Page_Links"] == null)
            {


                Prirolor.DataHandle.OleDb.DataHandle blogData = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());

                blogData.TargetTableName = "blog_Link";
                blogData.DbSelectArrayFields = "lnk_Name";

                DataSet links_DataSet = blogData.ExecuteDataSet();
                Cache.Insert("Page_Links", links_DataSet);

                rptList.DataSource = links_DataSet.Tables[0].DefaultView;
                rptList.DataBind();
                blogData.Close();
            }
            else
            {
                // The cached object is cast back to the DataSet stored in the branch above.
                rptList.DataSource = ((DataSet)Cache["Page_Links"]).Tables[0].DefaultView;
                rptList.DataBind();
            }
        }
    }
}
