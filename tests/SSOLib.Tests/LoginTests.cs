/*
 * Drives AuthorizationAndLogon against the test database and a fake web context through its entry
 * points: site logins, portal logins, authorization by UserInfo, token validation, SP-list updates
 * and logout. A successful site login is checked by AssertLoggedIn. It reads back the session, the
 * UserToken cookie and the SP token, which it validates through TokenManager. Each login that
 * needs a clean session creates a new WebContext first. Login counts are read from UserActionLog
 * by user and action code. The expected cookie prefix comes from the current central key ID in the
 * database.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using Microsoft.ZJVNET.CommonFunction.ErrorHandling;
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Xunit;

namespace SSOLib.Tests
{
	public class LoginTests
	{
		const string Alice = "alice@zj.chinavnet.com";

		public LoginTests()
		{
			TestDatabase.Load();
		}

		/// <summary>
		/// Counts UserActionLog rows for one user and action code. Code 001 is also written by
		/// other tests, so callers compare counts taken before and after.
		/// </summary>
		static int LoginRecords(string UserID, string ActionCode)
		{
			return Convert.ToInt32(TestDatabase.Scalar("select count(*) from UserActionLog where UserID = '" + UserID + "' and ActionCode = '" + ActionCode + "'"));
		}

		/// <summary>
		/// Returns the ID of the current central key, which the UserToken cookie carries after its
		/// prefix.
		/// </summary>
		static string CurrentSecretID()
		{
			string id;
			KeyManager.ReadVnetKEYfromDB(out id);
			return id;
		}

		// the session, the cookie and the SP token that a site login leaves behind
		static void AssertLoggedIn(WebContext web, string SPToken)
		{
			// Expects the profile that TokenManager builds for user 10001 at SP000001.
			AssertLoggedIn(web, SPToken, new TokenManager().GetProfileString("10001", "SP000001"));
		}

		static void AssertLoggedIn(WebContext web, string SPToken, string SPProfile)
		{
			Assert.Equal("10001", web.Session["UserID"]);
			Assert.Equal(Alice, web.Session["UserAccount"]);
			Assert.Equal("小丽", web.Session["NickName"]);
			Assert.Equal(new ArrayList { "SP000001" }, web.Session["SPList"]);
			Assert.Equal("SP000001", web.Session["SPID"]);
			Assert.Equal(SPToken, web.Session["SPToken"]);
			// The cookie value must start with UserToken:, the current key ID and a colon.
			Assert.StartsWith("UserToken:" + CurrentSecretID() + ":", web.Cookie("UserToken").Value);
			Assert.Equal("127.0.0.1", web.Cookie("UserToken").Domain);

			UserInfo user;
			// The SP token comes back URL-encoded, so it is decoded before validation.
			Assert.True(new TokenManager().ValidateSPToken(HttpUtility.UrlDecode(SPToken), out user));
			Assert.Equal("10001", user.UserID);
			Assert.Equal(SPProfile, user.UserProfile);
		}

		[Fact]
		public void SiteLoginFillsSessionCookieAndSPTokenAndLogsTheLogin()
		{
			string token, desc, userid;
			int records = LoginRecords("10001", "001");

			WebContext web = new WebContext();
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization(Alice, "alice-pw", "SP000001", out token, out desc));
			// On success, desc joins the message and the user ID with a $.
			Assert.Equal("登陆成功$10001", desc);
			AssertLoggedIn(web, token);

			web = new WebContext();
			// The overload with two auth-type arguments fills the same session and logs another
			// 001 record.
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization(Alice, "alice-pw", "01", "02", "SP000001", out token, out desc));
			AssertLoggedIn(web, token);
			Assert.Equal(records + 2, LoginRecords("10001", "001"));

			web = new WebContext();
			// A leading action code is logged instead of 001, so the two W01 logins below are
			// counted absolutely rather than by difference.
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization("W01", Alice, "alice-pw", "SP000001", out token, out desc));
			AssertLoggedIn(web, token);
			web = new WebContext();
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization("W01", Alice, "alice-pw", "01", "02", "SP000001", out token, out desc));
			AssertLoggedIn(web, token);
			Assert.Equal(2, LoginRecords("10001", "W01"));

			// With no HTTP context, the overload that takes a client address still logs in. It
			// returns the user ID in its own out parameter, leaves it out of desc, and logs the
			// address as the Description.
			HttpContext.Current = null;
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization("W02", Alice, "alice-pw", "01", "02", "SP000001", "10.1.2.3", out userid, out token, out desc));
			Assert.Equal("10001", userid);
			Assert.Equal("登陆成功", desc);
			Assert.Equal(1L, TestDatabase.Scalar("select count(*) from UserActionLog where ActionCode = 'W02' and Description = '10.1.2.3'"));
		}

		[Fact]
		public void FailedLoginsReturnTheProceduresResultOrMinusOne()
		{
			string token, desc;
			WebContext web = new WebContext();
			// A wrong password returns the procedure's -2, an empty token, and no session values.
			Assert.Equal(-2, AuthorizationAndLogon.LoginAndAuthorization(Alice, "wrong", "SP000001", out token, out desc));
			Assert.Equal("密码错误", desc);
			Assert.Equal("", token);
			Assert.Null(web.Session["UserID"]);

			Assert.Equal(-1, AuthorizationAndLogon.LoginAndAuthorization("nobody@zj.chinavnet.com", "x", "01", "02", "SP000001", out token, out desc));
			Assert.Equal("用户不存在", desc);
			// An empty account gives -1 with a different message from an unknown account.
			Assert.Equal(-1, AuthorizationAndLogon.LoginAndAuthorization("", "x", "SP000001", out token, out desc));
			Assert.Equal("不存在这个用户!", desc);
			Assert.Equal(-2, AuthorizationAndLogon.LoginAndAuthorization("W01", Alice, "wrong", out desc));
		}

		[Fact]
		public void PortalLoginsFillSessionAndCookieWithoutAnSP()
		{
			string desc;
			int records = LoginRecords("10001", "001");
			WebContext web = new WebContext();
			// Portal logins take no SP. The SP list is empty and no SP token is stored, but the
			// UserToken cookie is still written.
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization(Alice, "alice-pw", out desc));
			Assert.Equal("认证成功", desc);
			Assert.Equal("10001", web.Session["UserID"]);
			Assert.Equal("小丽", web.Session["NickName"]);
			Assert.Empty((ArrayList)web.Session["SPList"]);
			Assert.Null(web.Session["SPToken"]);
			Assert.StartsWith("UserToken:" + CurrentSecretID() + ":", web.Cookie("UserToken").Value);

			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization(Alice, "alice-pw", "01", "02", out desc));
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization("W03", Alice, "alice-pw", out desc));
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization("W03", Alice, "alice-pw", "01", "02", out desc));
			// Only the two logins without an action code add 001 records; the W03 logins are
			// counted under their own code.
			Assert.Equal(records + 2, LoginRecords("10001", "001"));
			Assert.Equal(2, LoginRecords("10001", "W03"));
			Assert.Equal(-2, AuthorizationAndLogon.LoginAndAuthorization(Alice, "wrong", out desc));
			Assert.Equal("密码错误", desc);
		}

		[Fact]
		public void AuthorizationByUserInfoLogsInAResolvedUserToItsFirstSP()
		{
			string token, desc;
			WebContext web = new WebContext();
			// The user is already resolved and carries its own profile string and SP list. The SP
			// token must carry that profile rather than one looked up for the user.
			UserInfo alice = new UserInfo(Alice, "10001", "小丽", 0, "ServiceID=SP0000010009", new ArrayList { "SP000001" }, "", 0, "");
			Assert.Equal(0, AuthorizationAndLogon.AuthorizationByUserInfo(alice, out token, out desc));
			Assert.Equal("成功获取授权", desc);
			AssertLoggedIn(web, token, "ServiceID=SP0000010009");

			// A null user gets -1 and the same message as an empty account.
			Assert.Equal(-1, AuthorizationAndLogon.AuthorizationByUserInfo(null, out token, out desc));
			Assert.Equal("不存在这个用户!", desc);
		}

		[Fact]
		public void UserTokensValidateAndRenewTheSession()
		{
			string token, desc, spToken, authType, paymentAuthType;
			UserInfo user;
			new WebContext();
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization("carol@zj.chinavnet.com", "carol-pw", "01", "02", "SP000003", out token, out desc));
			// The cookie value from this login is presented again in a new session below.
			string userToken = HttpContext.Current.Response.Cookies["UserToken"].Value;

			WebContext web = new WebContext();
			// Validating at SP000001 rebuilds the session, stores a new SP token and rewrites the
			// cookie, but the SP list keeps only SP000003.
			Assert.True(AuthorizationAndLogon.ValidateUserToken(userToken, "SP000001", out spToken));
			Assert.Equal("10002", web.Session["UserID"]);
			Assert.Equal(new ArrayList { "SP000003" }, web.Session["SPList"]);  // carol has no profile at SP000001
			Assert.Equal(spToken, web.Session["SPToken"]);
			Assert.NotEqual(userToken, web.Cookie("UserToken").Value);
			web.Session["SPToken"] = "from the session";
			// Once the session holds an SP token, that token is returned and the token argument is
			// not used.
			Assert.True(AuthorizationAndLogon.ValidateUserToken("not even read", "SP000001", out spToken));
			Assert.Equal("from the session", spToken);

			Assert.True(AuthorizationAndLogon.ValidateUserToken(userToken, "SP000003", out user));
			Assert.Equal("carol@zj.chinavnet.com", user.UserAccount);
			Assert.Equal("10002", user.UserID);
			Assert.Equal("卡罗", user.NickName);
			Assert.Equal(new TokenManager().GetProfileString("10002", "SP000003"), user.UserProfile);

			web = new WebContext();
			// The widest overload also returns the two auth types given at login.
			Assert.True(AuthorizationAndLogon.ValidateUserToken(userToken, "SP000003", out user, out authType, out paymentAuthType, out spToken));
			Assert.Equal("01", authType);
			Assert.Equal("02", paymentAuthType);
			Assert.Equal(spToken, web.Session["SPToken"]);

			TokenManager tm = new TokenManager();
			Assert.True(tm.ValidateVNetToken(userToken, "SP000003", out user));
			Assert.StartsWith("UserToken:", user.UserToken);
			Assert.Equal("验证成功", user.ErrorDesc);
			Assert.True(tm.ValidateVNetToken_GetExpireTime(userToken, "SP000003", out user));
			Assert.Equal("02", user.PaymentAuthType);
			// The remaining lifetime is worked out on the same scale as ExpireTime. The window
			// below 1,800,000 allows for the time spent since the login.
			long expire = user.ExpireTime - tm.getTicksSince1970_1_1_0(DateTime.Now.Ticks);
			Assert.InRange(expire, 1700 * 1000L, 1800 * 1000L);
		}

		[Fact]
		public void UserTokensOutliveAKeyReplacementButNotGarbling()
		{
			string token, desc, id;
			UserInfo user;
			TokenManager tm = new TokenManager();
			new WebContext();
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization(Alice, "alice-pw", "SP000001", out token, out desc));
			string userToken = HttpContext.Current.Response.Cookies["UserToken"].Value;

			KeyManager.ReadVnetKEYfromDB(out id);
			// The central key is replaced. A token made under the old key must still validate, and
			// the token reissued for it carries the new key ID.
			Assert.True(KeyManager.ReplaceVNetKEYtoDB("ZX", DateTime.Now, "L" + DateTime.Now.ToString("mmssf"),
				Cryptogram.ByteArrayToHexString(KeyManager.GenerateVnetKEY()), "01", DateTime.Now.AddHours(1)));
			Assert.NotEqual(id, CurrentSecretID());
			Assert.True(tm.ValidateVNetToken(userToken, "SP000001", out user));
			Assert.Equal("10001", user.UserID);
			Assert.StartsWith("UserToken:" + CurrentSecretID() + ":", user.UserToken);
			Assert.True(tm.ValidateVNetToken_GetExpireTime(userToken, "SP000001", out user));

			string prefix = "UserToken:" + CurrentSecretID() + ":";
			// A well-formed token whose body is 32 zero bytes in base64 fails with false. Text
			// that is not base64 throws DVAPException.
			Assert.False(tm.ValidateVNetToken(prefix + Cryptogram.ToBase64String(new byte[32]), "SP000001", out user));
			Assert.Throws<DVAPException>(() => AuthorizationAndLogon.ValidateUserToken(prefix + "#garbled#", "SP000001", out user));
		}

		[Fact]
		public void UpdateSPIDAddsTheSiteToTheListAndTheCookie()
		{
			string token, desc;
			UserInfo user;
			WebContext web = new WebContext();
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization(Alice, "alice-pw", "SP000001", out token, out desc));
			string before = web.Cookie("UserToken").Value;

			// Adding an SP appends it to the session list and reissues the cookie with the longer
			// list. Adding the same SP again leaves the list at two entries.
			Assert.True(AuthorizationAndLogon.UpdateSPID("SP000003"));
			Assert.Equal(new ArrayList { "SP000001", "SP000003" }, web.Session["SPList"]);
			Assert.NotEqual(before, web.Cookie("UserToken").Value);
			Assert.True(new TokenManager().ValidateVNetToken(web.Cookie("UserToken").Value, "", out user));
			Assert.Equal(new ArrayList { "SP000001", "SP000003" }, user.SPList);
			Assert.True(AuthorizationAndLogon.UpdateSPID("SP000003"));
			Assert.Equal(2, ((ArrayList)web.Session["SPList"]).Count);

			// A list already at 30 entries drops its first entry to make room. SP100000 goes,
			// SP100001 moves to the front and SP000001 lands last. The list in the session is
			// changed in place.
			ArrayList full = new ArrayList();
			for (int i = 0; i < 30; i++) full.Add("SP1000" + i.ToString("00"));
			web.Session["SPList"] = full;
			Assert.True(AuthorizationAndLogon.UpdateSPID("SP000001"));
			Assert.Equal(30, full.Count);
			Assert.Equal("SP100001", full[0]);
			Assert.Equal("SP000001", full[29]);

			web.Session["SPList"] = null;
			// With no SP list in the session, UpdateSPID returns false.
			Assert.False(AuthorizationAndLogon.UpdateSPID("SP000001"));
		}

		[Fact]
		public void LogoutExpiresTheCookiesAndClearsTheSession()
		{
			string token, desc;
			new WebContext();
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization(Alice, "alice-pw", "SP000001", out token, out desc));
			HttpSessionState session = HttpContext.Current.Session;

			WebContext web = new WebContext();
			// Copies the logged-in session into a new context, so Logout acts on the session that
			// web exposes to the assertions.
			foreach (string key in session.Keys) web.Session[key] = session[key];
			Assert.True(AuthorizationAndLogon.Logout());
			Assert.Empty(web.Session);
			foreach (string name in new[] { "UserToken", "UserAccount" })
			{
				Assert.Equal("", web.Cookie(name).Value);
				Assert.Equal("127.0.0.1", web.Cookie(name).Domain);
				// Both cookies are overwritten with empty values on the same domain, with an
				// expiry more than four years back.
				Assert.True(web.Cookie(name).Expires < DateTime.Now.AddYears(-4));
			}
		}
	}
}
