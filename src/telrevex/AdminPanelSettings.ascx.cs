/*
 * Edits the blog_Settings row. The first GET fills the skin list from the skins folder and the
 * language list from the language resources. It then copies the first settings row into the
 * txt_<field> text boxes and the three drop-downs. Saving writes every field back in one
 * ExecuteUpdate with no condition added, clears every cache so the change shows at once, and
 * redirects. TextFields and NumberFields drive both loading and saving. A new setting therefore
 * needs a column, an entry in one array and a TextBox named txt_ plus the column name.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using telrevex.Layout;
using telrevex.Language;
using telrevex.SkinHandle;

namespace telrevex
{
    public partial class AdminPart_AdminPanelSettings : LanguageInit_UserControl
    {
        protected DropDownList ddl_blogSkin;
        protected DropDownList ddl_blogLanguage;
        protected DropDownList ddl_defaultViewMode;
        protected Button btn_Save;

        //blog_Settings 中由 txt_字段名 编辑的文字与数字字段
        private string[] TextFields = { "blogTitle", "blogDescription", "baseURL", "logoImage", "blogWebMaster", "blogWebMasterEmail", "blogRssLanguage" };
        /// <summary>
        /// These boxes go into the update as OleDbType.SmallInt parameters instead of VarWChar.
        /// </summary>
        private string[] NumberFields = { "articlePerPageNormal", "articlePerPageList", "listEntryPerPage", "contentAutoSplitChars", "recentArticleList", "recentCommentList" };

        protected void Page_Load(object sender, EventArgs e)
        {
            // Set on every request, so it follows the current lan resources after postbacks too.
            btn_Save.Text = lan.T_save_change;

            if (!Page.IsPostBack)
            {
                // The skin names come from the application's skins directory, mapped to a disk
                // path.
                ddl_blogSkin.DataSource = new Skin().SkinList(Server.MapPath("skins"));
                ddl_blogSkin.DataBind();
                // Each language entry's Value becomes the shown text and its Key the item value,
                // which is what blogLanguage stores.
                foreach (DictionaryEntry language in new LanguageResource().Get_LanguageResource())
                {
                    ddl_blogLanguage.Items.Add(new ListItem(language.Value.ToString(), language.Key.ToString()));
                }

                Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                dh.TargetTableName = "blog_Settings";
                DataSet ds = dh.ExecuteDataSet();
                dh.Close();
                // With no settings row, the controls keep their markup defaults.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    foreach (string field in TextFields)
                        ((TextBox)FindControl("txt_" + field)).Text = dr[field].ToString();
                    foreach (string field in NumberFields)
                        ((TextBox)FindControl("txt_" + field)).Text = dr[field].ToString();
                    // These stored values must match items just bound to the lists, or setting
                    // SelectedValue throws.
                    ddl_blogSkin.SelectedValue = dr["blogSkin"].ToString();
                    ddl_blogLanguage.SelectedValue = dr["blogLanguage"].ToString();
                    ddl_defaultViewMode.SelectedValue = dr["defaultViewMode"].ToString();
                }
            }
        }
        /// <summary>
        /// All fields go into one DataHandle; no DbConditionAdd is made before ExecuteUpdate.
        /// </summary>
        protected void btn_Save_Click(object sender, EventArgs e)
        {
            Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            dh.TargetTableName = "blog_Settings";
            foreach (string field in TextFields)
            {
                // Worked example: a blank blogDescription is passed under the name
                // "blogDescription = ''" with value "", and a non-blank title is passed under
                // "blogTitle".
                string value = ((TextBox)FindControl("txt_" + field)).Text;
                //空值时 DbParameterAdd 只写入字段表达式
                dh.DbParameterAdd(value == "" ? field + " = ''" : field, value, OleDbType.VarWChar);
            }
            foreach (string field in NumberFields)
            {
                dh.DbParameterAdd(field, ((TextBox)FindControl("txt_" + field)).Text, OleDbType.SmallInt);
            }
            // The drop-down values are written as VarChar, unlike the VarWChar text fields.
            dh.DbParameterAdd("blogSkin", ddl_blogSkin.SelectedValue, OleDbType.VarChar);
            dh.DbParameterAdd("blogLanguage", ddl_blogLanguage.SelectedValue, OleDbType.VarChar);
            dh.DbParameterAdd("defaultViewMode", ddl_defaultViewMode.SelectedValue, OleDbType.VarChar);
            dh.ExecuteUpdate();
            dh.Close();

            //缓存清除, 使设置生效
            new BlogDefaultLayout().PageCacheClear("All");

            // Back to the referring page, or to this URL when no Referer was sent.
            Response.Redirect(Request.UrlReferrer == null ? Request.RawUrl : Request.UrlReferrer.ToString());
        }
    }
}
