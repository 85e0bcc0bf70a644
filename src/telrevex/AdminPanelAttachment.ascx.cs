/*
 * Lists uploaded files grouped by subfolder of the uploads directory and deletes one on request.
 * Each non-postback load first builds the listing HTML into a literal, then reads the act and file
 * query values. A Delete link in the listing points back to this page with those values, so a
 * click reloads the control, lists the files again and then deletes, answering with a script that
 * alerts and navigates back.
 */
using System;
using System.IO;
using System.Web;
using System.Text;
using System.Data.OleDb;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace telrevex
{
    public partial class AdminPart_AdminPanelAttachment : LanguageInit_UserControl
    {
        protected Literal ltl_Attachment;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Attachment_List();
                AFileAction();
            }
        }
        private void Attachment_List()
        {
            string FolderPath;
            StringBuilder sb = new StringBuilder("");
            try
            {
                FolderPath = Server.MapPath("uploads/");
                DirectoryInfo dir = new DirectoryInfo(FolderPath);
                DirectoryInfo[] folder = dir.GetDirectories();
                FileInfo[] fileList;
                // Only the immediate subfolders of uploads are walked; files sitting directly in
                // uploads, or in deeper folders, are not listed.
                foreach (DirectoryInfo item in folder)
                {
                    dir = new DirectoryInfo(item.FullName);
                    fileList = dir.GetFiles();
                    sb.AppendFormat("<img src=\"skins/{0}/images/icon_folder.gif\" /> <b>{1}</b></a> <br />", Cache["blogSkin"].ToString(), item.Name);
                    foreach (FileInfo file in fileList)
                    {
                        sb.AppendFormat("<a href=\"uploads/{0}/{1}\" target=\"_blank\"><img src=\"skins/{2}/images/icon_file.gif\" /> <b>{3}</b></a> |", item.Name, file.Name, Cache["blogSkin"].ToString(), file.Name);
                        // Size is whole kilobytes by integer division, so 1500 bytes shows as 1 Kb
                        // and 500 bytes as 0 Kb.
                        sb.AppendFormat("{0} Kb |", (file.Length / 1024));
                        // Folder and file names are URL encoded separately and joined by a slash,
                        // giving the folder/file value that AFileAction appends to the uploads
                        // path.
                        sb.AppendFormat("<a href=\"?in=Attachment&act=Delete&file={0}/{1}\" onclick=\"return confirm('你确认删除此文件??')\">删除</a><br />", Server.UrlEncode(item.Name), Server.UrlEncode(file.Name));
                    }
                }

                ltl_Attachment.Text = sb.ToString();
            }
            catch (Exception)
            {
                Response.Write("列出数据库备份列表时出错！");
            }
        }
        private void AFileAction()
        {
            string act;
            string filePath;
            string aFolder;

            try
            {
                act = Request.QueryString["act"];
                filePath = Request.QueryString["file"];
                aFolder = Server.MapPath("uploads/");
                if (act == "Delete")
                {
                    // The delete goes ahead only when the file exists and its resolved full path
                    // still begins with the uploads folder's full path. A value such as
                    // ../web.config resolves outside that folder and gets the not-found alert.
                    if (File.Exists(aFolder + filePath) && Path.GetFullPath(aFolder + filePath).StartsWith(Path.GetFullPath(aFolder)))
                    {
                        File.Delete(aFolder + filePath);
                        // The return URL is JavaScript-string encoded because it is placed inside
                        // a single-quoted string in the emitted script.
                        Response.Write("<script language='javascript'>alert('附件删除成功!');window.location='" + HttpUtility.JavaScriptStringEncode(Request.UrlReferrer == null ? "Admin.aspx?in=Attachment" : Request.UrlReferrer.ToString()) + "'</script>");
                    }
                    else
                    {
                        Response.Write("<script language='javascript'>alert('附件不存在!');window.location='" + HttpUtility.JavaScriptStringEncode(Request.UrlReferrer == null ? "Admin.aspx?in=Attachment" : Request.UrlReferrer.ToString()) + "'</script>");
                    }
                }
            }
            catch (Exception)
            {
                Response.Write("附件删除操作时出错！");
            }
        }
    }
}
