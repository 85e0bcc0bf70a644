/*
 * Shows one announcement's date and content. On a cache miss it reads announce and announceDate
 * from blog_Announce rows with announceShow = 1, fills both literals and caches them as one string
 * under "Page_Announce". On a hit it splits that string back into the two literals instead of
 * querying.
 */
using System;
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
    /// PagePanelAnnounce 的摘要说明
    /// </summary>
    public class PagePart_PagePanelAnnounce : LanguageInit_UserControl
    {
        protected Literal ltl_AnnDate;
        protected Literal ltl_AnnContent;
        #region Local(公共函數)
        protected void Page_Load(object sender, EventArgs e)
        {
            DataHandle dh;
            System.Data.OleDb.OleDbDataReader odr;
            if (Cache["Page_Announce"] == null)
            {
                dh = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                dh.TargetTableName = "blog_Announce";
                dh.DbSelectRecordFields = "announce, announceDate";
                dh.DbConditionAdd("announceShow", "1", System.Data.OleDb.OleDbType.TinyInt);
                odr = dh.ExecuteReader();
                // Each row overwrites the literals and the cache entry, so with several shown rows
                // the last one read wins. With no rows nothing is cached, and the next request
                // queries again.
                while (odr.Read())
                {
                    ltl_AnnDate.Text = odr["announceDate"].ToString();
                    ltl_AnnContent.Text = this.WebR.Smilies_CodeToImage(odr["announce"].ToString());
                    // The date comes first, then '|', then the smilies-converted content, so the
                    // hit path shows text that is already converted.
                    Cache.Insert("Page_Announce", odr["announceDate"].ToString() + "|" + this.WebR.Smilies_CodeToImage(odr["announce"].ToString()));
                }
                odr.Close();
                dh.Close();
            }
            else
            {
                // The limit of 2 splits only at the first '|', which keeps any bars inside the
                // content: "d|a|b" gives "d" and "a|b".
                string[] _Announce = Cache["Page_Announce"].ToString().Split(new char[] { '|' }, 2);
                ltl_AnnDate.Text = _Announce[0];
                ltl_AnnContent.Text = _Announce[1];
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
