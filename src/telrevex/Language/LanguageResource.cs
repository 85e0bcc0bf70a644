/*
 * Maps short language codes to language display names written in Chinese.
 */
using System.Collections;

namespace telrevex.Language
{
    public class LanguageResource
    {
        public Hashtable Get_LanguageResource()
        {
            // Each call builds a fresh table, so callers' changes never affect later calls.
            Hashtable list = new Hashtable();
            list.Add("cn", "简体中文");
            list.Add("tw", "繁体中文");
            list.Add("en", "英文");
            return list;
        }

    }
}
