/*
 * Guards logged-in pages with the blUser cookie and a companion blUserSign cookie that carries a
 * machineKey validation code of blUser's value. When User_Cookie_Check runs before
 * User_State_Check in a request, a blUser with a missing or wrong signature is removed first. The
 * later check then treats the visitor as not logged in and redirects.
 */
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;
using telrevex.CharsHandle;
using telrevex.Language;
using System.Text;
using System.Web;
using System.Web.Security;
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
			System.Web.SessionState.HttpSessionState blsession = HttpContext.Current.Session;

			//检查用户cookies	
			if (blrequest.Cookies["blUser"]==null)
			{
				blsession["ErrMessage"]="";
				// A throwaway UserModule is built only to reach the inherited protected lan for
				// the message text.
				blsession["ErrCategory"]=new UserModule().lan.T_no_rights;
				blresponse.Redirect("BlogEdit.aspx?act=ErrMsg");
			}
		}

		/// <summary>
		/// 登录时随 blUser 写入的签名cookie blUserSign, 以服务器的 machineKey 生成, 有效期相同
		/// </summary>
		public static HttpCookie User_Sign(HttpCookie blUser)
		{
			HttpCookie blUserSign = new HttpCookie("blUserSign", MachineKey.Encode(Encoding.UTF8.GetBytes(blUser.Value), MachineKeyProtection.Validation));
			blUserSign.Expires = blUser.Expires;
			return blUserSign;
		}

		/// <summary>
		/// 每个请求开始时检查: 没有正确签名的 blUser 从请求中去掉, 视为未登录
		/// </summary>
		public static void User_Cookie_Check(HttpRequest blrequest)
		{
			HttpCookie blUser = blrequest.Cookies["blUser"], blUserSign = blrequest.Cookies["blUserSign"];
			// The signature is recomputed from the presented blUser value and compared as a string
			// with the presented blUserSign.
			if (blUser != null && (blUserSign == null || blUserSign.Value != User_Sign(blUser).Value))
			{
				blrequest.Cookies.Remove("blUser");
			}
		}
	}
}
