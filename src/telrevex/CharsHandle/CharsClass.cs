/*
 * Provides text and file helpers: it converts between plain-text line breaks and spaces and HTML
 * breaks and entities, measures and truncates text by a display width in which double-byte
 * characters count 2, scans query text for listed keywords, swaps apostrophes for storage, and
 * wraps Directory and File calls so that failures come back as false, null, "0" or "". Most
 * methods stand alone. Blog_Split chains Text_Remove_WebTag, Text_Length and Text_Substring, and
 * Text_Substring calls Text_Length once per character. The only instance state is
 * Text_Substring_Length, which every Text_Substring call overwrites.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace telrevex.CharsHandle
{
    public class CharsClass
    {
        public CharsClass()
        {
        }
        /// <summary>
        /// 转换字符为代码
        /// </summary>
        /// <param name="Text">原字符，如果是WinForm直接传入控件Text</param>
        /// <returns></returns>
        public string Text_To_WebTag(string Text)
        {
            // Order matters: "&amp;nbsp;" is turned back into "&nbsp;" before bare "&amp;" is
            // stripped, so "a&amp;nbsp;b" gives "a&nbsp;b" instead of "anbsp;b". Any other "&amp;"
            // is dropped entirely, and a null Text throws.
            return Text.Replace("&lt;br&gt;", "<br>").Replace("&amp;nbsp;", "&nbsp;").Replace("&amp;", "").Replace("\r\n", "<br>");
        }
        /// <summary>
        /// 转换字符为空白
        /// </summary>
        /// <param name="Text">原字符，如果是WinForm直接传入控件Text</param>
        /// <returns></returns>
        public string WebTag_To_Blank(string Text)
        {
            // "&amp;nbsp;" must go before "&amp;" is removed, otherwise the removal would leave
            // "nbsp;" behind, which the later "&nbsp;" pass no longer matches.
            return Text.Replace("&lt;br&gt;", "").Replace("&amp;nbsp;", "").Replace("&amp;", "").Replace("\r\n", "").Replace("&nbsp;", "").Replace("<br>", "").Replace("<n>", "");
        }
        /// <summary>
        /// 转换格式
        /// </summary>
        /// <param name="Format_String"></param>
        /// <param name="Text"></param>
        /// <returns>格式字符串</returns>
        public string Text_Format_Convert(string Format_String, string Text)
        {
            // Any Format_String other than "WinForm" or "WebForm" leaves this empty, so the caller
            // gets "" back rather than the input.
            string ConvertString = string.Empty;
            /***************************************
             * 转换WinForm
             * ************************************/
            if (Format_String == "WinForm")
            {
                ConvertString = Text.Replace("<br>", "\r\n").Replace("&nbsp;&nbsp;", "　").Replace("&nbsp;", " ");
            }
            /****************************************
             * 转换WebForm
             * ************************************ */
            if (Format_String == "WebForm")
            {
                ConvertString = Text.Replace("\r\n", "<br>").Replace(" ", "&nbsp;").Replace("　", "&nbsp;&nbsp;");
            }
            // 返回值
            return ConvertString;
        }
        /// <summary>
        /// 获取文字长度
        /// </summary>
        /// <param name="Text">源字符</param>
        /// <returns></returns>
        public int Text_Length(string Text)
        {
            int length = 0;
            for (int i = 0; i < Text.Length; i++)
            {
                // Width is decided per UTF-16 char by asking the platform default encoding how
                // many bytes it needs; any result above one byte counts as 2, so "ab中" measures 4
                // whether the encoding gives 中 two bytes or three.
                byte[] bytes = System.Text.Encoding.Default.GetBytes(Text.Substring(i, 1));
                if (bytes.Length > 1)
                {
                    length = length + 2;
                }
                else
                {
                    length++;
                }
            }
            return length;
        }
        /// <summary>
        /// 按字节长度截取字符串
        /// </summary>
        /// <param name="Text">源字符串</param>
        /// <param name="Length">截取长度</param>
        /// <returns></returns>
        public string Text_Substring(string Text, int Length)
        {
            int remainLength = Length;
            string rtext = "";
            // Stores the full width of the input, not of the returned text, so the property reads
            // the untruncated width after each call.
            Text_Substring_Length = Text_Length(Text);
            // The comparison is strict, so text whose width exactly equals Length is returned
            // unchanged with no "..." appended.
            if (Text_Substring_Length > Length)
            {
                for (int i = 0; i < Text.Length; i++)
                {
                    // The loop runs to the end but appends nothing once the budget reaches zero. A
                    // wide character taken with 1 unit left drives the budget to -1, so for Length
                    // 2, "a中文" gives "a中..." with width 3; for Length 3, "a中文b" gives "a中...".
                    if (remainLength > 0)
                    {
                        if (Text_Length(Text.Substring(i, 1)) > 1)
                        {
                            rtext = rtext + Text.Substring(i, 1);
                            remainLength = remainLength - 2;
                        }
                        else
                        {
                            rtext = rtext + Text.Substring(i, 1);
                            remainLength--;
                        }
                    }
                }
                // The ellipsis is added only when text was cut and is not counted against Length.
                rtext = rtext + "...";
            }
            else
            {
                rtext = Text;
            }
            return rtext;
        }
        private int slength;
        /// <summary>
        /// Last value written by Text_Substring; no other member reads it.
        /// </summary>
        public int Text_Substring_Length
        {
            get
            {
                return slength;
            }
            set
            {
                slength = value;
            }
        }
        /// <summary>
        /// 安全过滤
        /// </summary>
        /// <param name="QueryString">查询语句</param>
        /// <returns> true(有害攻击)和false(没有攻击)</returns>
        public bool Check_Attack_String(string QueryString)
        {
            int i = 0;
            bool result = false;
            // Lowercasing makes the matching case-insensitive, and each whitespace run becomes
            // "%20", so "SELECT   x" and an already-encoded "select%20x" both hit "select%20";
            // leading and trailing spaces also turn into "%20", so " or " matches "%20or%20".
            QueryString = Regex.Replace(QueryString.ToLower(), @"\s+", "%20");   //空白与编码后的 %20 同样查找
            string[] badStr = { "'", "exec", "declare","select%20","insert%20","delete%20from","count(\"","drop%20table",
           "update%20","truncate%20","asc(","mid(\"","char(\"","xp_cmdshell","exec%20master","net%20localgroup%20administrators","net%20user","%20or%20","%20and%20" };

            // These are plain substring checks, so a single apostrophe, or "exec" inside a longer
            // word, is enough to make the result true; the count only matters as zero versus
            // nonzero.
            for (int j = 0; j < badStr.Length; j++)
            {
                if (QueryString.IndexOf(badStr[j]) >= 0)
                {
                    i++;
                }
            }
            if (i > 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 去除网页标记
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public string Text_Remove_WebTag(string Text)
        {
            //替换html标签
            string text = Text;
            // The lazy ".+?" makes each match end at the first '>', and '.' does not cross
            // newlines, so a tag split across lines is left in place; "<b>x</b>" yields "x".
            Regex r = new Regex(@"<.+?>", RegexOptions.IgnoreCase);
            MatchCollection matches = r.Matches(Text);
            foreach (Match str in matches)
            {
                // Replace removes every occurrence of the matched text at once, so later identical
                // matches such as repeated "<br>" find nothing left to remove.
                text = text.Replace(str.Value, string.Empty);
            }
            return text;
        }
        /// <summary>
        /// 替换特殊字符
        /// </summary>
        /// <param name="Operate">To，From</param>
        /// <param name="Text">原字符</param>
        /// <returns></returns>
        public string Insert_DB_Text_Check(string Operate, string Text)
        {
            string Ctext;
            // Null and empty both give "", whatever Operate is.
            if (Text == string.Empty || Text == null)
            {
                Ctext = string.Empty;
            }
            else if (Operate == "To")
            {
                // Each ASCII apostrophe becomes two right single quotation marks (U+2019); any
                // Operate other than "To", including null, takes the reverse branch below, which
                // only turns pairs back, so a lone U+2019 stays as it is.
                Ctext = Text.Replace("'", "’’");
            }
            else
            {
                Ctext = Text.Replace("’’", "'");
            }
            return Ctext;
        }
        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool Create_Directory(string path)
        {
            //返回信息
            bool info = false;
            try
            {
                // An existing directory still counts as success; only an exception from the check
                // or the create gives false.
                if (!Directory.Exists(path))
                {
                    //创建文件夹
                    Directory.CreateDirectory(path);
                }
                info = true;
            }
            catch (Exception)
            {
                info = false;
            }
            return info;
        }
        /// <summary>
        /// 创建文件
        /// </summary>
        /// <param name="path">完整路径</param>
        /// <returns>创建成功返回true,创建失败返回false</returns>
        public bool Create_File(string path)
        {
            //返回信息
            bool info = false;
            try
            {
                if (!File.Exists(path))
                {
                    //创建文件
                    File.Create(path).Close();
                }
                info = true;
            }
            catch (Exception)
            {
                info = false;
            }
            return info;
        }
        /// <summary>
        /// 删除目录
        /// </summary>
        /// <param name="path"></param>
        /// <param name="child"></param>
        /// <returns></returns>
        public bool Delete_Directory(string path, bool child)
        {
            //返回信息
            bool info = false;
            try
            {
                //删除文件夹
                if (Directory.Exists(path))
                {
                    // With child false, a non-empty directory makes Delete throw, which surfaces
                    // as false; a missing path returns true.
                    Directory.Delete(path, child);
                }
                info = true;
            }
            catch (Exception)
            {
                info = false;
            }
            return info;
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool Delete_File(string path)
        {
            //返回信息
            bool info = false;
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                info = true;
            }
            catch (Exception)
            {
                info = false;
            }
            return info;
        }
        /// <summary>
        /// 移动文件夹及其子目录和文件
        /// </summary>
        /// <param name="oldPath">原路径</param>
        /// <param name="newPath">移动路径</param>
        /// <returns></returns>
        public bool Move_Directory(string oldPath, string newPath)
        {
            //返回信息
            bool info = false;
            try
            {
                //移动文件夹
                if (Directory.Exists(oldPath))
                {
                    // A missing oldPath returns true without moving anything; an existing newPath
                    // makes Move throw, which returns false.
                    Directory.Move(oldPath, newPath);
                }
                info = true;
            }
            catch (Exception)
            {
                info = false;
            }
            return info;
        }
        /// <summary>
        /// 写数据
        /// </summary>
        /// <param name="path">当前路径</param>
        /// <param name="text">写入内容</param>
        /// <returns></returns>
        public bool Write_Text(string path, string text)
        {
            bool info = false;
            try
            {
                // append is false, so the file is overwritten, and text is written as GB2312; on
                // runtimes where that code page is not registered, GetEncoding throws and the
                // method returns false.
                using (StreamWriter StreamWriter = new StreamWriter(path, false, System.Text.Encoding.GetEncoding("gb2312")))
                {
                    StreamWriter.Write(text);
                    // Set before Flush, but a failure in Flush or in the disposal that closes the
                    // writer still reaches the catch and resets it to false.
                    info = true;
                    StreamWriter.Flush();
                }
            }
            catch (Exception)
            {
                info = false;
            }
            return info;
        }
        /// <summary>
        /// 获取文件类型
        /// </summary>
        /// <param name="path"></param>
        /// <returns>type ==.aspx</returns>
        public string Get_FileType(string path)
        {
            string Re = null;
            try
            {
                if (File.Exists(path))
                {
                    FileInfo fi = new FileInfo(path);
                    // Extension includes the dot, e.g. ".aspx"; a missing file or any exception
                    // yields null.
                    Re = fi.Extension;
                }
                else
                {
                    Re = null;
                }
            }
            catch (Exception)
            {
            }
            return Re;
        }
        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="path"></param>
        /// <returns>大小(单位KB)</returns>
        public string Get_FileSize(string path)
        {
            long re = 0;
            try
            {
                if (File.Exists(path))
                {
                    FileInfo fi = new FileInfo(path);
                    // Integer division truncates, so 1500 bytes reports "1" and anything under
                    // 1024 bytes reports "0", the same as a missing file.
                    re = fi.Length / 1024;
                }
                else
                {
                    re = 0;
                }
            }
            catch (Exception)
            {
            }
            return re.ToString();
        }
        /// <summary>
        /// 获取文件修改时间
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string Get_Last_FileModifyTime(string path)
        {
            string re = "";
            try
            {
                if (File.Exists(path))
                {
                    FileInfo fi = new FileInfo(path);
                    // Local time formatted with the current culture; a missing file gives "".
                    re = fi.LastWriteTime.ToString();
                }
                else
                {
                    re = "";
                }
            }
            catch (Exception)
            {
            }
            return re;
        }
        /// <summary>
        /// 生成随机文件名
        /// </summary>
        /// <returns></returns>
        public string Make_FileName()
        {
            // Seeding from a new Guid's hash keeps instances created in the same clock tick from
            // producing the same sequence.
            Random rd = new Random(Guid.NewGuid().GetHashCode());
            // In this custom format ':' is the culture's time separator, so it may not be a colon;
            // the AM/PM and 上午/下午 replacements find nothing, because "HH" already gives 24-hour
            // time.
            string FileName = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            FileName = FileName.Replace("-", "").Replace(":", "").Replace("PM", "").Replace("AM", "").Replace("上午", "").Replace("下午", "").Replace(" ", "");
            // Next's upper bound is exclusive, so the suffix runs from 1000 to 9998, and names
            // made within the same second differ only by this suffix.
            return FileName + rd.Next(1000, 9999).ToString();
        }
        /// <summary>
        /// 文章分隔
        /// </summary>
        /// <param name="Blog_Text">文章内容</param>
        /// <param name="Length">分隔长度</param>
        /// <param name="log_id">文章编号</param>
        /// <returns></returns>
        public string Blog_Split(string Blog_Text, int Length, int log_id)
        {
            //转换成网页显示格式字符长度
            string BlogChars = Text_Remove_WebTag(Blog_Text);
            // Width is measured on the tag-stripped text, but a short post is returned with its
            // original markup, while a long one is returned as plain truncated text.
            if (Text_Length(BlogChars) > Length)
            {
                // Line breaks are removed from the excerpt, and log_id goes into the query string
                // of a permalink placed after two HTML breaks.
                return Text_Substring(BlogChars, Length).Replace("\r\n", "") + string.Format("<br /><br /><a href=\"PermaLink.aspx?id={0}\"><b>阅读全文...</b></a>", log_id);
            }
            else
            {
                return Blog_Text;
            }
        }
    }
}
