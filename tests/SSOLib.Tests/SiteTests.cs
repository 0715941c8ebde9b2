/*
 * Drives the example site on port 8080 and its validation service on port 8081 over real HTTP. It
 * checks single sign-on entry, login, logout, the validation handshake and pick-up of newly added
 * SPs. Browser records status, Location, body and cookies, and follows no redirect unless the test
 * calls Get again. Entry builds the sso.aspx address with an SPID and a BackURL on the site
 * itself. LoggedIn posts valid credentials, and WithToken copies only the UserToken cookie into a
 * new browser to model a returning visitor without a session.
 */
using System;
using System.Net;
using System.Threading;
using System.Web;
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Xunit;

namespace SSOLib.Tests
{
	/// <summary>
	/// Through HTTP against the example site (http://127.0.0.1:8080/) and the stand-ins' site, as stubs/start runs them.
	/// </summary>
	public class SiteTests
	{
		const string Site = "http://127.0.0.1:8080/";

		public SiteTests()
		{
			TestDatabase.Load();
		}

		static string Entry(string SPID)
		{
			return Site + "sso.aspx?SPID=" + SPID + "&BackURL=" + Site + "index.aspx";
		}

		static Browser LoggedIn()
		{
			Browser browser = new Browser().Get(Site + "login.aspx", "account=alice%40zj.chinavnet.com&password=alice-pw");
			Assert.Equal(302, browser.Status);
			return browser;
		}

		// a visitor that comes back with the UserToken cookie only
		static Browser WithToken(Browser from)
		{
			Browser browser = new Browser();
			browser.Cookies.Add(new Cookie("UserToken", from.Cookie("UserToken"), "/", "127.0.0.1"));
			return browser;
		}

		[Fact]
		public void EntryPageSendsVisitorsToLoginOrToTheSP()
		{
			Browser browser = new Browser().Get(Entry("SP000001"));
			Assert.Equal(302, browser.Status);
			// An anonymous visitor is sent to login with the whole entry URL, encoded, as
			// ReturnURL.
			Assert.Equal("/login.aspx?ReturnURL=" + HttpUtility.UrlEncode(Entry("SP000001")), new Uri(new Uri(Site), browser.Location).PathAndQuery);

			// A wrong password keeps the visitor on the login page (200) with the error text.
			browser.Get(Site + "login.aspx?ReturnURL=" + HttpUtility.UrlEncode(Entry("SP000001")), "account=alice%40zj.chinavnet.com&password=wrong");
			Assert.Equal(200, browser.Status);
			Assert.Contains("密码错误", browser.Body);
			browser.Get(Site + "login.aspx?ReturnURL=" + HttpUtility.UrlEncode(Entry("SP000001")), "account=alice%40zj.chinavnet.com&password=alice-pw");
			// A good login returns to ReturnURL and sets a UserToken cookie prefixed "UserToken:".
			Assert.Equal(Entry("SP000001"), browser.Location);
			string token = browser.Cookie("UserToken");
			Assert.StartsWith("UserToken:", token);

			browser.Get(Entry("SP000001"));
			// With a session, the SP's BackURL receives SPToken equal to the user's profile string
			// at that SP.
			Assert.Equal(Site + "index.aspx?SPToken=" + new TokenManager().GetProfileString("10001", "SP000001"), browser.Location);
			string outside = Site + "sso.aspx?SPID=SP000001&BackURL=http://elsewhere.example/";
			// A BackURL off the site is answered 400 with no redirect, and the UserToken cookie
			// differs afterwards from the one login set.
			Assert.Equal(400, browser.Get(outside).Status);
			Assert.Null(browser.Location);
			Assert.NotEqual(token, browser.Cookie("UserToken"));

			Browser returning = WithToken(browser).Get(Entry("SP000001"));
			// Holding only the cookie, the visitor gets SPUserProfile instead, whose value (after
			// the first '=') is an SP token ValidateSPToken accepts.
			Assert.StartsWith(Site + "index.aspx?SPUserProfile=", returning.Location);
			UserInfo user;
			Assert.True(new TokenManager().ValidateSPToken(HttpUtility.UrlDecode(returning.Location.Substring(returning.Location.IndexOf('=') + 1)), out user));
			Assert.Equal("10001", user.UserID);
			Assert.Equal(400, WithToken(browser).Get(outside).Status);

			browser.Get(Site + "logout.aspx");
			// After logout the cookie is empty or gone, and the entry page sends the visitor back
			// to login.
			Assert.Equal("", browser.Cookie("UserToken") ?? "");
			Assert.StartsWith(Site + "login.aspx", new Uri(new Uri(Site), browser.Get(Entry("SP000001")).Location).ToString());
		}

		[Fact]
		public void PageHandshakeGoesThroughTheValidationService()
		{
			Browser browser = new Browser().Get(Site + "member.aspx");
			// apikey matches the "apikey" configuration value; security is issued fresh for this
			// request.
			Assert.StartsWith("http://127.0.0.1:8081/ServiceValidate.aspx?apikey=example&security=", browser.Location);
			string validate = browser.Location;
			Assert.Contains("name=\"un\"", browser.Get(validate).Body);

			// Once un is supplied, the service redirects to syn.aspx with pass=true and the
			// HashEncoding of the security value it issued.
			browser.Get(validate + "&un=alice");
			string security = HttpUtility.ParseQueryString(new Uri(validate).Query)["security"];
			Assert.Equal(Site + "syn.aspx?un=alice&pass=true&security=" + HttpUtility.UrlEncode(Assistant.HashEncoding(security)), browser.Location);
			browser.Get(browser.Location);
			Assert.Equal("/member.aspx", browser.Location);
			Assert.Contains("<span id=\"user\">alice</span>", browser.Get(Site + "member.aspx").Body);

			// A syn request whose security does not match the one this browser was issued is
			// rejected, and member.aspx still redirects (302).
			Browser other = new Browser().Get(Site + "member.aspx").Get(Site + "syn.aspx?un=mallory&pass=true&security=1O2O");
			Assert.Contains("数据不一致错误！", other.Body);
			Assert.Equal(302, other.Get(Site + "member.aspx").Status);
			// syn.aspx without parameters sends the visitor to index.aspx.
			Assert.Equal("/index.aspx", new Uri(new Uri(Site), new Browser().Get(Site + "syn.aspx").Location).AbsolutePath);
		}

		[Fact]
		public void TimersBringNewSPsAndKeysIntoTheSite()
		{
			Browser browser = WithToken(LoggedIn()).Get(Entry("SP000005"));
			// SP000005 is not yet in the database, so its profile parameter is empty.
			Assert.Equal(Site + "index.aspx?SPUserProfile=", browser.Location);

			TestDatabase.Execute("insert into ServiceProvider (SPID, SPName) values ('SP000005', 'timer'); "
				+ "insert into SpKeyHistory (SPID, CommunicationKey, KeyStatus) values ('SP000005', '6C1E3A5B7D9F0824E6A8C0B2D4F61357A9B1C3D5E7F90246', '0'); "
				+ "insert into Subscription (UserId, ServiceID, ServiceItemID, SPID, StartTime, EndTime) values (10001, 'SP0000050001', '05', 'SP000005', '2024-01-01', '2034-01-01')");
			try
			{
				// Only the keys are reloaded here; the loop polls until the site's own timers have
				// picked up the new SP and subscription.
				KeyManager.UpdateSPKEYS(null, null);
				UserInfo user = null;
				// Polls at most 40 times at 500 ms, about 20 seconds, stopping once a token with a
				// non-empty profile arrives.
				for (int i = 0; i < 40 && (user == null || user.UserProfile == ""); i++)
				{
					Thread.Sleep(500);
					// Strips the "index.aspx?SPUserProfile=" prefix, whose length comes from the
					// first response, leaving the token or an empty string.
					string token = WithToken(LoggedIn()).Get(Entry("SP000005")).Location.Substring(browser.Location.Length);
					if (token != "")
						Assert.True(new TokenManager().ValidateSPToken(HttpUtility.UrlDecode(token), out user));
				}
				Assert.NotNull(user);
				Assert.StartsWith("ServiceID=SP0000050001;ServiceItemID=05;", user.UserProfile);
			}
			finally
			{
				// Runs even when the test fails, so no later test sees SP000005 or its key.
				TestDatabase.Execute("delete from Subscription where SPID = 'SP000005'; delete from SpKeyHistory where SPID = 'SP000005'; delete from ServiceProvider where SPID = 'SP000005'");
				KeyManager.UpdateSPKEYS(null, null);
			}
		}
	}
}
