/*
 * Loads the blog's settings row into the application cache, then builds the page head HTML from a
 * template file and a smiley code-to-image table. All of these are stored under fixed cache keys
 * that other classes read. The constructor does the whole load, so code that finds a key missing
 * simply constructs this class. PageCacheClear drops cached entries, and for a full clear it
 * constructs a new instance to reload them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.IO;
using Prirolor.DataHandle.OleDb;
using telrevex.CharsHandle;
using telrevex.Language;

namespace telrevex.Layout
{
	public class BlogDefaultLayout
	{
		protected string Blog_Title="";
		protected string Blog_Style="";
		/// <summary>
		/// Starts as the "cn" language and is replaced by the blog's configured language once the
		/// settings row is read; PageHeadConfigInit uses it for the admin head text.
		/// </summary>
		protected BLanguage lan;
		System.Web.Caching.Cache cache;

		public BlogDefaultLayout()
		{
			lan = new BLanguage("cn");
			cache = HttpContext.Current.Cache;

			DataHandle dh = new DataHandle(HttpContext.Current.Application["Prirolor.DataHandle.OleDb"].ToString());
			dh.TargetTableName = "blog_Settings";

			DataSet ds = dh.ExecuteDataSet();
			// Only the first row is read; with no rows nothing is cached here, and the title and
			// style stay empty.
			if (ds.Tables[0].Rows.Count>0)
			{
				Blog_Title = ds.Tables[0].Rows[0]["blogTitle"].ToString();			
				Blog_Style = ds.Tables[0].Rows[0]["blogSkin"].ToString();	
				
				cache.Insert("blogTitle",Blog_Title);			
				cache.Insert("blogSkin",Blog_Style);
				cache.Insert("blogDescription",ds.Tables[0].Rows[0]["blogDescription"].ToString());
				cache.Insert("baseURL",ds.Tables[0].Rows[0]["baseURL"].ToString());
				cache.Insert("logoImage",ds.Tables[0].Rows[0]["logoImage"].ToString());
				cache.Insert("blogWebMaster",ds.Tables[0].Rows[0]["blogWebMaster"].ToString());
				cache.Insert("blogWebMasterEmail",ds.Tables[0].Rows[0]["blogWebMasterEmail"].ToString());
				cache.Insert("Language",ds.Tables[0].Rows[0]["blogLanguage"].ToString());
				lan = new BLanguage(ds.Tables[0].Rows[0]["blogLanguage"].ToString());
				cache.Insert("blogRssLanguage",ds.Tables[0].Rows[0]["blogRssLanguage"].ToString());

				cache.Insert("defaultViewMode",ds.Tables[0].Rows[0]["defaultViewMode"].ToString());
				// The (short) casts unbox, so these columns must come back as Int16; any other
				// numeric type throws InvalidCastException.
				cache.Insert("articlePerPageNormal",(short)ds.Tables[0].Rows[0]["articlePerPageNormal"]);
				cache.Insert("articlePerPageList",(short)ds.Tables[0].Rows[0]["articlePerPageList"]);
				cache.Insert("listEntryPerPage",(short)ds.Tables[0].Rows[0]["listEntryPerPage"]);

				cache.Insert("contentAutoSplitChars",(short)ds.Tables[0].Rows[0]["contentAutoSplitChars"]);				
				cache.Insert("recentArticleList",(short)ds.Tables[0].Rows[0]["recentArticleList"]);
				cache.Insert("recentCommentList",(short)ds.Tables[0].Rows[0]["recentCommentList"]);
			}

			dh.Close();
			// Must run after the settings block, since the head template uses the title, style,
			// language and the cached baseURL.
			PageHeadConfigInit();
			PageSmiliesInit();
		}

		public void PageHeadConfigInit()
		{
			string FilePath;
			string Str = "";
			HttpServerUtility Server = HttpContext.Current.Server;

			FilePath = Server.MapPath("PageHead.Config");
			if (File.Exists(FilePath)) 
			{ 
				StreamReader file = File.OpenText(FilePath); 
				Str = file.ReadToEnd(); 
				file.Close(); 
			} 
			// Without the template file the text is empty, and both heads are stored as empty
			// strings.
			Str = Str.Replace("{Blog_Title}",Blog_Title).Replace("{Blog_Style}",Blog_Style).Replace("{Blog_Url}",cache["baseURL"].ToString());
			cache.Insert("PageHead",Str.Replace("{Blog_State}",""));
			cache.Insert("PageHead_Admin",Str.Replace("{Blog_State}",lan.T_admin_panel));
			
		}

		public void PageSmiliesInit()
		{
			Hashtable ht = new Hashtable();

			DataHandle dh = new DataHandle(HttpContext.Current.Application["Prirolor.DataHandle.OleDb"].ToString());
			dh.TargetTableName = "blog_Smilies";
			dh.DbSelectArrayFields = "sm_id";

			DataSet ds = dh.ExecuteDataSet();
			foreach (DataRow dr in ds.Tables[0].Rows)
			{
				// Hashtable.Add throws ArgumentException if two rows share an sm_code.
				ht.Add (dr["sm_code"].ToString(),dr["sm_image"].ToString());
			}

			cache.Insert("Page_Smilies",ht);
			dh.Close();
		}

		/// <summary>
		/// 更新页面缓存
		/// </summary>
		public void PageCacheClear(string ClearMode) 
		{ 
			cache = HttpContext.Current.Cache;

			System.Collections.IDictionaryEnumerator CacheEnum = cache.GetEnumerator(); 
			if (ClearMode=="Page") //仅清除缓存中页面数据的对象
			{
				while (CacheEnum.MoveNext()) 
				{ 
					// "PageHead" and "PageHead_Admin" have no underscore after "Page", so they
					// survive this mode; "Page_Smilies" is dropped and rebuilt on its next use by
					// Smilies_CodeToImage.
					if (CacheEnum.Key.ToString().StartsWith("Page_", StringComparison.Ordinal)) 
					{ 
						cache.Remove(CacheEnum.Key.ToString()); 
					} 
				} 
				return;
			}
			else
			{
				while (CacheEnum.MoveNext()) //清除缓存中的所有对象
				{
					cache.Remove(CacheEnum.Key.ToString()); 
				}
			}
			// Only the full clear reaches this reload, which refills every key from the database
			// and the template file.
			new BlogDefaultLayout();
		}
	}
}
