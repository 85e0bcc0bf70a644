/*
 * Loads one admin panel user control into the ph_Part placeholder, picking it by the "in" query
 * value. UserModule.User_State_Check runs before any panel is chosen. Each panel gets a fixed ID
 * equal to its case name. A missing or unmatched value loads the Basic panel.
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
    public class Admin : LanguageInit_Page
    {
        protected PageHead PageHead1;
        protected PlaceHolder ph_Part;
        protected PageFoot PageFoot1;
        protected HtmlForm frm_Admin;

        /// <summary>
        /// Page_Load runs on every request, postbacks included. A dynamically added control has to
        /// be recreated on each request, or its view state and postback events are not restored.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            UserModule.User_State_Check();
            Control mCtl_Admin;
            // The match is case-sensitive. A null value, or "basic" in lower case, falls to the
            // default branch and gets the same Basic panel as "Basic".
            switch (Request.QueryString["in"])
            {
                case "Announce":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelAnnounce.ascx");
                    // A fixed ID keeps the client-side names of the panel's child controls the
                    // same from one request to the next, so posted values map back to the same
                    // controls.
                    mCtl_Admin.ID = "Announce";
                    break;
                case "Attachment":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelAttachment.ascx");
                    mCtl_Admin.ID = "Attachment";
                    break;
                case "Basic":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelBasic.ascx");
                    mCtl_Admin.ID = "Basic";
                    break;
                case "Category":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelCategory.ascx");
                    mCtl_Admin.ID = "Category";
                    break;
                case "Database":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelDatabase.ascx");
                    mCtl_Admin.ID = "Database";
                    break;
                case "Filter":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelFilter.ascx");
                    mCtl_Admin.ID = "Filter";
                    break;
                case "Group":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelGroup.ascx");
                    mCtl_Admin.ID = "Group";
                    break;
                case "Links":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelLinks.ascx");
                    mCtl_Admin.ID = "Links";
                    break;
                case "Misc":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelMisc.ascx");
                    mCtl_Admin.ID = "Misc";
                    break;
                case "Settings":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelSettings.ascx");
                    mCtl_Admin.ID = "Settings";
                    break;
                case "Smilies":
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelSmilies.ascx");
                    mCtl_Admin.ID = "Smilies";
                    break;
                default:
                    mCtl_Admin = Page.LoadControl("AdminPart/AdminPanelBasic.ascx");
                    mCtl_Admin.ID = "Basic";
                    break;
            }
            // The panel renders where ph_Part sits in the page markup, between the head and foot
            // controls.
            this.ph_Part.Controls.Add(mCtl_Admin);
        }
    }
}
