/*
 * Builds URLs by appending or replacing a URL-encoded query parameter.
 */
using System;
using System.Web;
using System.Web.UI;

namespace SSOLib
{
	public class UrlOper
	{
		/// <summary>
		/// url Param Op
		/// </summary>
		/// <param name="url"></param>
		/// <param name="paramName"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string AddParam (string url,string paramName,string value)
		{
			// Uri is used only to detect an existing query, so url must be absolute; the value is
			// encoded, but paramName is appended as given.
			Uri UrlObj = new Uri(url);
			if (string.IsNullOrEmpty(UrlObj.Query))
			{
                value = HttpContext.Current.Server.UrlEncode(value);
                return url + "?" + paramName + "=" + value;
			}
			else
			{
                value = HttpContext.Current.Server.UrlEncode(value);
				return url + "&" + paramName + "=" + value;
			}
		}

		/// <summary>
		/// url Param Update
		/// </summary>
		/// <param name="url"></param>
		/// <param name="paramName"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string UpdateParam(string url,string paramName,string value)
		{
			string _ParamPrefix = paramName+"=";
			value = HttpUtility.UrlEncode(value);
			//找到参数开始处（?或&之后），没有该参数时附加到末尾
			int iParamStart = url.IndexOf("?"+_ParamPrefix);
			if (iParamStart==-1) iParamStart = url.IndexOf("&"+_ParamPrefix);
			// An absent parameter is appended after ? or &, depending on whether the URL already
			// has a query.
			if (iParamStart==-1) return url + (url.IndexOf("?")==-1 ? "?" : "&") + _ParamPrefix + value;
			int iValueStart = iParamStart+1+_ParamPrefix.Length;
			// 找是否有结束符
			int iEndStart = url.IndexOf ("&",iValueStart);
			if (iEndStart==-1)
			{
				// With no following &, everything from after the = to the end of the URL is
				// replaced.
				url = url.Remove(iValueStart,url.Length-iValueStart);
				url = url + value;
				return url;
			}
			else
			{
				// The old value runs up to the next &. For example, in ...?a=1&b=2, replacing a
				// with x removes 1 and inserts x, giving ...?a=x&b=2.
				url = url.Remove(iValueStart,iEndStart-iValueStart);
				url = url.Insert(iValueStart,value);
				return url;
			}
		}
	}
}
