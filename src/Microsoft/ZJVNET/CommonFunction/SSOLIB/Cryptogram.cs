/*
 * Static helpers that encrypt and decrypt byte arrays with Triple DES, hash strings, and convert
 * between UTF-8, Base64 and hexadecimal text. Encrypt and Decrypt share Transform, which always
 * uses CBC with PKCS7 padding, so data encrypted here must be decrypted with the same key and IV.
 * Strings enter the hashes and the key derivation as UTF-8 bytes. No state is kept between calls.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB
{
	/// <summary>
	/// 加解密工具：3DES（24字节密钥、8字节IV），摘要，编码转换。
	/// </summary>
	public class Cryptogram
	{
		/// <summary>
		/// 用3DES加密，成功返回true
		/// </summary>
		public static bool Encrypt(byte[] key, byte[] iv, byte[] data, out byte[] result)
		{
			return Transform(true, key, iv, data, out result);
		}

		/// <summary>
		/// 用3DES解密，密钥不对或数据损坏时返回false
		/// </summary>
		public static bool Decrypt(byte[] key, byte[] iv, byte[] data, out byte[] result)
		{
			return Transform(false, key, iv, data, out result);
		}

		/// <summary>
		/// An exception thrown inside the try becomes false with a null result. This covers a key
		/// or IV of the wrong size, null data, and a padding failure on decrypt. Callers must check
		/// the return value rather than catch.
		/// </summary>
		private static bool Transform(bool encrypt, byte[] key, byte[] iv, byte[] data, out byte[] result)
		{
			result = null;
			try
			{
				using (TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider())
				{
					des.Mode = CipherMode.CBC;
					des.Padding = PaddingMode.PKCS7;
					ICryptoTransform transform = encrypt ? des.CreateEncryptor(key, iv) : des.CreateDecryptor(key, iv);
					using (transform)
						result = transform.TransformFinalBlock(data, 0, data.Length);
				}
				return true;
			}
			catch (Exception)
			{
				result = null;
				return false;
			}
		}

		public static string ToBase64String(byte[] data)
		{
			return Convert.ToBase64String(data);
		}

		public static byte[] FromBase64String(string data)
		{
			return Convert.FromBase64String(data);
		}

		public static byte[] ConvertStringToByteArray(string data)
		{
			return Encoding.UTF8.GetBytes(data);
		}

		public static string ConvertByteArrayToString(byte[] data)
		{
			return Encoding.UTF8.GetString(data);
		}

		/// <summary>
		/// 摘要：SHA1的十六进制串（40个字符，不含$;,=）
		/// </summary>
		public static string ComputeHashString(string data)
		{
			using (SHA1 sha = SHA1.Create())
				return ByteArrayToHexString(sha.ComputeHash(ConvertStringToByteArray(data)));
		}

		/// <summary>
		/// 新的密码存储形式：SHA256的Base64串（44个字符）
		/// </summary>
		public static string EncryptPassword(string password)
		{
			using (SHA256 sha = SHA256.Create())
				return ToBase64String(sha.ComputeHash(ConvertStringToByteArray(password)));
		}

		public static string UrlEncode(string data)
		{
			return HttpUtility.UrlEncode(data);
		}

		/// <summary>
		/// 生成新的随机3DES密钥（24字节）
		/// </summary>
		public static byte[] GenerateKey()
		{
			using (TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider())
			{
				des.KeySize = 192;
				des.GenerateKey();
				return des.Key;
			}
		}

		/// <summary>
		/// 由字符串导出固定的3DES密钥（24字节），同一字符串总是得到同一密钥
		/// </summary>
		public static byte[] GenerateKey(string seed)
		{
			byte[] key = new byte[24];
			using (SHA256 sha = SHA256.Create())
				Array.Copy(sha.ComputeHash(ConvertStringToByteArray(seed)), key, 24);
			return key;
		}

		public static byte[] HexStringToByteArray(string hex)
		{
			// An odd length drops the last digit: "ABC" gives one byte, 0xAB. A pair that is not
			// hex throws FormatException.
			byte[] result = new byte[hex.Length / 2];
			for (int i = 0; i < result.Length; i++)
				result[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
			return result;
		}

		public static string ByteArrayToHexString(byte[] data)
		{
			StringBuilder hex = new StringBuilder(data.Length * 2);
			foreach (byte b in data)
				hex.Append(b.ToString("X2"));
			return hex.ToString();
		}
	}
}
