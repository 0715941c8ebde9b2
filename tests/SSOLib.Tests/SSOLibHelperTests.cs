/*
 * Checks the helper classes: DES string encryption, URL parameter editing, configuration reads and
 * the "O"-separated security hashes. The constructor calls WebContext.Init so the System.Web
 * configuration setup runs before any helper touches System.Web.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace SSOLib.Tests
{
	public class SSOLibHelperTests
	{
		public SSOLibHelperTests()
		{
			WebContext.Init();
		}

		[Fact]
		public void DESEncryptRoundTrips()
		{
			string secret = DESEncrypt.Encrypt("用户 alice@zj");
			// Ciphertext is rendered as pairs of upper-case hex digits, even for non-ASCII input.
			Assert.Matches("^([0-9A-F]{2})+$", secret);
			Assert.Equal("用户 alice@zj", DESEncrypt.Decrypt(secret));

			// With an explicit key the ciphertext differs from the default-key one, and decryption
			// needs that same key.
			string keyed = DESEncrypt.Encrypt("alice", "another key");
			Assert.NotEqual(DESEncrypt.Encrypt("alice"), keyed);
			Assert.Equal("alice", DESEncrypt.Decrypt(keyed, "another key"));
		}

		[Fact]
		public void UrlOperAddsAndUpdatesParameters()
		{
			// Sets HttpContext.Current before UrlOper runs.
			new WebContext();
			// Values are URL-encoded: space becomes '+' and '&' becomes %26. '?' or '&' is chosen
			// by whether a query already exists.
			Assert.Equal("http://127.0.0.1/a.aspx?apikey=k+1", UrlOper.AddParam("http://127.0.0.1/a.aspx", "apikey", "k 1"));
			Assert.Equal("http://127.0.0.1/a.aspx?x=1&security=1O2O%26", UrlOper.AddParam("http://127.0.0.1/a.aspx?x=1", "security", "1O2O&"));

			// UpdateParam replaces an existing value in place and keeps the order, and appends the
			// parameter when it is absent.
			Assert.Equal("a.aspx?un=bob&pass=true", UrlOper.UpdateParam("a.aspx?un=alice&pass=true", "un", "bob"));
			Assert.Equal("a.aspx?un=alice&pass=false", UrlOper.UpdateParam("a.aspx?un=alice&pass=true", "pass", "false"));
			Assert.Equal("a.aspx?fun=1&un=bob", UrlOper.UpdateParam("a.aspx?fun=1", "un", "bob"));
			Assert.Equal("a.aspx?un=bob", UrlOper.UpdateParam("a.aspx", "un", "bob"));
		}

		[Fact]
		public void AssistantReadsConfigAndHashes()
		{
			Assert.Equal("example", Assistant.GetConfigString("apikey"));
			Assert.Null(Assistant.GetConfigString("NoSuchKey"));
			Assert.True(Assistant.GetConfigBool("TestFlag"));
			// A value that is not a boolean reads as false, the same as a missing key.
			Assert.False(Assistant.GetConfigBool("apikey"));
			Assert.False(Assistant.GetConfigBool("NoSuchKey"));

			string hash = Assistant.HashEncoding("12345");
			Assert.Equal(hash, Assistant.HashEncoding("12345"));
			// The hash is 64 groups, each closed by an "O", so it depends on the input but not its
			// length.
			Assert.Equal(64, Regex.Matches(hash, "O").Count);
			Assert.NotEqual(hash, Assistant.HashEncoding("12346"));
			Assert.Matches("^([0-9]+O){64}$", Assistant.GetSecurity());
			Assert.NotEqual(Assistant.GetSecurity(), Assistant.GetSecurity());
		}
	}
}
