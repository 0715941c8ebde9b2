using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.SessionState;

namespace SSOLib.Tests
{
	/// <summary>
	/// Makes HttpContext.Current for a request to url, with an in-process session as ASP.NET gives
	/// it to a page; Output holds what the response wrote.
	/// </summary>
	public class WebContext
	{
		public readonly HttpContext Context;
		public readonly StringWriter Output = new StringWriter();

		static WebContext()
		{
			// Under Mono the first HttpContext hands ConfigurationManager over to the web configuration
			// system, which reads nothing outside a hosted site; the tests keep reading their App.config,
			// and System.Web's own settings come from the machine's defaults for an application at "/".
			AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
			AppDomain.CurrentDomain.SetData(".appVPath", "/");
			FieldInfo system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
			object own = system.GetValue(null);
			new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(TextWriter.Null));
			system.SetValue(null, own);
		}

		/// <summary>
		/// Runs the static constructor: every test class calls it before anything touches System.Web.
		/// </summary>
		public static void Init()
		{
		}

		public WebContext(string url = "http://127.0.0.1/page.aspx", string query = "")
		{
			Context = new HttpContext(new HttpRequest("page.aspx", url, query), new HttpResponse(Output));
			SessionStateUtility.AddHttpSessionStateToContext(Context, new HttpSessionStateContainer("test",
				new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
				HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
			HttpContext.Current = Context;
		}

		public HttpSessionState Session { get { return Context.Session; } }

		public HttpCookie Cookie(string name) { return Context.Response.Cookies[name]; }
	}
}
