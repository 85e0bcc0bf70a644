/*
 * Loads one editing or message panel into phControl, choosing it by the "act" query value. The
 * editing branches (GbEdit, Edit and the default) call UserModule.User_State_Check before loading
 * their panel. The login, error and message-box branches skip that call and turn off view state on
 * the placeholder.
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
    public class BlogEdit : LanguageInit_Page
    {
        protected PageHead PageHead1;
        protected PlaceHolder phControl;
        protected PageFoot PageFoot1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing or unknown act ends up in the default branch, which loads the same
            // blog-edit panel with the same "BEdit" ID as "Edit".
            switch (Request.QueryString["act"])
            {
                case "GbEdit":
                    UserModule.User_State_Check();
                    Control mCtl_GbEdit = Page.LoadControl("PagePart/PagePanelGBookEdit.ascx");
                    mCtl_GbEdit.ID = "GBook";
                    phControl.Controls.Add(mCtl_GbEdit);
                    break;
                case "Edit":
                    UserModule.User_State_Check();
                    Control mCtl_BlogEdit = Page.LoadControl("PagePart/PagePanelBlogEdit.ascx");
                    mCtl_BlogEdit.ID = "BEdit";
                    phControl.Controls.Add(mCtl_BlogEdit);
                    break;
                case "UserLogin":
                    Control mCtl_UserLogin = Page.LoadControl("PagePart/PagePanelUserLogin.ascx");
                    mCtl_UserLogin.ID = "UserLogin";
                    // Turning off view state here means the placeholder and the panel inside it
                    // keep no state between postbacks.
                    phControl.EnableViewState = false;
                    phControl.Controls.Add(mCtl_UserLogin);
                    break;
                case "ErrMsg":
                    Control mCtl_ErrMsg = Page.LoadControl("PagePart/PagePanelErrorMessage.ascx");
                    mCtl_ErrMsg.ID = "ErrMsg";
                    phControl.EnableViewState = false;
                    phControl.Controls.Add(mCtl_ErrMsg);
                    break;
                // Default.aspx's logout sends the browser here after storing MsgBoxUrl and
                // MsgBoxMessage in Session for the message-box panel.
                case "MsgBox":
                    Control mCtl_MsgBox = Page.LoadControl("PagePart/PagePanelMessageBox.ascx");
                    mCtl_MsgBox.ID = "MsgBox";
                    phControl.EnableViewState = false;
                    phControl.Controls.Add(mCtl_MsgBox);
                    break;
                default:
                    UserModule.User_State_Check();
                    Control mCtl_Default = Page.LoadControl("PagePart/PagePanelBlogEdit.ascx");
                    mCtl_Default.ID = "BEdit";
                    phControl.Controls.Add(mCtl_Default);
                    break;
            }
        }
    }
}
