/*
 * Profile form for the user named in the blUser cookie. Page_Load shows the encoded user name and
 * adds three gender choices with the first preselected. btn_Save_Change_Click checks the current
 * password, the session check code and the repeated new password, then runs one update on
 * blog_User limited to that user name and the hashed current password. A wrong current password
 * therefore matches no row, and the zero affected-row count sends the user to the error page
 * instead of the message page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Caching;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;

namespace telrevex
{
    public partial class PagePart_PagePanelUserInfo : LanguageInit_UserControl
    {
        protected Literal ltl_UserName;
        protected TextBox txt_Password;
        protected TextBox txt_NewPassword;
        protected TextBox txt_ReNewPassword;
        protected TextBox txt_Email;
        protected TextBox txt_HomePage;
        protected DropDownList ddl_GroupID;
        protected RadioButtonList rbtnl_Gender;
        protected CheckBox chk_HideEmail;
        protected TextBox txt_CheckCode;
        protected Button btn_Save_Change;
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
        protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }

        protected void Page_Load(Object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                btn_Save_Change.Text = lan.T_save_change;

                // The cookie value is HTML-encoded before display; a missing cookie throws here.
                ltl_UserName.Text = HttpUtility.HtmlEncode(Request.Cookies["blUser"].Value);

                // Gender values are "0", "1" and "2", with the first one selected by default.
                ListItem listItem = new ListItem(lan.T_gender0, "0");
                listItem.Selected = true;

                rbtnl_Gender.Items.Add(listItem);
                listItem = new ListItem(lan.T_gender1, "1");
                rbtnl_Gender.Items.Add(listItem);
                listItem = new ListItem(lan.T_gender2, "2");
                rbtnl_Gender.Items.Add(listItem);
            }
        }
        protected void btn_Save_Change_Click(object sender, EventArgs e)
        {
            string username, check_code, current_pwd, new_pwd, re_new_pwd, email, homepage;
            string errStr = "";

            username = Request.Cookies["blUser"].Value;
            check_code = txt_CheckCode.Text;
            current_pwd = txt_Password.Text;
            new_pwd = txt_NewPassword.Text;
            re_new_pwd = txt_ReNewPassword.Text;
            email = txt_Email.Text;
            homepage = txt_HomePage.Text;
            // Both parses throw if the list has no valid selection.
            int user_groupID = int.Parse(ddl_GroupID.SelectedValue);
            byte user_gender = byte.Parse(rbtnl_Gender.SelectedValue);
            byte user_hideEmail;
            if (chk_HideEmail.Checked)
                user_hideEmail = 1;
            else
                user_hideEmail = 0;

            // 验证有效性
            if (current_pwd.Trim() == "") errStr += string.Format("<li>{0}</li>", lan.T_password_invalid);
            // A missing session code counts as a mismatch; the comparison is exact and
            // case-sensitive.
            if (Session["CheckCode_ue"] == null || check_code != Session["CheckCode_ue"].ToString()) errStr += string.Format("<li>{0}</li>", lan.T_scode_invalid);
            // The repeat is compared only when a new password was typed; leaving it blank keeps
            // the current one.
            if (new_pwd != "" && re_new_pwd != new_pwd) errStr += string.Format("<li>{0}</li>", lan.T_old_password_invalid);

            if (errStr != "")
            {
                Session["ErrMessage"] = errStr;
                Session["ErrCategory"] = "";
                Response.Redirect("BlogEdit.aspx?act=ErrMsg");
                return;
            }

            // The MD5 hash is 32 hex characters; the stored form is the 20 characters starting at
            // index 5, so stored passwords must use the same slice for the condition below to
            // match.
            string user_password = FormsAuthentication.HashPasswordForStoringInConfigFile(current_pwd, "md5").Substring(5, 20).Trim();


            if (new_pwd != "")
            {
                // The new password gets the same slice so it can be matched by this update on
                // later saves.
                new_pwd = FormsAuthentication.HashPasswordForStoringInConfigFile(new_pwd, "md5").Substring(5, 20).Trim();
            }

            Prirolor.DataHandle.OleDb.DataHandle blogData = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            blogData.TargetTableName = "blog_User";

            // A blank email or homepage is left out of the parameters rather than written as
            // empty.
            if (email != "")
                blogData.DbParameterAdd("user_email", email, OleDbType.VarChar);
            if (homepage != "")
                blogData.DbParameterAdd("user_homepage", homepage, OleDbType.VarChar);
            blogData.DbParameterAdd("user_groupID", user_groupID.ToString(), OleDbType.Integer);
            blogData.DbParameterAdd("user_gender", user_gender.ToString(), OleDbType.TinyInt);
            blogData.DbParameterAdd("user_hideEmail", user_hideEmail.ToString(), OleDbType.TinyInt);
            // The password column is changed only when a new one was given.
            if (new_pwd != "")
                blogData.DbParameterAdd("user_password", new_pwd, OleDbType.VarChar);
            // Both conditions together restrict the update to the named user whose stored hash
            // equals the current password's hash.
            blogData.DbConditionAdd("user_name", username, OleDbType.VarChar);
            blogData.DbConditionAdd("user_password", user_password, OleDbType.VarChar);

            int AffectedRows = blogData.ExecuteUpdate();

            blogData.Close();
            // Zero affected rows means the name and password pair matched no user, and this is
            // reported as a login failure.
            if (AffectedRows > 0)
            {
                Session["MsgBoxUrl"] = Request.UrlReferrer == null ? "Default.aspx" : Request.UrlReferrer.ToString();
                Session["MsgBoxMessage"] = lan.T_profile_updated;

                Response.Redirect("BlogEdit.aspx?act=MsgBox");
            }
            else
            {
                Session["ErrMessage"] = lan.T_login_fail;
                Session["ErrCategory"] = "";

                Response.Redirect("BlogEdit.aspx?act=ErrMsg");
            }
        }
    }
}
