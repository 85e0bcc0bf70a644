/*
 * Displays an error category and an HTML error list that the form handlers in this document store
 * in session before redirecting with act=ErrMsg. Each key is removed after it is read, so the
 * message shows once and a reload leaves the literals at their markup defaults.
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
    /// PagePanelErrorMessage 的摘要说明
    /// </summary>
    public class PagePart_PagePanelErrorMessage : LanguageInit_UserControl
    {
        protected Literal ltl_ErrCategory;
        protected Literal ltl_ErrMessage;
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

        #region Local(公共函數)
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["ErrCategory"] != null)
            {
                // The text is assigned unencoded because the handlers build it as <li> markup.
                ltl_ErrCategory.Text = Session["ErrCategory"].ToString();
                Session.Remove("ErrCategory");
            }
            if (Session["ErrMessage"] != null)
            {
                ltl_ErrMessage.Text = Session["ErrMessage"].ToString();
                Session.Remove("ErrMessage");
            }
        }

        #endregion
    }
}
