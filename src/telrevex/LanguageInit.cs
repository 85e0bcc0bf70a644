/*
 * Base classes for user controls, pages and plain classes that give subclasses a ready BLanguage
 * in lan, built from the "Language" cache entry. When that entry is missing, a BlogDefaultLayout
 * is constructed first to load the blog settings into the cache. Each constructor reads
 * HttpContext.Current, so it needs a current request.
 */
using System.Web;
using System.Web.UI;
using telrevex.CharsHandle;
using telrevex.Language;
using Prirolor.DataHandle.OleDb;
using telrevex.Layout;

namespace telrevex
{
/// <summary>
/// 页面初始化class类
/// </summary>
	public class LanguageInit_UserControl : System.Web.UI.UserControl
	{
		protected BLanguage lan;
		public LanguageInit_UserControl()
		{
			if (HttpContext.Current.Cache["Language"]==null)
			{
				new BlogDefaultLayout();
			}
			lan = new BLanguage(HttpContext.Current.Cache["Language"].ToString());
		}
		/// <summary>
		/// Shortening is handed to CharsClass.Text_Substring, with a new CharsClass made on each
		/// call.
		/// </summary>
		protected string Title_Substring(string Title,int Length)
		{
			CharsClass cc = new CharsClass();
			return cc.Text_Substring(Title,Length);
		}
	}

	public class LanguageInit_Page : System.Web.UI.Page
	{
		protected BLanguage lan;
		public LanguageInit_Page()
		{
			if (HttpContext.Current.Cache["Language"]==null)
			{
				new BlogDefaultLayout();
			}
			lan = new BLanguage(HttpContext.Current.Cache["Language"].ToString());
		}
	}

	public class LanguageInit_Class
	{
		protected BLanguage lan;
		public LanguageInit_Class()
		{
			if (HttpContext.Current.Cache["Language"]==null)
			{
				new BlogDefaultLayout();
			}
			lan = new BLanguage(HttpContext.Current.Cache["Language"].ToString());
		}
	}
}
