/*
 * Edits the site announcement text and its show flag in the blog_Announce table. On the first load
 * the control fills a smiley repeater from blog_Smilies and copies the stored text and flag into
 * the form. On save it writes the text, the flag and the current time back, clears the page cache
 * and redirects. Each database step opens its own DataHandle from the connection string held in
 * Application and closes it before returning.
 */
using System;
using System.Web;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using telrevex.Layout;

namespace telrevex
{
    public partial class AdminPart_AdminPanelAnnounce : LanguageInit_UserControl
    {
        protected Button btn_Save;
        protected CheckBox chk_Show;
        protected HtmlTextArea message;
        protected Repeater rptList;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The button caption is set on every request, postbacks included, while the checkbox
            // caption and the data are loaded only on the first request.
            btn_Save.Text = lan.T_save_change;

            if (!Page.IsPostBack)
            {
                try
                {
                    chk_Show.Text = lan.T_show_announce;

                    Get_Smilies();

                    Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                    dh.TargetTableName = "blog_Announce";

                    OleDbDataReader sdr = dh.ExecuteReader();

                    // If several rows come back, the text of the last row read stays in the box,
                    // and the checkbox ends up checked if any row has announceShow equal to "1".
                    // With no rows the form keeps its defaults.
                    while (sdr.Read())
                    {
                        message.Value = sdr["announce"].ToString();
                        if (sdr["announceShow"].ToString() == "1")
                        {
                            chk_Show.Checked = true;
                        }
                    }
                    sdr.Close();
                    dh.Close();
                }
                catch (Exception ex)
                {
                    // The new exception carries the full original type, message and stack trace as
                    // its text, so the load still fails.
                    throw new Exception(ex.ToString());
                }
            }
        }
        protected void btn_Save_Click(object sender, EventArgs e)
        {
            try
            {
                int showInt;

                if (chk_Show.Checked)
                {
                    showInt = 1;
                }
                else
                {
                    showInt = 0;
                }

                Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                dh.TargetTableName = "blog_Announce";
                dh.DbParameterAdd("announce", message.Value, OleDbType.LongVarWChar);
                dh.DbParameterAdd("announceShow", showInt.ToString(), OleDbType.TinyInt);
                // The flag goes in as "1" or "0" and the date as the current server time in text
                // form; no DbConditionAdd call is made before ExecuteUpdate.
                dh.DbParameterAdd("announceDate", DateTime.Now.ToString(), OleDbType.Date);
                dh.ExecuteUpdate();
                dh.Close();

                //缓存清除
                new BlogDefaultLayout().PageCacheClear("Page");

                // Goes back to the referring page, or reloads this URL when the browser sent no
                // referrer.
                Response.Redirect(Request.UrlReferrer == null ? Request.RawUrl : Request.UrlReferrer.ToString());
            }
            catch(Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }

        private void Get_Smilies()
        {
            try
            {
                Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                dh.TargetTableName = "blog_Smilies";
                dh.DbSelectArrayFields = "sm_id";

                rptList.DataSource = dh.ExecuteDataSet().Tables[0].DefaultView;
                rptList.DataBind();

                dh.Close();
            }
            catch (Exception ex)
            {
                // A failure here is written into the response and does not stop Page_Load from
                // going on to read the announcement.
                Response.Write("查询表情失败！" + ex.ToString());
            }
        }
    }
}
