/*
 * Offers two admin actions. One is a site-close link whose click is stopped in the browser by an
 * alert script. The other is a cache-clear link that clears all cached pages through
 * BlogDefaultLayout and returns to the referring page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using telrevex.Layout;

namespace telrevex
{
    public partial class AdminPart_AdminPanelBasic : LanguageInit_UserControl
    {
        protected LinkButton lbtn_SiteClose;
        protected LinkButton lbtn_CacheClear;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Returning false from the onClick script stops the postback, so a normal click never
            // reaches lbtn_SiteClose_Click.
            lbtn_SiteClose.Attributes.Add("onClick", "javascript:alert('You Can Not Close The Website!');return false;");
        }
        protected void lbtn_SiteClose_Click(object sender, EventArgs e)
        {
        }
        protected void lbtn_CacheClear_Click(object sender, EventArgs e)
        {
            //缓存清除
            new BlogDefaultLayout().PageCacheClear("All");

            Response.Redirect(Request.UrlReferrer == null ? Request.RawUrl : Request.UrlReferrer.ToString());
        }
    }
}
