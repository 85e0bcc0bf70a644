/*
 * Serves a check-code image. Each request draws a new four-digit code, stores it in the session
 * under "CheckCode_" plus the name query value, and writes the code as a 50×20 PNG that must not
 * be cached. A later request for the same name overwrites the code, so only the most recent image
 * matches. IRequiresSessionState gives the handler write access to the session, and the handler
 * holds no instance state, which is why it reports itself reusable.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.SessionState;

namespace telrevex.HttpHandle
{
    ///
    ///验证码: 4 位阿拉伯数字, 存入表单所查的 Session CheckCode_{name} (login, comm, msg, ue), 以图片输出
    ///
    public class CheckCode : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Next(0, 10000) yields 0 to 9999, and the "0000" format pads it to four digits, e.g.
            // 42 gives "0042".
            string code = new Random().Next(0, 10000).ToString("0000");
            // A request without a name query value stores under "CheckCode_" alone.
            context.Session["CheckCode_" + context.Request.QueryString["name"]] = code;

            using (Bitmap image = new Bitmap(50, 20))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.White);
                g.DrawString(code, font, Brushes.Black, 2, 1);
                image.Save(ms, ImageFormat.Png);
                context.Response.ContentType = "image/png";
                // No caching, so each load of the image calls the handler again and gets a fresh
                // code.
                context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                ms.WriteTo(context.Response.OutputStream);
            }
        }
    }
}
