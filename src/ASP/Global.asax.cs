using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.SessionState;


namespace ASP
{
public class global_asax : System.Web.HttpApplication
{
       

        private void Application_Start(object sender, EventArgs e)
        {
            // Code that runs on application startup
            Application["ConnectionString_Access"] = "Provider=Microsoft.Jet.OLEDB.4.0;Password=;User ID=admin;Data Source="
                + this.Server.MapPath(ConfigurationManager.ConnectionStrings["ConnectionString_Access"].ConnectionString);

            // Stores the mapped file path alone, without the provider prefix used for
            // ConnectionString_Access. Both values come from the same configuration entry.
            Application["Prirolor.DataHandle.OleDb"] = this.Server.MapPath(ConfigurationManager.ConnectionStrings["ConnectionString_Access"].ConnectionString);


            // The instance is discarded, so only the work its constructor does at startup is kept.
            new telrevex.Layout.BlogDefaultLayout();

           
        }

        private void Application_BeginRequest(object sender, EventArgs e)
        {
            // blUser without its signature is not a login
            telrevex.UserModule.User_Cookie_Check(this.Request);
        }

        private void Application_End(object sender, EventArgs e)
        {
            //  Code that runs on application shutdown

        }

        private void Application_Error(object sender, EventArgs e)
        {
            // Code that runs when an unhandled error occurs

        }

        void Session_Start(object sender, EventArgs e)
        {
            // Code that runs when a new session is started
            int onlineUser;
            // The lock keeps each session's read, increment and write of OnlineUser from
            // interleaving with another session starting or ending.
            Application.Lock();
            // The first session after startup finds no entry and starts the count at 1.
            if (Application["OnlineUser"] == null)
            {
                onlineUser = 1;
                Application["OnlineUser"] = onlineUser;
            }
            else
            {
                onlineUser = (int)Application["OnlineUser"];
                onlineUser++;
                Application["OnlineUser"] = onlineUser;
            }
            Application.UnLock();

        }

        void Session_End(object sender, EventArgs e)
        {
            // Code that runs when a session ends. 
            // Note: The Session_End event is raised only when the sessionstate mode
            // is set to InProc in the Web.config file. If session mode is set to StateServer 
            // or SQLServer, the event is not raised.
            Application.Lock();
            // With no stored count there is nothing to decrement.
            if (Application["OnlineUser"] != null)
            {
                int onlineUser = (int)Application["OnlineUser"];
                onlineUser--;
                Application["OnlineUser"] = onlineUser;
            }
            Application.UnLock();
        }

      
}
}
