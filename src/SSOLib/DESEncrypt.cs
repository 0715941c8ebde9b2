/*
 * Encrypts and decrypts strings with DES and carries the ciphertext as uppercase hex text. Both
 * directions derive key and IV the same way, so Decrypt must be given the same key string that
 * Encrypt used. The one-argument overloads supply a fixed default key. Text is converted with
 * Encoding.Default on both sides, so non-ASCII text round-trips only under the same system code
 * page.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Web.Security;

namespace SSOLib
{
	/// <summary>
	/// 用DES加密解密字符串
	/// </summary>
	public class DESEncrypt
	{
        /// <summary>
        /// 构造函数
        /// </summary>
		public DESEncrypt()
		{
		}
		/// <summary>
		/// 使用缺省密钥字符串加密
		/// </summary>
		/// <param name="Text"></param>
		/// <returns></returns>
		public static string Encrypt(string Text)
		{
			return Encrypt(Text, "YOUR_DES_KEY");
		}
		/// <summary>
		/// 使用给定密钥字符串加密
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="sKey"></param>
		/// <returns></returns>
		public static string Encrypt(string Text, string sKey)
		{
			//DES加密服务提供程序
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			//存储加密后数据的内存区
			MemoryStream mStream = new MemoryStream();
			//设置加密函数的输入内容
			byte[] inputByteArray = Encoding.Default.GetBytes(Text);
			//设置加密密钥
			des.Key = Encoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0,8));
			// The key string is MD5-hashed to hex, and its first 8 characters, taken as ASCII,
			// serve as both the 8-byte DES key and the IV.
			des.IV = Encoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0,8));
			//设置加密解密流
			CryptoStream cStream = new CryptoStream(mStream, des.CreateEncryptor(), CryptoStreamMode.Write);
			//按照加密解密流输入内容，得到加密结果
			cStream.Write(inputByteArray, 0, inputByteArray.Length);
			// This writes the padded last block into mStream; without it the final block would be
			// missing from the output.
			cStream.FlushFinalBlock();
			//返回加密后的字符串
			StringBuilder ret = new StringBuilder();
			foreach (byte b in mStream.ToArray())
			{
				// Each byte becomes two uppercase hex digits, e.g. 10 gives "0A", which Decrypt
				// parses back in pairs.
				ret.AppendFormat("{0:X2}", b);
			}
			return ret.ToString();
		}
		/// <summary>
		/// 解密数据
		/// </summary>
		/// <param name="Text"></param>
		/// <returns></returns>
		public static string Decrypt(string Text)
		{
			return Decrypt(Text, "YOUR_DES_KEY");
		}
		/// <summary>
		///解密数据
		/// </summary>
		/// <param name="Text"></param>
		/// <param name="sKey"></param>
		/// <returns></returns>
		public static string Decrypt(string Text, string sKey)
		{
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			int len;
			// Hex digits are read back in pairs, so an odd trailing character is ignored.
			len = Text.Length / 2;
			byte[] inputByteArray = new byte[len];
			int x,i;
			for (x = 0; x < len; x++)
			{
				i = Convert.ToInt32(Text.Substring(x * 2, 2), 16);
				inputByteArray[x] = (byte)i;
			}
			des.Key = Encoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0,8));
			des.IV = Encoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0,8));
			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
			cs.Write(inputByteArray, 0, inputByteArray.Length);
			cs.FlushFinalBlock();
			return Encoding.Default.GetString(ms.ToArray());
		}
	}
}
