/*
 * Checks how users, profiles and account types are read from the shared test database. Profiles
 * are looked up by SPID or by a province code such as "SH", as strings, DataSets or
 * account/user-ID lookups. Roaming and broadband logins return the bound user and that province's
 * profile. CheckOldUser migrates an old password hash once, and the classification calls read band
 * and user types. Entry rebuilds one profile entry in the library's text form so the expected
 * strings follow the data's own times.
 */
using System;
using System.Data;
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Microsoft.ZJVNET.CommonFunction.SSOLIB.Data;
using Xunit;

namespace SSOLib.Tests
{
	public class UserTests
	{
		readonly TokenManager tm;

		public UserTests()
		{
			TestDatabase.Load();
			tm = new TokenManager();
		}

		string Entry(string ServiceID, string ServiceItemID, DateTime StartTime, DateTime EndTime)
		{
			// Times are written as ticks since 1970 via the token manager's own conversion, so the
			// expected text matches whatever unit it uses.
			return "ServiceID=" + ServiceID + ";ServiceItemID=" + ServiceItemID + ";StartTime=" + tm.getTicksSince1970_1_1_0(StartTime.Ticks)
				+ ";EndTime=" + tm.getTicksSince1970_1_1_0(EndTime.Ticks);
		}

		[Fact]
		public void ProfilesAreReadBySPAndBySender()
		{
			// Several subscriptions at one SP are joined by ',' in row order; an entry with an
			// empty ServiceItemID is still listed.
			string atSP = Entry("SP0000010001", "01", new DateTime(2024, 1, 1), new DateTime(2030, 12, 31))
				+ "," + Entry("SP0000010002", "", new DateTime(2024, 6, 1), new DateTime(2031, 6, 1));
			string forSH = Entry("SP0000030001", "07", new DateTime(2024, 1, 1), new DateTime(2030, 1, 1));
			Assert.Equal(atSP, tm.GetProfileString("10001", "SP000001"));
			Assert.Equal(atSP, AuthorizationAndLogon.GetSPUserProfileBySPID("10001", "SP000001"));
			// A user with no subscription at the SP gets an empty string, not null.
			Assert.Equal("", tm.GetProfileString("10001", "SP000002"));
			// GetUserProfileString keys on a province code rather than an SPID.
			Assert.Equal(forSH, tm.GetUserProfileString("10001", "SH"));

			// The DataSet variants return the same rows in the same order, with EndTime as a
			// DateTime and the province in ProvinceID.
			DataTable rows = tm.GetProfileDateSet("10001", "SP000001").Tables[UserProfileData.TABLE_UserProfile];
			Assert.Equal(2, rows.Rows.Count);
			Assert.Equal(new DateTime(2031, 6, 1), rows.Rows[1][UserProfileData.FIELD_EndTime]);
			Assert.Equal("ZJ", rows.Rows[0][UserProfileData.FIELD_ProvinceID]);
			rows = tm.GetUserProfileDateSet("10001", "SH").Tables[UserProfileData.TABLE_UserProfile];
			Assert.Equal("SP0000030001", rows.Rows[0][UserProfileData.FIELD_ServiceID]);

			string userID, nickName, profile, desc;
			// The by-account lookup also returns the user ID; the by-user-ID lookup returns the
			// rest.
			Assert.True(tm.GetUserProfileStringByAccount("alice@zj.chinavnet.com", "SH", out userID, out nickName, out profile, out desc));
			Assert.Equal(new[] { "10001", "小丽", forSH, "成功获取用户信息" }, new[] { userID, nickName, profile, desc });
			Assert.True(tm.GetUserProfileStringByUserID("10001", "SH", out nickName, out profile, out desc));
			Assert.Equal(new[] { "小丽", forSH, "成功获取用户信息" }, new[] { nickName, profile, desc });
			// A known user with no profile still succeeds, with a description that says the
			// profile is missing.
			Assert.True(tm.GetUserProfileStringByUserID("10003", "SH", out nickName, out profile, out desc));
			Assert.Equal("成功获取用户信息,但获取没有UserProfile信息!", desc);
			Assert.False(tm.GetUserProfileStringByAccount("nobody@zj.chinavnet.com", "SH", out userID, out nickName, out profile, out desc));
			Assert.False(tm.GetUserProfileStringByUserID("99999", "SH", out nickName, out profile, out desc));
		}

		[Fact]
		public void RoamingRequestsFromAnotherProvinceGetThatProvincesProfile()
		{
			string userID, nickName, profile, desc;
			// Roaming login returns 0 on success and the profile for the requesting province.
			Assert.Equal(0, AuthorizationAndLogon.RoamLoginAndAuthorization("SH", "alice@zj.chinavnet.com", "alice-pw", out userID, out nickName, out profile, out desc));
			Assert.Equal(new[] { "10001", "小丽", tm.GetUserProfileString("10001", "SH") }, new[] { userID, nickName, profile });
			Assert.StartsWith("ServiceID=SP0000030001;", profile);
			Assert.Equal(profile, AuthorizationAndLogon.GetUserProfile("10001", "SH"));

			// A wrong password returns -2 with the password error text.
			Assert.Equal(-2, AuthorizationAndLogon.RoamLoginAndAuthorization("SH", "alice@zj.chinavnet.com", "wrong", out userID, out nickName, out profile, out desc));
			Assert.Equal("密码错误", desc);
			// Result 1 means the user was verified but the SP profile could not be built.
			Assert.Equal(1, tm.GetLocalUserProfile("dave@zj.chinavnet.com", "dave-pw", "SH", out userID, out nickName, out profile, out desc));
			Assert.Equal("用户验证成功,但是生成用户SPUserProfile的时候出现错误！", desc);
		}

		[Fact]
		public void BroadbandAccountsLogInWithTheBoundUser()
		{
			string account, password, userID, nickName, profile, authType, paymentAuthType, desc;
			// The broadband account resolves to its bound login account, with the password
			// returned in EncryptPassword form.
			Assert.True(AuthorizationAndLogon.BroadBandLoginAndAuthorization("zjbb0001", "SH", out account, out password, out userID, out nickName, out profile, out desc));
			Assert.Equal(new[] { "carol@zj.chinavnet.com", Cryptogram.EncryptPassword("carol-pw"), "10002", "卡罗", "成功获取用户信息" },
				new[] { account, password, userID, nickName, desc });
			Assert.StartsWith("ServiceID=SP0000030002;ServiceItemID=08;", profile);

			// This overload adds the auth type and payment auth type.
			Assert.True(AuthorizationAndLogon.BroadBandLoginAndAuthorization("zjbb0001", "SH", out account, out password, out userID, out nickName, out profile, out authType, out paymentAuthType, out desc));
			Assert.Equal(new[] { "10002", "01", "02" }, new[] { userID, authType, paymentAuthType });
			Assert.True(AuthorizationAndLogon.BroadBandLoginAndAuthorization("zjbb0001", "SH", out userID, out nickName, out profile, out desc));
			Assert.Equal("10002", userID);

			// A bound user with no profile still succeeds, with an empty profile.
			Assert.True(AuthorizationAndLogon.BroadBandLoginAndAuthorization("zjbb0002", "SH", out userID, out nickName, out profile, out desc));
			Assert.Equal(new[] { "10003", "", "成功获取用户信息,但获取没有UserProfile信息!" }, new[] { userID, profile, desc });
			// This account counts as a ZJ band account but not an engross account, and broadband
			// login fails for it.
			Assert.False(AuthorizationAndLogon.BroadBandLoginAndAuthorization("zjbb0003", "SH", out userID, out nickName, out profile, out desc));
		}

		[Fact]
		public void OldPasswordsAreMigratedOnce()
		{
			string desc;
			// Reads the stored password column fresh on each call, so the test sees each change.
			Func<object> stored = () => TestDatabase.Scalar("select EncryptedPassword from [User] where UserId = 10004");
			Assert.False(AuthorizationAndLogon.CheckOldUser("eve@zj.chinavnet.com", "wrong"));
			Assert.False(AuthorizationAndLogon.CheckOldUser("nobody@zj.chinavnet.com", "eve-pw"));
			// Failed checks leave the old hash form untouched.
			Assert.Equal(Cryptogram.ComputeHashString("eve-pw"), stored());

			// A correct old password is rewritten in EncryptPassword form and logged once. Load
			// runs once per process, so the change lasts for the rest of the run.
			Assert.True(AuthorizationAndLogon.CheckOldUser("eve@zj.chinavnet.com", "eve-pw"));
			Assert.Equal(Cryptogram.EncryptPassword("eve-pw"), stored());
			Assert.Equal(1L, TestDatabase.Scalar("select count(*) from OldUserMigrationLog where UserId = 10004"));
			// Gives the login call an HttpContext.Current with a session.
			new WebContext();
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization("eve@zj.chinavnet.com", "eve-pw", out desc));

			// A second check fails and adds no log row, so the migration happens only once.
			Assert.False(AuthorizationAndLogon.CheckOldUser("eve@zj.chinavnet.com", "eve-pw"));
			Assert.Equal(Cryptogram.EncryptPassword("eve-pw"), stored());
			Assert.Equal(1L, TestDatabase.Scalar("select count(*) from OldUserMigrationLog where UserId = 10004"));
		}

		[Fact]
		public void AccountsAreClassifiedFromTheDatabase()
		{
			Assert.True(AuthorizationAndLogon.IsZJBandAccount("zjbb0003"));
			Assert.False(AuthorizationAndLogon.IsZJBandAccount("shbb0001"));
			Assert.True(AuthorizationAndLogon.IsEngrossBandAccount("zjbb0001"));
			Assert.False(AuthorizationAndLogon.IsEngrossBandAccount("zjbb0003"));

			int result;
			string desc;
			// GetUserType returns "02" with result 0 for this account; an unknown account gets ""
			// and -1.
			Assert.Equal("02", AuthorizationAndLogon.GetUserType("carol@zj.chinavnet.com", out result, out desc));
			Assert.Equal(0, result);
			Assert.Equal("宽带绑定用户", desc);
			Assert.Equal("", AuthorizationAndLogon.GetUserType("nobody@zj.chinavnet.com", out result, out desc));
			Assert.Equal(-1, result);

			Assert.Equal("02", tm.GetUserTypeByUserID("10002"));
			Assert.Equal("00", tm.GetUserTypeByUserID("10003"));
			// An unknown user ID reads as "00", the same type as a known plain user.
			Assert.Equal("00", tm.GetUserTypeByUserID("99999"));
		}
	}
}
