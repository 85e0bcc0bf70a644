/*
 * Shows the data file's path and size and a list of earlier backups. The backup button copies the
 * data file into a "backup" folder beside it under a time-stamped name, then redirects so the list
 * is rebuilt. The application value "Prirolor.DataHandle.OleDb" is used here as a file path for
 * the size, the folder and the copy.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using telrevex.CharsHandle;

namespace telrevex
{
    public partial class AdminPart_AdminPanelDatabase : LanguageInit_UserControl
    {
        protected Literal ltl_DbPath;
        protected Literal ltl_DbSize;
        protected Literal ltl_BackupList;
        protected Button btn_Backup;

        /// <summary>
        /// Helper used for file sizes, modification times and creating the backup directory.
        /// </summary>
        private CharsClass cc = new CharsClass();

        protected void Page_Load(object sender, EventArgs e)
        {
            string DbPath = Application["Prirolor.DataHandle.OleDb"].ToString();
            btn_Backup.Text = lan.T_backup;
            ltl_DbPath.Text = DbPath;
            ltl_DbSize.Text = cc.Get_FileSize(DbPath) + " KB";

            StringBuilder sb = new StringBuilder("");
            // The folder does not exist until the first backup, so the list stays empty until
            // then.
            if (Directory.Exists(BackupFolder()))
            {
                foreach (string file in Directory.GetFiles(BackupFolder()))
                {
                    // One list item per backup file: its name, its size in KB and its last
                    // modification time.
                    sb.AppendFormat("<li>{0} | {1} KB | {2}</li>", Path.GetFileName(file), cc.Get_FileSize(file), cc.Get_Last_FileModifyTime(file));
                }
            }
            ltl_BackupList.Text = sb.ToString();
        }
        protected void btn_Backup_Click(object sender, EventArgs e)
        {
            string DbPath = Application["Prirolor.DataHandle.OleDb"].ToString();
            // Creates the backup folder on the first backup; the copy below needs it to exist.
            cc.Create_Directory(BackupFolder());
            // For example, App_Data/telrevex.db backed up at 03:04:05 on 2 January 2026 becomes
            // App_Data/backup/telrevex_20260102030405.db. Overwrite is on, so two backups in the
            // same second keep only the later copy.
            File.Copy(DbPath, Path.Combine(BackupFolder(), Path.GetFileNameWithoutExtension(DbPath) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(DbPath)), true);

            // Back to the referring panel, or to this URL, where Page_Load lists the new file.
            Response.Redirect(Request.UrlReferrer == null ? Request.RawUrl : Request.UrlReferrer.ToString());
        }

        /// <summary>
        /// The "backup" folder sits in the same directory as the data file, e.g.
        /// App_Data/telrevex.db gives App_Data/backup.
        /// </summary>
        private string BackupFolder()
        {
            return Path.Combine(Path.GetDirectoryName(Application["Prirolor.DataHandle.OleDb"].ToString()), "backup");
        }
    }
}
