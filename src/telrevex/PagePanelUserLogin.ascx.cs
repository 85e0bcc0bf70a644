/*
 * Full login form. Visitors who already carry a blUser cookie are redirected to Default.aspx;
 * others get translated labels for the three cookie-lifetime choices and for the login button.
 * btn_Login_Click validates input and check code, hashes the password and looks for a matching
 * blog_User row. On a match it writes blUser plus the User_Sign cookie and redirects to the
 * message box; otherwise it stores the errors and redirects to the error page. Unlike the sidebar
 * box, the chosen lifetime sets blUser's expiry.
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

namespace telrevex
{
    /// <summary>
    /// PagePanelUserLogin 的摘要说明
    /// </summary>
    public class PagePart_PagePanelUserLogin : LanguageInit_UserControl
    {
        protected TextBox txt_UserName;
        protected TextBox txt_Password;
        protected TextBox txt_CheckCode;
        protected RadioButtonList rbtnl_CookiesDay;
        protected Button btn_Login;
        protected HtmlForm frm_Login;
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
                if (Request.Cookies["blUser"] != null)
                {
                    Response.Redirect("Default.aspx");
                }
                // Items are addressed by index, so the markup list needs at least three items;
                // only their text changes here, and their values stay as in the markup.
                this.rbtnl_CookiesDay.Items[0].Text = lan.T_disabled;
                this.rbtnl_CookiesDay.Items[1].Text = "1" + lan.T_month;
                this.rbtnl_CookiesDay.Items[2].Text = "1" + lan.T_year;
                this.btn_Login.Text = lan.T_login;
            }
        }

        #region btn_Login_Click 登录cookie的处理
        /// <summary>
        /// btn_Login_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btn_Login_Click(object sender, EventArgs e)
        {
            // <--- 获得表单信息 -----
            string _UserName, _Password, _CheckCode;
            int _CookiesDay;
            string _ErrMessage = "";
            _UserName = this.txt_UserName.Text;
            _Password = this.txt_Password.Text;
            // The selected value is read as a number of days; with no selection it is empty, and
            // int.Parse throws.
            _CookiesDay = int.Parse(this.rbtnl_CookiesDay.SelectedValue);
            _CheckCode = this.txt_CheckCode.Text;
            // 检查
            if (_UserName.Trim() == "")
            {
                _ErrMessage = string.Format("<li>{0}</li>", lan.T_username_invalid);
            }
            if (_Password.Trim() == "")
            {
                _ErrMessage += string.Format("<li>{0}</li>", lan.T_password_invalid);
            }
            // The code must exactly match session CheckCode_login; a missing value counts as
            // invalid.
            if ((Session["CheckCode_login"] == null) || (_CheckCode != Session["CheckCode_login"].ToString()))
            {
                _ErrMessage += string.Format("<li>{0}</li>", lan.T_scode_invalid);
            }
            if (_ErrMessage != "")
            {
                _ErrMessage = string.Format("<li>{0}</li>", lan.T_form_incomplete) + _ErrMessage;
                Session["ErrMessage"] = _ErrMessage;
                Session["ErrCategory"] = lan.T_login_error;
                Response.Redirect("BlogEdit.aspx?act=ErrMsg");
                return;
            }
            // 加密处理
            _Password = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(_Password, "md5").Substring(5, 20).Trim();
            // 登录检查
            DataHandle dh = new DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            dh.TargetTableName = "blog_User";
            dh.DbConditionAdd("user_name", _UserName, System.Data.OleDb.OleDbType.VarChar);
            dh.DbConditionAdd("user_password", _Password, System.Data.OleDb.OleDbType.VarChar);
            // A row exists only when the name and the hashed password both match.
            if (dh.ExecuteHasRows())
            {
                dh.Close();
                #region 写cookie
                HttpCookie blUser = new HttpCookie("blUser", _UserName);
                // A value of 1 gives a browser-session cookie; any other value sets the expiry
                // that many days ahead, e.g. 30 gives 30 days from now.
                if (_CookiesDay == 1)
                {
                    blUser.Expires = DateTime.MinValue;
                }
                else
                {
                    blUser.Expires = System.DateTime.Now.AddDays(_CookiesDay);
                }
                Response.Cookies.Add(blUser);
                // Added after blUser is fully set, including its expiry, since User_Sign is built
                // from it.
                Response.Cookies.Add(UserModule.User_Sign(blUser));
                #endregion
                // Default.aspx when no referrer was sent.
                Session["MsgBoxUrl"] = Request.UrlReferrer == null ? "Default.aspx" : Request.UrlReferrer.ToString();
                Session["MsgBoxMessage"] = lan.T_login_already;
                Response.Redirect("BlogEdit.aspx?act=MsgBox");
            }
            else
            {
                dh.Close();
                // 登录失败的反馈
                _ErrMessage = string.Format("<li>{0}</li>", lan.T_form_incomplete);
                _ErrMessage += string.Format("<li>{0}</li>", lan.T_login_fail);
                Session["ErrMessage"] = _ErrMessage;
                Session["ErrCategory"] = lan.T_login_error;
                Response.Redirect("BlogEdit.aspx?act=ErrMsg");
            }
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
