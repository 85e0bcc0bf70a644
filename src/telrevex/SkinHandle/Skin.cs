/*
 * Lists the names of a folder's immediate subdirectories as skin names, reporting any failure as
 * one exception with a fixed message.
 */
using System;
using System.IO;

namespace telrevex.SkinHandle
{
    public class Skin
    {
        public string[] SkinList(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                    throw new Exception("皮肤目录不存在，请检查您所指的目录是否正确！");
                DirectoryInfo DirectoryObject = new DirectoryInfo(path);
                DirectoryInfo[] DirectoryObjectList = DirectoryObject.GetDirectories();
                // One slot per subdirectory, so a folder with none returns an empty array.
                string[] SkinList = new string[DirectoryObjectList.Length];
                for (int i = 0; i < DirectoryObjectList.Length; i++)
                    SkinList[i] = DirectoryObjectList[i].Name;
                return SkinList;
            }
            catch (Exception)
            {
                // Every exception, including access errors, is replaced by this message, and the
                // original cause is dropped.
                throw new Exception("皮肤目录不存在，请检查您所指的目录是否正确！");
            }
        }
    }
}
