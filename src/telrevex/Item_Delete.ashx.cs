/*
 * Handles the delete links. It first runs UserModule.User_State_Check, then parses the id query
 * value as an integer and acts on act. Delete removes an article with its comments and trackbacks.
 * CommDelete and TbDelete remove one comment or trackback and lower the article's count only when
 * a row was really deleted. MsgDelete removes a guestbook entry whose id is passed in id.
 * Afterwards the page cache is cleared, and the return URL and message go into the session before
 * redirecting to the message box page.
 */
using System;
using System.Web;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;
using telrevex.Layout;

namespace telrevex
{
    /// <summary>
    /// 删除日志(及其评论、引用)、评论、留言、引用, 并保持日志的计数
    /// </summary>
    public class Item_Delete : LanguageInit_Class, IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Runs before any query value is read or any row touched.
            UserModule.User_State_Check();

            HttpRequest Request = context.Request;
            // Parsing and re-formatting keeps only an integer in the SQL strings below; a missing
            // or non-numeric id throws before the connection opens.
            string log_id = int.Parse(Request.QueryString["id"]).ToString();
            // The default message, kept for Delete and for an unknown act value, which deletes
            // nothing.
            string message = lan.T_delete_done;

            DataHandle dh = new DataHandle(context.Application["Prirolor.DataHandle.OleDb"].ToString());
            switch (Request.QueryString["act"])
            {
                // Comments and trackbacks are deleted before their article, by the same log_id.
                case "Delete":
                    dh.ExecuteSqlSentence("DELETE FROM blog_Comment WHERE log_id = " + log_id);
                    dh.ExecuteSqlSentence("DELETE FROM blog_Trackback WHERE log_id = " + log_id);
                    dh.ExecuteSqlSentence("DELETE FROM blog_Article WHERE log_id = " + log_id);
                    break;
                case "CommDelete":
                    // The count drops only when the DELETE reports affected rows, so opening the
                    // same link twice lowers log_commentCount once.
                    if (dh.ExecuteSqlSentence("DELETE FROM blog_Comment WHERE comm_id = " + int.Parse(Request.QueryString["cid"])) > 0)
                        dh.ExecuteSqlSentence("UPDATE blog_Article SET log_commentCount = log_commentCount - 1 WHERE log_id = " + log_id);
                    message = lan.T_comment_delete_done;
                    break;
                case "MsgDelete":
                    // For guestbook entries, the id query value is the gb_id itself.
                    dh.ExecuteSqlSentence("DELETE FROM GuestBook WHERE gb_id = " + log_id);
                    message = lan.T_comment_delete_done;
                    break;
                case "TbDelete":
                    if (dh.ExecuteSqlSentence("DELETE FROM blog_Trackback WHERE tb_id = " + int.Parse(Request.QueryString["tid"])) > 0)
                        dh.ExecuteSqlSentence("UPDATE blog_Article SET log_trackbackCount = log_trackbackCount - 1 WHERE log_id = " + log_id);
                    message = lan.T_trackback_delete_done;
                    break;
            }
            dh.Close();

            new BlogDefaultLayout().PageCacheClear("Page");

            // The message box reads both session values; with no Referer it offers Default.aspx as
            // the way back.
            context.Session["MsgBoxUrl"] = Request.UrlReferrer == null ? "Default.aspx" : Request.UrlReferrer.ToString();
            context.Session["MsgBoxMessage"] = message;
            context.Response.Redirect("BlogEdit.aspx?act=MsgBox");
        }
    }
}
