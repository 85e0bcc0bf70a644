/*
 * Reply editor for a single guestbook entry chosen by the id query value. On first load,
 * GBook_Init shows the entry text in entry and any existing reply in message, the smilies list is
 * bound, and the referring URL is kept in ViewState. On save, the reply and check code are
 * validated. A valid reply is written to gb_reply, with the blUser cookie value as replier and the
 * database's NOW() as reply time. Then PageCacheClear("Page") is called, and the browser returns
 * to the saved URL or to the guestbook list.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls.Expressions;
using Prirolor.DataHandle.OleDb;
using telrevex.Layout;

namespace telrevex
{
    /// <summary>
    /// PagePanelGBookEdit 的摘要说明
    /// </summary>
    public class PagePart_PagePanelGBookEdit : LanguageInit_UserControl
    {
        protected Repeater rpt_Smilies;
        protected TextBox txt_CheckCode;
        protected HtmlTextArea entry;
        protected HtmlTextArea message;
        protected Button btn_Save;
        protected HtmlForm frm_MsgEdit;

        #region Local(公共函數)
        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                GBook_Init();
                btn_Save.Text = lan.T_post;
                #region 表情
                DataHandle dh = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                dh.TargetTableName = "blog_Smilies";
                dh.DbSelectArrayFields = "sm_id";
                rpt_Smilies.DataSource = dh.ExecuteDataSet().Tables[0].DefaultView;
                rpt_Smilies.DataBind();
                dh.Close();
                #endregion
                #region 获取上一页URl
                // Kept in ViewState because on the save postback the referrer would be this page,
                // not the page the editor was opened from.
                this.ViewState.Add("ReUrl", Request.UrlReferrer);
                #endregion
            }
        }
        #region btn_Save_Click 发表留言 - 保存

        /// <summary>
        /// btn_Save_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btn_Save_Click(object sender, EventArgs e)
        {
            // <-----------获得表单信息----------
            int _id;
            string _content, _CheckCode;
            string _ErrMessage = "";
            // The id query value must still be an integer on postback; int.Parse throws otherwise.
            _id = int.Parse(Request.QueryString["id"]);
            _content = message.Value;
            _CheckCode = txt_CheckCode.Text;
            if (_content.Trim() == "")
            {
                _ErrMessage = string.Format("<li>{0}</li>", lan.T_content_blank);
            }
            // Same check-code rule as the guestbook form: the code must exactly match session
            // CheckCode_msg, and a missing value is invalid.
            if (Session["CheckCode_msg"] == null || _CheckCode != Session["CheckCode_msg"].ToString())
            {
                _ErrMessage += string.Format("<li>{0}</li>", lan.T_scode_invalid);
            }
            if (_ErrMessage != "")
            {
                _ErrMessage = string.Format("<li>{0}</li>", lan.T_form_incomplete) + _ErrMessage;
                Session["ErrMessage"] = _ErrMessage;
                Session["ErrCategory"] = lan.T_guestbook;
                Response.Redirect("BlogEdit.aspx?act=ErrMsg");
                return;
            }
            // --------保存到数据库-----------
            DataHandle dh = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            dh.TargetTableName = "GuestBook";
            dh.DbParameterAdd("gb_reply", _content, System.Data.OleDb.OleDbType.LongVarChar);
            // Requires a blUser cookie; its value is recorded as the replier's name.
            dh.DbParameterAdd("gb_replyUsername", Request.Cookies["blUser"].Value, System.Data.OleDb.OleDbType.VarChar);
            // The assignment to NOW() is passed as the field text with an empty value, which
            // leaves the reply time to the database's NOW() function.
            dh.DbParameterAdd("gb_replyTime=NOW()", "", System.Data.OleDb.OleDbType.VarChar);
            // Restricts the update to the one entry with this gb_id.
            dh.DbConditionAdd("gb_id", _id.ToString(), System.Data.OleDb.OleDbType.BigInt);
            dh.ExecuteUpdate();
            dh.Close();
            // 刷新
            new BlogDefaultLayout().PageCacheClear("Page");
            // With no stored referrer it goes to the guestbook list.
            Response.Redirect(this.ViewState["ReUrl"] == null ? "Default.aspx?act=Gb" : this.ViewState["ReUrl"].ToString());
        }
        #endregion
        #region GBook_Init
        private void GBook_Init()
        {
            // Without an id, the error message is set and Response.Redirect ends the request, so
            // the parse below is not reached.
            if (Request.QueryString["id"] == null)
            {
                Session["ErrMessage"] = string.Format("<li>{0}</li>", lan.T_no_entry);
                Session["ErrCategory"] = lan.T_guestbook;
                Response.Redirect("BlogEdit.aspx?act=ErrMsg");
            }
            int _id = int.Parse(Request.QueryString["id"]);
            DataHandle dh = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            dh.TargetTableName = "GuestBook";
            dh.DbSelectRecordFields = "gb_content, gb_reply";
            dh.DbConditionAdd("gb_id", _id.ToString(), System.Data.OleDb.OleDbType.BigInt);
            System.Data.OleDb.OleDbDataReader odr = dh.ExecuteReader();
            // Only one row is expected; an unknown id leaves both text areas empty.
            while (odr.Read())
            {
                entry.Value = odr["gb_content"].ToString();
                message.Value = odr["gb_reply"].ToString();
            }
            odr.Close();
            dh.Close();
        }
        #endregion
        
        #endregion
        #region 設定物件與執行個體
        protected DefaultProfile Profile
        {
            get
            {
                return (DefaultProfile)this.Context.Profile;
            }
        }
        protected ASP.global_asax ApplicationInstance
        {
            get
            {
                return (ASP.global_asax)this.Context.ApplicationInstance;
            }
        }
        #endregion
    }
}
