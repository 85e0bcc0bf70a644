/*
 * Footer user control that gives the request's profile and application instance as typed
 * properties, in the same way as the header control and admin page; its Page_Load runs no code.
 */
using System;
using System.Data.SqlClient;

namespace telrevex
{
    public class PageFoot : LanguageInit_UserControl
    {

        protected System.Web.Profile.DefaultProfile Profile
        {
            get
            {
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

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
