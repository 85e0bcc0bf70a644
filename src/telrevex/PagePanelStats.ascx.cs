/*
 * Shows totals of articles, comments, trackbacks and visitor records, plus the current online-user
 * count. The four totals are counted on a cache miss and stored as one "|"-joined string under
 * "Page_Stats"; later loads split that string back instead of querying. The online count is read
 * from application state on every load, so it is never cached.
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
    public partial class PagePart_PagePanelStats : LanguageInit_UserControl
    {
        protected Literal ltl_Log;
        protected Literal ltl_Comment;
        protected Literal ltl_TrackBacks;
        protected Literal ltl_Visitor;
        protected Literal ltl_OnlineUser;
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
        protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }

        protected void Page_Load(Object sender, EventArgs e)
        {
            Prirolor.DataHandle.OleDb.DataHandle blogData = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());

            string stats_LogCount, stats_CommentCount, stats_TrackbackCount, stats_VisitorCount;

            // A null entry means the counts were never cached or were removed, so all four are
            // counted again.
            if (Cache["Page_Stats"] == null)
            {
                blogData.TargetTableName = "blog_Article";
                blogData.DbSelectRecordFields = "VCount";
                stats_LogCount = blogData.ExecuteRecordCount().ToString();
                blogData.Reset();

                blogData.TargetTableName = "blog_Comment";
                blogData.DbSelectRecordFields = "VCount";
                stats_CommentCount = blogData.ExecuteRecordCount().ToString();
                blogData.Reset();

                blogData.TargetTableName = "blog_Trackback";
                blogData.DbSelectRecordFields = "VCount";
                stats_TrackbackCount = blogData.ExecuteRecordCount().ToString();
                blogData.Reset();

                blogData.TargetTableName = "blog_VisitorRecord";
                blogData.DbSelectRecordFields = "VCount";
                stats_VisitorCount = blogData.ExecuteRecordCount().ToString();

                blogData.Close();

                // Joined in a fixed order, for example "12|40|3|900", which the else branch splits
                // back into the same four positions.
                Cache.Insert("Page_Stats", stats_LogCount + "|" + stats_CommentCount + "|" + stats_TrackbackCount + "|" + stats_VisitorCount);
            }
            else
            {
                // Indexes 0 to 3 match the join order above: articles, comments, trackbacks,
                // visitors.
                string[] Cache_Stats =  Cache["Page_Stats"].ToString().Split('|');

                stats_LogCount = Cache_Stats[0];
                stats_CommentCount = Cache_Stats[1];
                stats_TrackbackCount = Cache_Stats[2];
                stats_VisitorCount = Cache_Stats[3];
            }

            ltl_Log.Text = stats_LogCount;
            ltl_Comment.Text = stats_CommentCount;
            ltl_TrackBacks.Text = stats_TrackbackCount;
            ltl_Visitor.Text = stats_VisitorCount;

            // Read from application state on every load, so it reflects the current value rather
            // than the cached totals.
            ltl_OnlineUser.Text = Application["OnlineUser"].ToString();
        }
    }
}
