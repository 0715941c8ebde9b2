/*
 * A test HTTP client that sends a GET, or a UTF-8 form POST when form is given. It keeps cookies
 * across calls in one container and records the status, Location header and body of the last
 * response. Each call returns the same instance, so a request and the reading of its results can
 * be chained.
 */
using System.IO;
using System.Net;
using System.Text;

namespace SSOLib.Tests
{
	/// <summary>
	/// A visitor of the example site: keeps its cookies and follows no redirect by itself.
	/// </summary>
	public class Browser
	{
		public readonly CookieContainer Cookies = new CookieContainer();
		public int Status;
		public string Location;
		public string Body;

		public Browser Get(string url, string form = null)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.AllowAutoRedirect = false;
			request.CookieContainer = Cookies;
			if (form != null)
			{
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				byte[] data = Encoding.UTF8.GetBytes(form);
				using (Stream body = request.GetRequestStream()) body.Write(data, 0, data.Length);
			}
			HttpWebResponse response;
			try { response = (HttpWebResponse)request.GetResponse(); }
			catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
			using (response)
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				Status = (int)response.StatusCode;
				Location = response.Headers["Location"];
				Body = reader.ReadToEnd();
			}
			return this;
		}

		public string Cookie(string name)
		{
			Cookie cookie = Cookies.GetCookies(new System.Uri("http://127.0.0.1:8080/"))[name];
			return cookie == null ? null : cookie.Value;
		}
	}
}
