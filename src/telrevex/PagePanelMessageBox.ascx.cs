/*
 * Displays a one-shot message and a return URL that the login handlers store in session before
 * redirecting with act=MsgBox. Each session key is removed once read, so a reload shows neither.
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
using System.Xml.Linq;

namespace telrevex
{
    /// <summary>
    /// PagePanelMessageBox 的摘要说明
    /// </summary>
    public class PagePart_PagePanelMessageBox : LanguageInit_UserControl
    {
        /// <summary>
        /// Return URL for the markup; stays null when the session held none.
        /// </summary>
        protected string Url;
        protected Literal ltl_Message;
        #region Local(公共函數)
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["MsgBoxUrl"] != null)
            {
                Url = Session["MsgBoxUrl"].ToString();
                Session.Remove("MsgBoxUrl");
            }
            if (Session["MsgBoxMessage"] != null)
            {
                // Assigned as-is; it holds the translated login-already text set by the login
                // handlers.
                ltl_Message.Text = Session["MsgBoxMessage"].ToString();
                Session.Remove("MsgBoxMessage");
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
