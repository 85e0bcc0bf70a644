/*
 * Manages the smiley table blog_Smilies, where each row holds an image and a code. The first load
 * binds every row to a repeater and labels the two actions. Execute then either saves all posted
 * rows, updating those with an id and inserting new ones, or deletes the selected ids. After
 * either action it clears the page cache and redirects to the referrer, or to this URL.
 */
using System;
using System.Web;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;
using System.Web.Security;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using telrevex.Layout;

namespace telrevex
{
    public partial class AdminPart_AdminPanelSmilies : LanguageInit_UserControl
    {
        protected Repeater rptList;
        protected DropDownList ddl_Action;
        protected Button btn_Execute;
        protected void Page_Load(object sender, EventArgs e)
        {
            btn_Execute.Text = lan.T_execute;

            if (!Page.IsPostBack)
            {
                Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                dh.TargetTableName = "blog_Smilies";
                dh.DbSelectArrayFields = "sm_id";
                rptList.DataSource = dh.ExecuteDataSet().Tables[0].DefaultView;
                rptList.DataBind();
                dh.Close();

                ddl_Action.Items[0].Text = lan.T_save_change;
                ddl_Action.Items[1].Text = lan.T_delete_smilies;
            }
        }
        protected void btn_Execute_Click(object sender, EventArgs e)
        {
            switch (ddl_Action.SelectedValue)
            {
                case "update":
                    Smilies_Update();
                    break;
                case "delete":
                    Smilies_Delete();
                    break;
            }

            //缓存清除
            new BlogDefaultLayout().PageCacheClear("Page");

            Response.Redirect(Request.UrlReferrer == null ? Request.RawUrl : Request.UrlReferrer.ToString());
        }

        private void Smilies_Update()
        {
            // The id, image and code arrays are read in parallel, with index i in each standing
            // for the same form row; the loop runs over the length of edit_id.
            string[] edit_id = Request.Form.GetValues("id");
            string[] edit_image = Request.Form.GetValues("image");
            string[] edit_code = Request.Form.GetValues("code");

            Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            for (int i = 0; i < edit_id.Length; i++)
            {
                dh.TargetTableName = "blog_Smilies";
                // A positive id becomes an update of sm_image and sm_code where sm_id equals that
                // id. An id of 0 or below is a new row, inserted only if both image and code are
                // non-blank after trimming; for instance, id "0" with image "a.gif" and a blank
                // code is skipped.
                if (int.Parse(edit_id[i]) > 0)
                {
                    dh.DbParameterAdd("sm_image", edit_image[i], OleDbType.VarChar);
                    dh.DbParameterAdd("sm_code", edit_code[i], OleDbType.VarChar);
                    dh.DbConditionAdd("sm_id", edit_id[i], OleDbType.Integer);
                    dh.ExecuteUpdate();
                }
                else if (edit_image[i].Trim() != "" && edit_code[i].Trim() != "")
                {
                    dh.DbParameterAdd("sm_image", edit_image[i], OleDbType.VarChar);
                    dh.DbParameterAdd("sm_code", edit_code[i], OleDbType.VarChar);
                    dh.ExecuteInsert();
                }

                // Reset ends each pass so the next row starts over on the same handle, with its
                // table name set again at the top of the loop.
                dh.Reset();
            }
            dh.Close();
        }

        private void Smilies_Delete()
        {
            string del_id = Request.Form["selected"];

            if (del_id != null)
            {
                List<string> idList = new List<string>();
                // The selected value is a comma-separated list; only pieces that parse as integers
                // are kept, so "2,abc, 9" becomes IN (2,9).
                foreach (string id in del_id.Split(','))
                {
                    int idValue;
                    if (int.TryParse(id.Trim(), out idValue))
                    {
                        idList.Add(idValue.ToString());
                    }
                }

                // The DataHandle is opened only when there is at least one id to delete; otherwise
                // nothing touches the database.
                if (idList.Count > 0)
                {
                    Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                    dh.ExecuteSqlSentence("DELETE FROM blog_Smilies WHERE sm_id IN (" + string.Join(",", idList.ToArray()) + ")");
                    dh.Close();
                }
            }
        }
    }
}
