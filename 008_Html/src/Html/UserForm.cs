using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;
using telrevex.CharsHandle;
using telrevex.Language;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace telrevex
{
	/// <summary>
	/// 用户登陆验证模块API类
	/// </summary>
	public class UserModule:LanguageInit_Class
	{
		public static void User_State_Check()
		{
			HttpRequest blrequest = HttpContext.Current.Request;
			HttpResponse blresponse = HttpContext.Current.Response;
			System.Web.Caching.Cache blcache = HttpContext.Current.Cache;

			//检查用户cookies	
			if (blrequest.Cookies["blUser"]==null)
			{
				blcache["ErrMessage"]="";
				blcache["ErrCategory"]=new UserModule().lan.T_no_rights;
				blresponse.Redirect("BlogEdit.aspx?act=ErrMsg");
			}
		}
	}
}
