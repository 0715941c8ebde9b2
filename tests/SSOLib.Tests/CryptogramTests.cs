/*
 * Checks Cryptogram's key generation, its symmetric encrypt and decrypt round trip, the hex
 * conversions, the digests and the URL encoding. WebContext.Init runs before each test.
 */
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Xunit;

namespace SSOLib.Tests
{
	public class CryptogramTests
	{
		public CryptogramTests()
		{
			WebContext.Init();
		}

		/// <summary>
		/// Fixed 8-byte IV shared by every encryption in this class; a decrypt must use the same IV
		/// as its encrypt.
		/// </summary>
		static readonly byte[] Iv = { 1, 2, 3, 4, 5, 6, 7, 8 };

		[Fact]
		public void KeysDecryptOnlyWhatTheyEncrypted()
		{
			byte[] key = Cryptogram.GenerateKey(), other = Cryptogram.GenerateKey(), plain, result;
			// Random keys are 24 bytes long. Keys built from the same seed string repeat, and
			// different seeds give different keys.
			Assert.Equal(24, key.Length);
			Assert.NotEqual(key, other);
			Assert.Equal(Cryptogram.GenerateKey("vnetkey"), Cryptogram.GenerateKey("vnetkey"));
			Assert.NotEqual(Cryptogram.GenerateKey("vnetkey"), Cryptogram.GenerateKey("vnetkey2"));

			Assert.True(Cryptogram.Encrypt(key, Iv, Cryptogram.ConvertStringToByteArray("NickName=小明;a=b"), out result));
			Assert.True(Cryptogram.Decrypt(key, Iv, result, out plain));
			Assert.Equal("NickName=小明;a=b", Cryptogram.ConvertByteArrayToString(plain));
			// A wrong key, or a ciphertext too short to be valid, makes Decrypt return false
			// instead of throwing.
			Assert.False(Cryptogram.Decrypt(other, Iv, result, out plain));
			Assert.False(Cryptogram.Decrypt(key, Iv, new byte[] { 1, 2, 3 }, out plain));

			Assert.Equal(key, Cryptogram.HexStringToByteArray(Cryptogram.ByteArrayToHexString(key)));
			// There are two hex digits per byte, so 24 bytes give 48 characters.
			Assert.Equal(48, Cryptogram.ByteArrayToHexString(key).Length);
		}

		[Fact]
		public void DigestsFitTheTokensAndThePasswordColumn()
		{
			string hash = Cryptogram.ComputeHashString("10001alice@zj.chinavnet.com");
			Assert.Equal(hash, Cryptogram.ComputeHashString("10001alice@zj.chinavnet.com"));
			// Characters used as separators in token text must not appear in the digest.
			Assert.DoesNotMatch("[$;,=]", hash);

			string oldPassword = Cryptogram.ComputeHashString("secret"), newPassword = Cryptogram.EncryptPassword("secret");
			Assert.NotEqual(oldPassword, newPassword);
			Assert.Equal(newPassword, Cryptogram.EncryptPassword("secret"));
			// Both the old and the new password forms must fit a 50-character column.
			Assert.True(oldPassword.Length <= 50 && newPassword.Length <= 50);
			// $, +, / and = are percent-encoded with lowercase hex digits.
			Assert.Equal("SP000001%24a%2bb%2fc%3d", Cryptogram.UrlEncode("SP000001$a+b/c="));
		}
	}
}
