/*
 * Manages the blog link list in blog_Link. The first load binds all rows to a repeater and labels
 * the two action choices. On Execute, the chosen action either saves every posted row, updating
 * existing links and inserting new ones, or deletes the ticked links. The page cache is then
 * cleared and the browser is sent back.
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
    public partial class AdminPart_AdminPanelLinks : LanguageInit_UserControl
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
                dh.TargetTableName = "blog_Link";
                dh.DbSelectArrayFields = "lnk_ID";
                rptList.DataSource = dh.ExecuteDataSet().Tables[0].DefaultView;
                rptList.DataBind();
                dh.Close();

                ddl_Action.Items[0].Text = lan.T_save_change;
                ddl_Action.Items[1].Text = lan.T_delete_links;
            }
        }
        protected void btn_Execute_Click(object sender, EventArgs e)
        {
            // Any value other than update or delete runs neither branch, but the cache is still
            // cleared and the redirect still happens.
            switch (ddl_Action.SelectedValue)
            {
                case "update":
                    Link_Update();
                    break;
                case "delete":
                    Link_Delete();
                    break;
            }

            //缓存清除
            new BlogDefaultLayout().PageCacheClear("Page");

            Response.Redirect(Request.UrlReferrer == null ? Request.RawUrl : Request.UrlReferrer.ToString());
        }

        private void Link_Update()
        {
            // The four arrays are read as parallel columns: the loop indexes all of them by the
            // position in edit_id, so index i in each stands for the same form row.
            string[] edit_id = Request.Form.GetValues("id");
            string[] edit_name = Request.Form.GetValues("name");
            string[] edit_link = Request.Form.GetValues("link");
            string[] edit_rss = Request.Form.GetValues("rss");

            Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            // One DataHandle serves every row; the table name is set again at the start of each
            // pass, and Reset is called at its end before the next row's values are added.
            for (int i = 0; i < edit_id.Length; i++)
            {
                dh.TargetTableName = "blog_Link";
                // A positive id updates that link; for example, id "5" becomes an update with
                // lnk_ID 5 as the condition. An id of 0 or below marks a new row, inserted only
                // when both name and link are non-blank and skipped otherwise. int.Parse throws on
                // a non-numeric id.
                if (int.Parse(edit_id[i]) > 0)
                {
                    dh.DbParameterAdd("lnk_Name", edit_name[i], OleDbType.VarWChar);
                    dh.DbParameterAdd("lnk_Link", edit_link[i], OleDbType.VarChar);
                    dh.DbParameterAdd(edit_rss[i] == "" ? "lnk_Rss = ''" : "lnk_Rss", edit_rss[i], OleDbType.VarChar);
                    dh.DbConditionAdd("lnk_ID", edit_id[i], OleDbType.BigInt);
                    dh.ExecuteUpdate();
                }
                else if (edit_name[i].Trim() != "" && edit_link[i].Trim() != "")
                {
                    dh.DbParameterAdd("lnk_Name", edit_name[i], OleDbType.VarWChar);
                    dh.DbParameterAdd("lnk_Link", edit_link[i], OleDbType.VarChar);
                    dh.DbParameterAdd("lnk_Rss", edit_rss[i], OleDbType.VarChar);
                    dh.ExecuteInsert();
                }

                dh.Reset();
            }
            dh.Close();
        }

        private void Link_Delete()
        {
            Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            string del_id = Request.Form["selected"];
            if (del_id != null)
            {
                List<string> idList = new List<string>();
                // Only pieces that parse as integers reach the SQL text; for example, "3, x,7"
                // gives the list 3,7 and the statement ends with IN (3,7). With nothing left, no
                // statement is run.
                foreach (string id in del_id.Split(','))
                {
                    int idValue;
                    if (int.TryParse(id.Trim(), out idValue))
                    {
                        idList.Add(idValue.ToString());
                    }
                }

                if (idList.Count > 0)
                {
                    dh.ExecuteSqlSentence("DELETE FROM blog_Link WHERE lnk_ID IN (" + string.Join(",", idList.ToArray()) + ")");
                }
            }
            dh.Close();
        }
    }
}
