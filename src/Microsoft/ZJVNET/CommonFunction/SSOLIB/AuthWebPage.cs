/*
 * Redirects every request in OnInit for single sign-on: a session user goes to the back address
 * with an SPToken, a visitor holding only a UserToken cookie goes there with the validated
 * SPUserProfile, and anyone else goes to the login page with the current address as ReturnURL.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB
{
	/// <summary>
	/// Summary description for AuthWebPage.
	/// </summary>
	public class AuthWebPage : System.Web.UI.Page
	{
		private string LoginUrl="login.aspx";	//你应用的登陆入口
		protected override void OnInit(EventArgs e)
		{
			if (Session ["UserID"] == null)
			{
				//Cookies value Name attribute must be UserToken
				if (Request.Cookies ["UserToken"] != null)
				{
					string userprofile;
					AuthorizationAndLogon.ValidateUserToken(Request.Cookies["UserToken"].Value,Request["SPID"],out userprofile);
					Response.Redirect(BackURL()+"?SPUserProfile="+userprofile ,true );
				}
				else //需要登陆
				{
					Response.Redirect (LoginUrl+"?ReturnURL="+Server.UrlEncode(Request.Url.ToString()), true) ; 
				}
			}
			else //直接跳转
			{
				string ProfileToken = AuthorizationAndLogon.tm.GetProfileString(Session ["UserID"].ToString(),Request["SPID"]);
				// An empty profile token skips the SPID update, but the redirect below still
				// happens.
				if ( ProfileToken != "")
					//记录应用日志
					AuthorizationAndLogon.UpdateSPID(Request["SPID"]);
				Response.Redirect (BackURL() + "?SPToken="+ProfileToken ,true);
			}
			base.OnInit (e);
		}

		/// <summary>
		/// BackURL，只允许本站或VNETDomain下的地址，其他地址返回400
		/// </summary>
		private string BackURL()
		{
			// A missing BackURL resolves to the current page, and relative values resolve against
			// it.
			Uri back = new Uri(Request.Url, Request["BackURL"] ?? "");
			string domain = (System.Configuration.ConfigurationSettings.AppSettings["VNETDomain"] ?? "").TrimStart('.').ToLower();
			// With VNETDomain ".example.com", both example.com and a.example.com pass.
			if (back.Host == Request.Url.Host || (domain != "" && (back.Host == domain || back.Host.EndsWith("." + domain))))
				return back.AbsoluteUri;
			Response.StatusCode = 400;
			Response.End();
			return null;
		}
	}

}
