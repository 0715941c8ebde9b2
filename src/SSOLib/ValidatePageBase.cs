using System;
using System.Web.UI;


namespace SSOLib
{
	/// <summary>
	/// 需要验证权限的检查
	/// </summary>
	public class ValidatePageBase:Page
	{
		/// <summary>
		/// Running the check in OnInit redirects unauthenticated users before any Load handler of
		/// the derived page.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			this.CustomerValidate();
		}

		/// <summary>
		/// 增加验证权限的处理过程
		/// </summary>
		public void CustomerValidate() 
		{
			//从SESSION中获得验证通过的信息
			bool Pass = Session["Pass"] != null && (bool)Session["Pass"];
  
			//如果没有验证通过
			if (!Pass)
			{				
				//准备通讯特征串
				string _Security = Assistant.GetSecurity () ;
				// 先把随机数测试数值保存到SESSION中
				Session["Security"]=_Security;
				//保存通讯后返回的URL到session中
				Session["ReturnUrl"]=Request.RawUrl;

				//准备转档案URL
				//准备参数
				string _apikey= Assistant.GetConfigString("apikey");
				//passURL
				string _passURL= Assistant.GetConfigString("ServiceValidate");
				//附加 apikey Param
				_passURL = UrlOper.AddParam (_passURL,"apikey",_apikey );
				//附加 security Param
				_passURL = UrlOper.AddParam (_passURL,"security",_Security);
				// Security and ReturnUrl are saved to session before the redirect, so the
				// returning page can check the hash and send the user back.
				Response.Redirect(_passURL);
			}
		}
	}
}
