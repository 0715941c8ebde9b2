/*
 * Runs one login in a separate AppDomain whose copied configuration sets UseRemoting to 1 or 2. It
 * checks that GetTM then returns a transparent proxy, that the login still succeeds and fills the
 * session, and that an SP-token check for an SP with no key comes back as DVAPException -22. Each
 * mode gets its own domain and configuration file, and the domain is unloaded after the call.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Web;
using Microsoft.ZJVNET.CommonFunction.ErrorHandling;
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Xunit;

namespace SSOLib.Tests
{
	/// <summary>
	/// TokenManager from the token server stand-in (tcp://127.0.0.1:8090), each remote mode in an
	/// AppDomain whose configuration file sets UseRemoting.
	/// </summary>
	public class RemotingTests
	{
		public class Caller : MarshalByRefObject
		{
			/// <summary>
			/// Runs inside the child domain and returns only strings, which cross the domain
			/// boundary by value.
			/// </summary>
			public string[] Login()
			{
				new WebContext();
				string token, desc, error = "";
				TokenManager tm = AuthorizationAndLogon.GetTM();
				int result = AuthorizationAndLogon.LoginAndAuthorization("alice@zj.chinavnet.com", "alice-pw", "SP000001", out token, out desc);
				try
				{
					UserInfo user;
					// SP000009 has no key, so the remote validation throws. Its ID and message are
					// read here to show that they come back through the proxy.
					tm.ValidateSPToken("SP000009$AAAA", out user);
				}
				catch (DVAPException e)
				{
					error = e.ExceptionID + " " + e.ExceptionMessage;
				}
				return new[] { RemotingServices.IsTransparentProxy(tm).ToString(), result + " " + desc, (string)HttpContext.Current.Session["UserID"], error };
			}
		}

		public RemotingTests()
		{
			TestDatabase.Load();
		}

		static string[] LoginWith(string UseRemoting)
		{
			string directory = AppDomain.CurrentDomain.BaseDirectory, config = Path.Combine(directory, "UseRemoting" + UseRemoting + ".config");
			// The replace needs the exact text key="UseRemoting" value="0" in the test
			// configuration. If that text differs, the copy keeps the original value.
			File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
				.Replace("key=\"UseRemoting\" value=\"0\"", "key=\"UseRemoting\" value=\"" + UseRemoting + "\""));
			AppDomain domain = AppDomain.CreateDomain("UseRemoting" + UseRemoting, null, new AppDomainSetup { ApplicationBase = directory, ConfigurationFile = config });
			try
			{
				return ((Caller)domain.CreateInstanceAndUnwrap(typeof(Caller).Assembly.FullName, typeof(Caller).FullName)).Login();
			}
			finally
			{
				// Unloading drops the domain's static state before the next mode runs.
				AppDomain.Unload(domain);
			}
		}

		[Fact]
		public void UseRemoting2LogsInThroughTheTokenServer()
		{
			Assert.Equal(new[] { "True", "0 登陆成功$10001", "10001", "-22 验证SPToken-》SPKey不能为空!" }, LoginWith("2"));
		}

		[Fact]
		public void WebConfigMakesTokenManagerTheTokenServers()
		{
			Assert.Equal(new[] { "True", "0 登陆成功$10001", "10001", "-22 验证SPToken-》SPKey不能为空!" }, LoginWith("1"));
		}
	}
}
