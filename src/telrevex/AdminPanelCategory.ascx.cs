/*
 * Runs the category admin panel. On the first GET it lists the blog_Category rows in rptList and
 * relabels the action list. On the execute button it either saves the posted rows or deletes the
 * selected categories together with their articles, comments and trackbacks. It then clears the
 * page cache and redirects, so the list is rebuilt by a fresh GET. Saving walks the posted id,
 * name and order fields as parallel arrays, one index per row, reusing one DataHandle with Reset
 * between rows. Deleting reads one comma-joined "selected" field.
 */
using System;
using System.Web;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using telrevex.Layout;

namespace telrevex
{
    public partial class AdminPart_AdminPanelCategory : LanguageInit_UserControl
    {
        /// <summary>
        /// Bound only on the first GET; postbacks read the row values straight from Request.Form,
        /// not from the repeater.
        /// </summary>
        protected Repeater rptList;
        protected DropDownList ddl_Action;
        protected Button btn_Execute;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Set on every request, postbacks included, so the label always comes from the current
            // lan resources.
            btn_Execute.Text = lan.T_execute;

            // A postback always ends in a redirect from btn_Execute_Click, so binding here only on
            // the first load still leaves the list fresh after each action.
            if (!Page.IsPostBack)
            {
                Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                dh.TargetTableName = "blog_Category";
                dh.DbSelectArrayFields = "cat_order";
                rptList.DataSource = dh.ExecuteDataSet().Tables[0].DefaultView;
                rptList.DataBind();
                // The DataSet is disconnected, so the repeater is already bound and the handle can
                // be closed.
                dh.Close();

                // Only the display texts change; the first two items must already exist, or the
                // indexer throws.
                ddl_Action.Items[0].Text = lan.T_save_change;
                ddl_Action.Items[1].Text = lan.T_delete_cat;
            }
        }
        protected void btn_Execute_Click(object sender, EventArgs e)
        {
            // Any other value runs neither action, but the cache clear and redirect below still
            // happen.
            switch (ddl_Action.SelectedValue)
            {
                case "update":
                    Category_Update();
                    break;
                case "delete":
                    Category_Delete();
                    break;
            }

            //缓存清除
            new BlogDefaultLayout().PageCacheClear("Page");

            // Redirecting turns the POST into a GET; with no Referer header the browser is sent
            // back to this same URL.
            Response.Redirect(Request.UrlReferrer == null ? Request.RawUrl : Request.UrlReferrer.ToString());
        }

        /// <summary>
        /// Row i is edit_id[i], edit_name[i] and edit_order[i], so the three fields are expected to
        /// carry the same count in the same order. A positive id updates that row; an id of 0 or
        /// less inserts a new row, unless its name is blank. For example, ids {"1","0"}, names
        /// {"Default","Notes, misc"} and orders {"2","1"} update category 1 and insert "Notes,
        /// misc" with order 1. GetValues keeps each posted value whole, so a comma inside a name is
        /// not split.
        /// </summary>
        private void Category_Update()
        {
            string[] edit_id = Request.Form.GetValues("id");
            string[] edit_name = Request.Form.GetValues("name");
            string[] edit_order = Request.Form.GetValues("order");

            Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
            for (int i = 0; i < edit_id.Length; i++)
            {
                // Set again on every pass, after the previous pass ended with Reset.
                dh.TargetTableName = "blog_Category";
                // int.Parse throws on an empty or non-numeric id, which stops the loop part way
                // through.
                if (int.Parse(edit_id[i]) > 0)
                {
                    dh.DbParameterAdd("cat_name", edit_name[i], OleDbType.VarWChar);
                    dh.DbParameterAdd("cat_order", edit_order[i], OleDbType.Integer);
                    // The parameters above are the columns written; this condition limits the
                    // update to the row with that cat_id.
                    dh.DbConditionAdd("cat_id", edit_id[i], OleDbType.Integer);
                    dh.ExecuteUpdate();
                }
                else if (edit_name[i].Trim() != "")
                {
                    dh.DbParameterAdd("cat_name", edit_name[i], OleDbType.VarWChar);
                    dh.DbParameterAdd("cat_order", edit_order[i], OleDbType.Integer);
                    dh.ExecuteInsert();
                }

                // Called after every row, skipped blank rows included, before the next row adds
                // its own parameters.
                dh.Reset();
            }
            dh.Close();
        }

        /// <summary>
        /// When several inputs share the name "selected", Request.Form joins their values with
        /// commas. Each part is trimmed and parsed, and parts that are not integers are dropped, so
        /// " 3, x,5" becomes "3,5". Only these re-formatted integers reach the IN lists.
        /// </summary>
        private void Category_Delete()
        {
            string del_id = Request.Form["selected"];
            if (del_id != null)
            {
                List<string> idList = new List<string>();
                foreach (string id in del_id.Split(','))
                {
                    int idValue;
                    if (int.TryParse(id.Trim(), out idValue))
                    {
                        // Re-formatting the parsed number keeps only digits and a sign, so " 07"
                        // becomes "7".
                        idList.Add(idValue.ToString());
                    }
                }

                // If nothing parsed, no connection is opened and nothing is deleted.
                if (idList.Count > 0)
                {
                    Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(Application["Prirolor.DataHandle.OleDb"].ToString());
                    string ids = string.Join(",", idList.ToArray());
                    // Comments and trackbacks are found through their articles' log_catID, so they
                    // must be deleted before the articles; once the articles are gone, the
                    // subqueries match nothing.
                    dh.ExecuteSqlSentence("DELETE FROM blog_Comment WHERE log_id IN (SELECT log_id FROM blog_Article WHERE log_catID IN (" + ids + "))");
                    dh.ExecuteSqlSentence("DELETE FROM blog_Trackback WHERE log_id IN (SELECT log_id FROM blog_Article WHERE log_catID IN (" + ids + "))");
                    dh.ExecuteSqlSentence("DELETE FROM blog_Article WHERE log_catID IN (" + ids + ")");
                    // The category rows go last, after everything that pointed to them.
                    dh.ExecuteSqlSentence("DELETE FROM blog_Category WHERE cat_id IN (" + ids + ")");
                    dh.Close();
                }
            }
        }
    }
}
