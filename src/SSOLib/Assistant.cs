/*
 * Produces the random security token for the sign-on handshake and reads values from appSettings.
 * GetSecurity feeds GetRandomValue's decimal text into HashEncoding. The page bases keep that
 * token in session and compare a second HashEncoding of it with the value returned.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace SSOLib
{
	/// <summary>
	/// 授权操作模块
	/// </summary>
	public class Assistant
	{
      
		/// <summary>
		/// 获取随机数
		/// </summary>
		/// <returns></returns>
		public static string GetSecurity()
		{
			return Assistant.HashEncoding (Assistant.GetRandomValue());
		}

		/// <summary>
		/// 获取随机数
		/// </summary>
		/// <returns></returns>
		public static string GetRandomValue()
		{
			byte[] _buf = new byte[4];
			using (RNGCryptoServiceProvider _Rng = new RNGCryptoServiceProvider())
			{
				_Rng.GetBytes(_buf);
			}
			// Masking the sign bit gives 0 to int.MaxValue, and the modulo plus 1 maps that to
			// 1..2147483646; for example, a masked 2147483646 becomes 0 and then 1.
			int _value = (BitConverter.ToInt32(_buf, 0) & int.MaxValue) % (int.MaxValue - 1) + 1;
			return _value.ToString();
		}

		/// <summary>
		/// 对字符串做 HASH 编码
		/// </summary>
		/// <param name="Security"></param>
		/// <returns></returns>
		public static string  HashEncoding (string Security)
		{
			UnicodeEncoding _Unicode=new UnicodeEncoding();
			Byte[] _RndSrc=null;
			Byte[] _arrayHash =null;

			_RndSrc=_Unicode.GetBytes(Security);

			// 对随机数进行 SHA512 Hash 计算
			SHA512Managed _SHA512= new SHA512Managed();
			_arrayHash = _SHA512.ComputeHash(_RndSrc);
 
			Security="";

			foreach (Byte _item in _arrayHash)
			{
				// Each of the 64 SHA-512 bytes is written in decimal followed by "O", so byte 7
				// gives "7O" and byte 255 gives "255O".
				Security = Security + _item +"O";
                
			}

			return Security;
		}


		/// <summary>
		/// 从配置文档中获取参数
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string GetConfigString(string key)
		{
			return ConfigurationSettings.AppSettings[key];
		}

		/// <summary>
		/// 从配置文档中获取参数，按照参数的类型进行转换
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static bool GetConfigBool(string key)
		{
			// A missing, empty or non-boolean setting yields false.
			bool Rtn = false;
			string svalue = GetConfigString (key);

			if (svalue !=null && string.Empty!=svalue)
			{
				try
				{
					Rtn = bool.Parse (svalue);
				}
				catch (FormatException)
				{
				}
			}
			return Rtn;
		}
	}
}
