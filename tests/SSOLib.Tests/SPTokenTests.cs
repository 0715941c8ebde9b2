/*
 * Exercises the token manager's service-provider (SP) messages against the shared test database,
 * from both sides. The tests generate tokens, requests and responses and check that validation
 * reads back the same user, fields and descriptions. They also check that garbled, expired or
 * keyless input is refused. Open plays the receiving SP: it URL-decodes the message, takes the
 * SPID before the first '$', decrypts the rest with that SP's key and splits the plaintext on '$'.
 * The constructor loads the data once per run, and each test gets its own TokenManager.
 */
using System.Collections;
using System.Web;
using Microsoft.ZJVNET.CommonFunction.ErrorHandling;
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Xunit;

namespace SSOLib.Tests
{
	public class SPTokenTests
	{
		/// <summary>
		/// The round trip expects UserProfile back exactly as given, so this string must survive
		/// the token unchanged.
		/// </summary>
		const string Profile = "ServiceID=SP0000010001;ServiceItemID=01;StartTime=1;EndTime=2";
		readonly TokenManager tm;

		public SPTokenTests()
		{
			TestDatabase.Load();
			tm = new TokenManager();
		}

		static UserInfo Carol()
		{
			// Builds a fresh instance on every call, so a test that sets AuthType or ErrorDesc on
			// its copy changes no other test's user.
			return new UserInfo("carol@zj.chinavnet.com", "10002", "卡罗", 0, Profile, new ArrayList(), "", 0, "");
		}

		// what an SP does with a message from the center: split off its SPID, decrypt the rest with its key
		static string[] Open(string message, string SPID)
		{
			// parts[0] is the SPID in clear; parts[1] is the Base64 ciphertext, which holds no
			// '$'.
			string[] parts = HttpUtility.UrlDecode(message).Split('$');
			Assert.Equal(SPID, parts[0]);
			byte[] plain;
			Assert.True(Cryptogram.Decrypt(KeyManager.GetSPKEY(SPID), KeyManager.SPIV, Cryptogram.FromBase64String(parts[1]), out plain));
			// Decryption must succeed before the plaintext fields are split, so a wrong SP key
			// fails the assertion above rather than returning junk fields.
			return Cryptogram.ConvertByteArrayToString(plain).Split('$');
		}

		[Fact]
		public void SPTokenCarriesTheUserToTheSP()
		{
			string token;
			UserInfo user;
			Assert.True(tm.GenerateSPToken(Carol(), "SP000001", out token));
			// Generated tokens come URL-encoded, while ValidateSPToken takes the decoded form.
			Assert.True(tm.ValidateSPToken(HttpUtility.UrlDecode(token), out user));
			Assert.Equal("10002", user.UserID);
			Assert.Equal("卡罗", user.NickName);
			Assert.Equal(Profile, user.UserProfile);
			// ExpireTime uses the same since-1970 tick unit as getTicksSince1970_1_1_0, and here
			// must lie after the current moment.
			Assert.True(user.ExpireTime > tm.getTicksSince1970_1_1_0(System.DateTime.Now.Ticks));

			// SP000002 is in CanGetAccountSPList and SPRightInvokeLogin: it gets the account and the user type
			Assert.True(tm.GenerateSPToken(Carol(), "SP000002", out token));
			Assert.True(tm.ValidateSPToken(HttpUtility.UrlDecode(token), out user));
			// For this SP the nickname becomes account + "*" + user type; "02" is the type
			// GetUserType reports for this account.
			Assert.Equal("carol@zj.chinavnet.com*02", user.NickName);
		}

		[Fact]
		public void SPTokenIsRefusedWhenGarbledExpiredOrWithoutKey()
		{
			UserInfo user;
			// A block that does not decrypt to a sealed token is refused with Result -1 on a
			// non-null user.
			Assert.False(tm.ValidateSPToken("SP000001$" + Cryptogram.ToBase64String(new byte[16]), out user));
			Assert.Equal(-1, user.Result);

			// Sealed just as a real token is: the fields, then '$' and the hash of those fields,
			// encrypted with the SP's key. The time fields 1 and 2 lie long past, so validation
			// refuses the token and, unlike the garbled case, leaves user null.
			string content = "0$10002$卡罗$1$2$" + Profile;
			byte[] sealedContent;
			Cryptogram.Encrypt(KeyManager.GetSPKEY("SP000001"), KeyManager.SPIV,
				Cryptogram.ConvertStringToByteArray(content + "$" + Cryptogram.ComputeHashString(content)), out sealedContent);
			Assert.False(tm.ValidateSPToken("SP000001$" + Cryptogram.ToBase64String(sealedContent), out user));
			Assert.Null(user);

			string token;
			// An SP with no key gets no token, and validating for it throws DVAPException -22
			// instead of returning false.
			Assert.False(tm.GenerateSPToken(Carol(), "SP000009", out token));
			DVAPException e = Assert.Throws<DVAPException>(() => tm.ValidateSPToken("SP000009$AAAA", out user));
			Assert.Equal(-22, e.ExceptionID);
		}

		[Fact]
		public void SPRequestsRoundTripAndSPsCanReadTheCentersMessages()
		{
			string request, desc;
			ArrayList data;
			Assert.True(tm.GenSPRequest(new ArrayList { "SP000003", "10001", "查询" }, out request, out desc));
			// The request comes back as the same ordered list of fields, with the success
			// description.
			Assert.True(tm.ValidateSPRequest(HttpUtility.UrlDecode(request), out data, out desc));
			Assert.Equal(new ArrayList { "SP000003", "10001", "查询" }, data);
			Assert.Equal("成功", desc);
			// An unknown SP here yields false with the SPID named in desc, not an exception.
			Assert.False(tm.ValidateSPRequest("SP000009$AAAA", out data, out desc));
			Assert.Contains("SP000009", desc);

			Assert.True(tm.GenSPTokenRequest("SP000001", "http://sp.example/back.aspx", out request));
			string[] fields = Open(request, "SP000001");
			Assert.Equal("http://sp.example/back.aspx", fields[0]);
			// The third field is the hash of the first two joined by '$', so the SP can check the
			// BackURL was not altered.
			Assert.Equal(Cryptogram.ComputeHashString(fields[0] + "$" + fields[1]), fields[2]);

			string guid, ydt, response;
			System.DateTime start;
			UserInfo user = Carol();
			user.AuthType = "01";
			user.ErrorDesc = "登录成功";
			Assert.True(tm.GenerateSPGUIDResponse(user, "SP000001", out guid, out ydt, out start, out response));
			fields = Open(response, "SP000001");
			// The fields are result, start ticks, GUID, auth type and description; the check value
			// after them covers only the first three fields.
			Assert.Equal(new[] { "0", tm.getTicksSince1970_1_1_0(start.Ticks).ToString(), guid, "1", "登录成功" }, new[] { fields[0], fields[1], fields[2], fields[3], fields[4] });
			Assert.Equal(Cryptogram.ComputeHashString(fields[0] + "$" + fields[1] + "$" + fields[2]), fields[5]);
			// The overload taking explicit values also returns false when the SP has no key.
			Assert.False(tm.GenerateSPGUIDResponse(-1, "失败", 5, "g", "0", "SP000009", out response));
		}
	}
}
