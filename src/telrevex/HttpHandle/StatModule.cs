using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;

namespace telrevex.HttpHandle
{
    ///
    ///模块化访问统计
    ///
    public class StatModule : IHttpModule
    {
        /// <summary>
        /// One visitor row is inserted for every request that passes through the pipeline.
        /// </summary>
        public void Init(HttpApplication Application)
        {
            Application.BeginRequest += new EventHandler(Application_BeginRequest);
        }

        ///
        ///插入记录
        ///
        private void Application_BeginRequest(object sender, EventArgs e)
        {
            # region define Variable
            string ip, os, browser, referer, target,userAgent;
            # endregion

            HttpApplication current = (HttpApplication)sender;
            HttpRequest request = current.Request;
            ip = request.UserHostAddress;
            userAgent = request.UserAgent ?? "";
            // Only the text inside the first parentheses is split. "Mozilla/4.0 (compatible; MSIE
            // 6.0; Windows NT 5.1)" gives browser " Internet Explorer 6.0", with its leading
            // space, and OS "Windows XP". Fewer than three parts leaves those fields blank or
            // "其他系统".
            if (userAgent.IndexOf("(") >= 0 && userAgent.IndexOf(")") > userAgent.IndexOf("("))
                userAgent = userAgent.Substring(userAgent.IndexOf("(") + 1, userAgent.IndexOf(")") - userAgent.IndexOf("(") - 1);
            string[] sArray = userAgent.Split(';');
            os = Systems(sArray.Length > 2 ? sArray[2] : "");//操作系统
            browser = sArray.Length > 1 ? sArray[1].Replace("MSIE", "Internet Explorer") : "";//浏览器
            if (request.UrlReferrer != null)
            {
                referer = request.UrlReferrer.ToString();
            }
            else
            {
                referer = "";
            }
            target = request.Url.PathAndQuery;

            // The connection string must already be in Application state before the first request,
            // or ToString throws.
            DataHandle dh=new DataHandle(current.Application["Prirolor.DataHandle.OleDb"].ToString());
            dh.TargetTableName="blog_VisitorRecord";
            dh.DbParameterAdd("vr_ip",ip,OleDbType.VarChar);
            dh.DbParameterAdd("vr_os",os,OleDbType.VarChar);
            dh.DbParameterAdd("vr_browser",browser,OleDbType.VarChar);
            dh.DbParameterAdd("vr_referer",referer,OleDbType.VarChar);
            dh.DbParameterAdd("vr_target",target,OleDbType.VarChar);
            // The time is passed as a current-culture string and bound as Date.
            dh.DbParameterAdd("vr_time",DateTime.Now.ToString(),OleDbType.Date);
            // The handle is closed even when the insert fails, but the exception still propagates
            // out of BeginRequest.
            try
            {
                dh.ExecuteInsert();
            }
            finally
            {
                dh.Close();
            }
        }


        public void Dispose() { }


        ///
        ///操作系统
        ///
        private static string Systems(string strPara)
        {
            string Systems = null;

            // Only exact matches after Trim are mapped. Everything else, including later Windows
            // versions, becomes "其他系统".
            switch (strPara.Trim())
            {
                case ("Windows 4.10"):
                    Systems = "Windows 98";
                    break;
                case ("Windows 4.9"):
                    Systems = "Windows Me";
                    break;
                case ("Windows NT 5.0"):
                    Systems = "Windows 2000";
                    break;
                case ("Windows NT 5.1"):
                    Systems = "Windows XP";
                    break;
                case ("Windows NT 5.2"):
                    Systems = "Windows Server 2003";
                    break;
                default:
                    Systems = "其他系统";
                    break;


            }
            return Systems;
        }
    }
}
