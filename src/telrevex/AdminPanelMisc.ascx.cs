/*
 * Holds an admin panel user control whose Page_Load handler is empty, so it does nothing on any
 * request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace telrevex
{
    public partial class AdminPart_AdminPanelMisc : LanguageInit_UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
