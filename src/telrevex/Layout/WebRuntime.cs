/*
 * Renders paging links and turns bracketed smiley codes into image tags, reading the skin name and
 * smiley table from the cache that BlogDefaultLayout fills. Page_Navigate writes every link with a
 * $para$ marker and swaps in the caller's suffix at the end. Because the link is "?page=N"
 * followed directly by that suffix, UrlPara must begin with its own separator, such as "&id=3".
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Data.OleDb;
using System.Collections;
using Prirolor.DataHandle.OleDb;

namespace telrevex.Layout
{
	public class WebRuntime
	{
		System.Web.Caching.Cache cache;

		public WebRuntime()
		{
			cache = HttpContext.Current.Cache;
		}

		/// <summary>
		/// 分页索引导向链接字符串生成函数
		/// </summary>
		/// <param name="PageCount">页面数量</param>
		/// <param name="Pageindex">页面所在的位置</param>
		/// <param name="UrlPara">后跟的参数字符</param>
		/// <returns>导航字符串</returns>
		public string Page_Navigate(int PageCount,int Pageindex,string UrlPara) {

			int MaxPage = 15;
			StringBuilder PageNavigate = new StringBuilder();

			// A PageCount of 0 or less also shows a lone current page 1.
			if (PageCount<=1) //仅一页时 
			{
				PageNavigate.Append("<span class=\"pagelink-current\">1</span>\r\n");

			}//仅一页时 end
   
			if (PageCount>1 && PageCount<=MaxPage)	 //多于一页，并且小于最大值时
			{
				if (Pageindex>1) 
				{
					PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> &lt; </a> | \r\n",Pageindex-1);
				}   

				for (int i=1; i<=PageCount; i++) 
				{
					if (i==Pageindex) PageNavigate.AppendFormat("<span class=\"pagelink-current\">{0}</span> | \r\n",i);
					else PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> {1} </a> | \r\n",i,i);
				}

				if (Pageindex<PageCount) 
				{
					PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> &gt; </a>\r\n",Pageindex+1);
				}

			}//多于一页，并且小于最大值时 END
   
			if (PageCount>MaxPage) //多于最大值时 
			{
				if (Pageindex>MaxPage) //首页
				{
					PageNavigate.Append("<a href=\"?page=1$para$\"> &lt;&lt; </a> | \r\n");
				}
				if (Pageindex>1) //前一页
				{
					PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> &lt; </a> | \r\n",Pageindex-1);
				}   
    
				// MaxPage/2.0f is 7.5, and Math.Round rounds halves to even, giving 8; so pages 1
				// to 8 show the fixed window 1 to 15.
				if (Pageindex<=Math.Round(MaxPage/2.0f)) //当先页大于最大值的一半时
				{ //显示最大值长度的连接
					for (int i=1; i<=MaxPage; i++) 
					{
						if (i==Pageindex) PageNavigate.AppendFormat("<span class=\"pagelink-current\">{0}</span> | \r\n",i);
						else PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> {1} </a> | \r\n",i,i);
					}     
				} 
				else 
				{
					// sum is 7, so the window is the current page with up to 7 pages on either
					// side; for 40 pages at page 20 it runs from 13 to 27.
					int sum = MaxPage/2;
					if (PageCount < Pageindex+sum) 
					{ 
						// Near the end the window is shifted left to keep 15 entries: for 40 pages
						// at page 38 the start is 38-(7+(7-2)) = 26, giving 26 to 40.
						for (int i=Pageindex-(sum+(sum-(PageCount-Pageindex))); i<Pageindex; i++) 
						{ 
							PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> {1} </a> | \r\n",i,i);
						}
						PageNavigate.AppendFormat("<span class=\"pagelink-current\">{0}</span> | \r\n",Pageindex);
						for (int i=Pageindex+1; i<=PageCount; i++) 
						{ 
							PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> {1} </a> | \r\n",i,i);
						}
					} 
					else 
					{ 
						for (int i=Pageindex-sum; i<Pageindex; i++) 
						{ 
							PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> {1} </a> | \r\n",i,i);
						}
						PageNavigate.AppendFormat("<span class=\"pagelink-current\">{0}</span> | \r\n",Pageindex);
						for (int i=Pageindex+1; i<=Pageindex+sum; i++) 
						{ 
							PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> {1} </a> | \r\n",i,i);
						}
					}  
				}//当先页大于最大值的一半时 END
  
				if (Pageindex<PageCount) 
				{
					PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> &gt; </a> | \r\n",Pageindex+1);
				}
				// The next and last links share the same condition, so neither appears on the last
				// page.
				if (Pageindex<PageCount) //末页
				{
					PageNavigate.AppendFormat("<a href=\"?page={0}$para$\"> &gt;&gt; </a>",PageCount);
				}
			}//多于最大值时 END
			return PageNavigate.Replace("$para$",UrlPara).ToString();
		}

		#region archive smilies
		public string Smilies_CodeToImage(string Content) 
		{
			if (cache["Page_Smilies"]==null)
			{
				new BlogDefaultLayout();
			}
			Hashtable ht = (Hashtable)cache["Page_Smilies"];

			// Matches letters in square brackets, such as [smile], ignoring case; the table lookup
			// is still case-sensitive, since Hashtable compares string keys with the default
			// comparer.
			Regex SmilyRegex = new Regex(@"(\[)[a-z]+(\])",RegexOptions.IgnoreCase);
			MatchCollection mcr = SmilyRegex.Matches(Content);

			foreach (Match mt in mcr)
			{
				if (ht[mt.Value]!=null)
				{
					// String.Replace swaps every occurrence of the code, so later matches of the
					// same code find nothing left to replace. The file name from the table fills
					// both src and alt.
					Content = Content.Replace(mt.Value,
						string.Format("<img src=\"skins/{0}/images/smilies/{1}\" alt=\"{2}\" />",cache["blogSkin"].ToString(),ht[mt.Value].ToString(),ht[mt.Value].ToString()));
				}
			}
			return Content;
		}
		#endregion
	}

}
