/*
 * xUnit tests of three account helpers of AuthorizationAndLogon: picking one service's entries out
 * of a profile string, recognising Zhejiang accounts, and cutting their domain. xUnit creates a
 * new instance for each test, so the constructor runs WebContext.Init before every test.
 */
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Xunit;

namespace SSOLib.Tests
{
	public class AccountTests
	{
		public AccountTests()
		{
			WebContext.Init();
		}

		[Fact]
		public void GetSPProfileFromUserProfileKeepsOnlyTheEntriesOfThatSP()
		{
			string profile = "ServiceID=SP0000010001;ServiceItemID=1;StartTime=1;EndTime=2,"
				+ "ServiceID=SP0000020001;ServiceItemID=;StartTime=1;EndTime=2,"
				+ "ServiceID=SP0000010002;ServiceItemID=2;StartTime=3;EndTime=4";

			// Entries are separated by commas. The prefix SP000001 matches both SP0000010001 and
			// SP0000010002 and drops the SP0000020001 entry, and the kept entries stay in their
			// original order.
			Assert.Equal("ServiceID=SP0000010001;ServiceItemID=1;StartTime=1;EndTime=2,ServiceID=SP0000010002;ServiceItemID=2;StartTime=3;EndTime=4",
				AuthorizationAndLogon.GetSPProfileFromUserProfile(profile, "SP000001"));
			Assert.Equal("", AuthorizationAndLogon.GetSPProfileFromUserProfile(profile, "SP000009"));
			Assert.Equal("", AuthorizationAndLogon.GetSPProfileFromUserProfile("", "SP000001"));
			Assert.Equal("", AuthorizationAndLogon.GetSPProfileFromUserProfile(profile, null));
		}

		[Fact]
		public void IsZJUserTellsZhejiangAccounts()
		{
			Assert.True(AuthorizationAndLogon.IsZJUser("alice@zj.chinavnet.com"));
			// Together these cases show that the check ignores case and does not depend on what
			// follows zj in the domain.
			Assert.True(AuthorizationAndLogon.IsZJUser("alice@ZJ.example"));
			Assert.False(AuthorizationAndLogon.IsZJUser("bob@sh.chinavnet.com"));
			Assert.False(AuthorizationAndLogon.IsZJUser("carol@chinavnet.com"));
			Assert.False(AuthorizationAndLogon.IsZJUser("alice"));
			Assert.False(AuthorizationAndLogon.IsZJUser(""));
		}

		[Fact]
		public void SplitUserAccountCutsTheZhejiangDomain()
		{
			string account;
			AuthorizationAndLogon.SplitUserAccount("alice@zj.chinavnet.com", out account);
			Assert.Equal("alice", account);
			AuthorizationAndLogon.SplitUserAccount("bob@sh.chinavnet.com", out account);
			Assert.Equal("bob@sh.chinavnet.com", account);
			AuthorizationAndLogon.SplitUserAccount("", out account);
			Assert.Equal("", account);
		}
	}
}
