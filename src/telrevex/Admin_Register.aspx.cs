/*
 * Code-behind for an admin registration page. IRequiresSessionState makes ASP.NET load read-write
 * session state for it, and two properties give the context's profile and application as typed
 * objects.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace telrevex
{
    // Page Object
    public class Admin_Register : LanguageInit_Page, System.Web.SessionState.IRequiresSessionState
    {
        protected System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                // This is a direct cast, so a profile of any other type throws
                // InvalidCastException here.
                return (System.Web.Profile.DefaultProfile)Context.Profile;
            }
        }
        protected ASP.global_asax ApplicationInstance
        {
            get
            {
                return (ASP.global_asax)Context.ApplicationInstance;
            }
        }
        protected void Page_Load(object sender, System.EventArgs e)
        {
            
        }

    }
}
