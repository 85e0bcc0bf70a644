/*
 * Fills the home page's phContent placeholder according to the "act" query value. Comment,
 * guestbook and user-edit panels load directly. "LoginOut" runs UserLoginOut instead of loading a
 * panel. Any other value shows entries, either as full content or as a list. The view is taken
 * first from the "mode" query value, then from the "bvMode" cookie, then from the cached
 * "defaultViewMode". An explicit mode is written back to the cookie, so later visits keep it.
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
    public class _Default : LanguageInit_Page
    {
        protected PageHead PageHead1;
        protected PlaceHolder phContent;
        protected PagePart_PagePanelUser PagePanelUser1;
        protected PagePart_PagePanelCategory PagePanelCategory1;
        protected telrevex.WeblogCalendar.telrevexCalendar calendar;
        protected PagePart_PagePanelNewArticle PagePanelNewArticle1;
        protected PagePart_PagePanelNewComment PagePanelNewComment1;
        protected PagePart_PagePanelSearch PagePanelSearch1;
        protected PagePart_PagePanelStats PagePanelStats1;
        protected PagePart_PagePanelLinks PagePanelLinks1;
        protected PageFoot PageFoot1;
        protected HtmlForm frm_Default;

        protected void Page_Load(object sender, EventArgs e)
        {
            switch (Request.QueryString["act"])
            {
                case "Comment":
                    Control mCtl_Comment = Page.LoadControl("PagePart/PagePanelComment.ascx");
                    mCtl_Comment.ID = "Comment";
                    // View state is off for this panel's placeholder, so it holds nothing across
                    // postbacks.
                    phContent.EnableViewState = false;
                    phContent.Controls.Add(mCtl_Comment);
                    break;
                case "Gb":
                    Control mCtl_GBook = Page.LoadControl("PagePart/PagePanelGBook.ascx");
                    mCtl_GBook.ID = "GBook";
                    phContent.EnableViewState = false;
                    phContent.Controls.Add(mCtl_GBook);
                    break;
                case "UserEdit":
                    // Only the user-edit branch here calls User_State_Check before loading its
                    // panel.
                    UserModule.User_State_Check();
                    Control mCtl_UserEdit = Page.LoadControl("PagePart/PagePanelUserInfo.ascx");
                    mCtl_UserEdit.ID = "UserEdit";
                    phContent.Controls.Add(mCtl_UserEdit);
                    break;
                case "LoginOut":
                    UserLoginOut();
                    break;
                default:
                    string ctlName = "";
                    HttpCookie ModeCookie = new HttpCookie("bvMode");
                    // An Expires of DateTime.MinValue sends no expiry date, so the browser keeps
                    // the cookie only for its current session.
                    ModeCookie.Expires = DateTime.MinValue;

                    // Worked example of the order: with no mode value and a bvMode cookie of
                    // "List", the list panel loads; with mode=Normal, the content panel loads
                    // whatever the cookie says.
                    if (Request.QueryString["mode"] == null)
                    {
                        if (Request.Cookies["bvMode"] == null)
                        {
                           ctlName = "PagePart/PagePanelContent.ascx";
                           // Any cached value other than "List", including none, leaves the
                           // content view chosen.
                           if ((string)Cache["defaultViewMode"] == "List")
                                ctlName = "PagePart/PagePanelBlogList.ascx";
                        }
                        else
                        {
                           // Any cookie value other than "Normal" selects the list view.
                           if (Request.Cookies["bvMode"].Value == "Normal")
                                ctlName = "PagePart/PagePanelContent.ascx";
                           else
                                ctlName = "PagePart/PagePanelBlogList.ascx";
                        }
                    }
                    else if (Request.QueryString["mode"] == "Normal")
                    {
                        ctlName = "PagePart/PagePanelContent.ascx";
                        ModeCookie.Value = "Normal";
                        Response.Cookies.Add(ModeCookie);
                    }
                    else
                    {
                        ctlName = "PagePart/PagePanelBlogList.ascx";
                        ModeCookie.Value = "List";
                        Response.Cookies.Add(ModeCookie);
                    }

                    Control mCtl_Default = Page.LoadControl(ctlName);
                    // Both views get the same ID, "Default", so the ID does not tell which view
                    // was loaded.
                    mCtl_Default.ID = "Default";
                    phContent.EnableViewState = false;
                    phContent.Controls.Add(mCtl_Default);
                    break;
            }
        }

        /// <summary>
        /// Logs out by expiring the blUser cookie. It then stores a return URL and a logout message
        /// in Session and redirects to the message-box page, which reads them.
        /// </summary>
        private void UserLoginOut()
        {
            if (Request.Cookies["blUser"] != null)
            {
                HttpCookie CookieDel = new HttpCookie("blUser");
                // An expiry one day in the past makes the browser delete its blUser cookie.
                CookieDel.Expires = System.DateTime.Now.AddDays(-1);
                Response.Cookies.Add(CookieDel);
            }
            // The referring page is the return target. Without a referrer, Default.aspx is used.
            Session["MsgBoxUrl"] = Request.UrlReferrer == null ? "Default.aspx" : Request.UrlReferrer.ToString();
            Session["MsgBoxMessage"] = lan.T_logout_done;
            // Response.Redirect ends this response here, so nothing after it on this page runs.
            Response.Redirect("BlogEdit.aspx?act=MsgBox");
        }
    }
}
