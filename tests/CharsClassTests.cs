/*
 * Calls CharsClass directly, without the site. The L1 tests cover text measuring, cutting, tag
 * conversion, attack-string detection and quote escaping. The L2 tests cover directory and file
 * handling under the temp folder. Each test compares against literal expected values, which pin
 * the helpers' exact output format.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using telrevex.CharsHandle;
using Xunit;

namespace telrevex.Tests
{
    /// <summary>CharsClass text helpers (L1) and file helpers (L2), called directly.</summary>
    public class CharsClassTests
    {
        private readonly CharsClass cc = new CharsClass();

        [Fact]
        public void L1_length_counts_a_cjk_character_as_two_and_substring_cuts_by_it()
        {
            // Each CJK character counts 2 and each ASCII one 1, so 中文abc is 2+2+1+1+1 = 7.
            Assert.Equal(7, cc.Text_Length("中文abc"));
            // At a limit of 3, the cut keeps both CJK characters and adds ... when text was
            // dropped. Text that fits, like abc, gets no ....
            Assert.Equal("中文...", cc.Text_Substring("中文abc", 3));
            Assert.Equal("abc...", cc.Text_Substring("abcdef", 3));
            Assert.Equal("abc", cc.Text_Substring("abc", 3));
        }

        [Fact]
        public void L1_blog_split_cuts_long_text_with_a_permalink_and_passes_short_text()
        {
            // Tags and line breaks are gone from the cut text, and the link uses the id given as
            // the third argument (7). Text within the limit keeps its tags.
            Assert.Equal("abc...<br /><br /><a href=\"PermaLink.aspx?id=7\"><b>阅读全文...</b></a>", cc.Blog_Split("<p>ab\r\ncdef</p>", 5, 7));
            Assert.Equal("<p>abc</p>", cc.Blog_Split("<p>abc</p>", 3, 7));
        }

        [Fact]
        public void L1_tags_are_removed_and_converted()
        {
            Assert.Equal("a b", cc.Text_Remove_WebTag("<p class=\"x\">a <b>b</b></p>"));
            // Escaped tags and entities are decoded, and \r\n becomes <br>. WebTag_To_Blank, by
            // contrast, drops <br>, &nbsp; and \r\n entirely.
            Assert.Equal("a<br>b<br>c&nbsp;d", cc.Text_To_WebTag("a&lt;br&gt;b\r\nc&amp;nbsp;d"));
            Assert.Equal("abcd", cc.WebTag_To_Blank("a<br>b&nbsp;c\r\nd"));
            Assert.Equal("a\r\nb c", cc.Text_Format_Convert("WinForm", "a<br>b&nbsp;c"));
            // Two &nbsp; in a row become one full-width space, while a single one becomes an
            // ordinary space. An unknown kind gives an empty string.
            Assert.Equal("a　b c", cc.Text_Format_Convert("WinForm", "a&nbsp;&nbsp;b&nbsp;c"));
            Assert.Equal("a&nbsp;b<br>", cc.Text_Format_Convert("WebForm", "a b\r\n"));
            Assert.Equal("", cc.Text_Format_Convert("Other", "a b"));
        }

        [Fact]
        public void L1_attack_strings_are_found_and_quotes_are_escaped_both_ways()
        {
            // Both the URL-encoded and the plain form of the OR 1=1 pattern are flagged, as is a
            // quote. A plain numeric query string is not.
            Assert.True(cc.Check_Attack_String("id=1%20OR%201=1"));
            Assert.True(cc.Check_Attack_String("id=1 OR 1=1"));
            Assert.True(cc.Check_Attack_String("name='x'"));
            Assert.False(cc.Check_Attack_String("id=12&page=3"));
            // "To" turns an apostrophe into two ’ characters, and "From" turns that pair back. A
            // null input gives an empty string.
            Assert.Equal("it’’s", cc.Insert_DB_Text_Check("To", "it's"));
            Assert.Equal("it's", cc.Insert_DB_Text_Check("From", "it’’s"));
            Assert.Equal("", cc.Insert_DB_Text_Check("To", null));
        }

        [Fact]
        public void L2_directories_and_files_are_made_moved_written_read_and_deleted()
        {
            // A GUID-named folder under temp keeps runs apart and lets the last step remove
            // everything.
            string root = Path.Combine(Path.GetTempPath(), "chars-" + Guid.NewGuid().ToString("N"));
            string dir = Path.Combine(root, "a"), file = Path.Combine(dir, "note.txt");
            Assert.True(cc.Create_Directory(dir));
            Assert.True(Directory.Exists(dir));
            Assert.True(cc.Create_File(file));
            // The file holds 4 bytes for the two CJK characters, as checked next, plus 2044 x's,
            // giving 2048 bytes. Get_FileSize reports this as "2", so its unit is 1024 bytes.
            Assert.True(cc.Write_Text(file, "中文" + new string('x', 2044)));
            byte[] bytes = File.ReadAllBytes(file);
            // Pins the exact bytes Write_Text produces for the leading characters, so a change of
            // encoding fails here.
            Assert.Equal(new byte[] { 0xD6, 0xD0, 0xCE, 0xC4 }, new[] { bytes[0], bytes[1], bytes[2], bytes[3] });
            Assert.Equal(".txt", cc.Get_FileType(file));
            Assert.Equal("2", cc.Get_FileSize(file));
            // Both sides use the current culture's default time format, so they must be formatted
            // the same way.
            Assert.Equal(new FileInfo(file).LastWriteTime.ToString(), cc.Get_Last_FileModifyTime(file));

            string moved = Path.Combine(root, "b");
            Assert.True(cc.Move_Directory(dir, moved));
            Assert.True(File.Exists(Path.Combine(moved, "note.txt")));
            Assert.True(cc.Delete_File(Path.Combine(moved, "note.txt")));
            Assert.False(File.Exists(Path.Combine(moved, "note.txt")));
            // root still holds the folder b, and passing true must remove it all in one call.
            Assert.True(cc.Delete_Directory(root, true));
            Assert.False(Directory.Exists(root));
        }

        [Fact]
        public void L2_missing_files_give_the_empty_answers()
        {
            // The parent folder doesn't exist either. Each helper must give its empty answer
            // rather than throw, and deleting a missing file counts as success.
            string missing = Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N"), "x.txt");
            Assert.Null(cc.Get_FileType(missing));
            Assert.Equal("0", cc.Get_FileSize(missing));
            Assert.Equal("", cc.Get_Last_FileModifyTime(missing));
            Assert.True(cc.Delete_File(missing));
            Assert.False(cc.Write_Text(missing, "x"));
        }

        [Fact]
        public void L2_file_name_is_the_time_in_digits_and_four_random_ones()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The expected date is formatted under en-US so its digits match. The finally block
            // restores the culture so later tests on this thread are unaffected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                // The pattern is yyyyMMdd, then six time digits, then four digits whose first is
                // not zero, so 1000 to 9999.
                Assert.Matches("^" + DateTime.Now.ToString("yyyyMMdd") + "[0-9]{6}[1-9][0-9]{3}$", cc.Make_FileName());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
