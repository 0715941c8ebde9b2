/*
 * Static helpers for pages: text width counting and trimming where characters above code 256 count
 * as two, percentage and date formatting, date and month checks that send an alert script and end
 * the response on failure, and DataSet loading through SqlDataAdapter with the connection closed
 * afterwards.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Text.RegularExpressions;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB
{
	/// <summary>
	/// Common 的摘要说明。
	/// </summary>
	public class Common
		{
			public Common() 
			{

			}
				
			/// <summary>
			/// Counts width as cnlength does and stops once the count reaches size, keeping the
			/// character that reaches or passes it; with size 3, two wide characters are both
			/// returned, width 4.
			/// </summary>
			public static string strleft(string str,int size)
			{
				System.Text.StringBuilder tmpstr=new System.Text.StringBuilder();
				int cnlength=0;
				for(int i=0;i<str.Length;i++)
				{
					if (str[i]>256) cnlength=cnlength+2;else cnlength=cnlength+1;
					tmpstr.Append(str[i]);
					if(cnlength>=size)break;
				}
				return tmpstr.ToString();
			}
			public static string GetPercent(string a,string b)
			{
				// Rounds a/b to two decimals of a percent: a=1, b=3 gives 3333.33+0.5, truncated
				// to 3333, then "33.33%".
				return Convert.ToString((int)((Convert.ToDouble(a))/(Convert.ToDouble(b))*10000+0.5)/100d)+"%";
			}

			public static int cnlength(string str)
			{
				int cnlength=0;
				for(int i=0;i<str.Length;i++)
					//GB2312汉字双字节
					if (str[i]>256) cnlength=cnlength+2;else cnlength=cnlength+1;
				return cnlength;
			}
			/// <summary>
			/// Each alertmesg method writes a script that shows mesg, then ends the response, so
			/// code after the call does not run.
			/// </summary>
			public static void alertmesg_back(string mesg)
			{
				HttpContext context=HttpContext.Current;
				context.Response.Write("<Script Language='JavaScript'>alert('"+mesg+"');history.go(-1);</Script>");
				context.Response.End();
			}
			public static void alertmesg_close(string mesg)
			{
				HttpContext context=HttpContext.Current;
				context.Response.Write("<Script Language='JavaScript'>alert('"+mesg+"');window.close();</Script>");
				context.Response.End();
			}
			
			public static void alertmesg_reloadparent_close(string mesg)
			{
				HttpContext context=HttpContext.Current;
				context.Response.Write("<Script Language='JavaScript'>alert('"+mesg+"');window.opener.location.reload();window.close();</Script>");
				context.Response.End();
			}
			public static void alertmesg_goto(string mesg,string url)
			{
				HttpContext context=HttpContext.Current;
				context.Response.Write("<Script Language='JavaScript'>alert('"+mesg+"');location.href='"+url+"';</Script>");
				context.Response.End();
			}
			public static void alertmesg_parentgoto(string mesg,string url)
			{
				HttpContext context=HttpContext.Current;
				context.Response.Write("<Script Language='JavaScript'>alert('"+mesg+"');parent.location.replace('"+url+"');</Script>");
				context.Response.End();
			}
			
			/// <summary>
			/// Parses with the current culture and returns year-month-day with month and day padded
			/// to two digits.
			/// </summary>
			public static string GetTimeStr(string oldtime)
			{
				string time;
				DateTime t=Convert.ToDateTime(oldtime);
				time=t.Year.ToString()+"-";
				if(t.Month.ToString().Length==1)time+="0"+t.Month.ToString()+"-";else time+=t.Month.ToString()+"-";
				if(t.Day.ToString().Length==1)time+="0"+t.Day.ToString();else time+=t.Day.ToString();
				return time;
			}
			/// <summary>
			/// Uses local time as year/month/day hour:minute:second on a 24-hour clock, every part
			/// but the year padded to two digits.
			/// </summary>
			public static string GetNow()
			{
				string time;
				DateTime t=DateTime.Now ;
				time=t.Year.ToString()+"/";
				if(t.Month.ToString().Length==1)time+="0"+t.Month.ToString()+"/";else time+=t.Month.ToString()+"/";
				if(t.Day.ToString().Length==1)time+="0"+t.Day.ToString()+" ";else time+=t.Day.ToString()+" ";
				if(t.Hour.ToString().Length==1)time+="0"+t.Hour.ToString()+":";else time+=t.Hour.ToString()+":";
				if(t.Minute.ToString().Length==1)time+="0"+t.Minute.ToString()+":";else time+=t.Minute.ToString()+":";
				if(t.Second.ToString().Length==1)time+="0"+t.Second.ToString();else time+=t.Second.ToString();
				return time;
			}
			/// <summary>
			/// Returns the text before the first space, or the whole string when there is none.
			/// </summary>
			public static string GetDate(string t)
			{
				string time;
				string[] tmpstr=t.Split(' ');
				time=tmpstr[0];
				return time;
			}
			/// <summary>
			/// Relies on alertmesg_back ending the response, so callers continue only with a
			/// parsable value.
			/// </summary>
			public static void CheckDateTime(string s,string msg)
			{
				try
				{
					Convert.ToDateTime(s);
				}
				catch
				{
					alertmesg_back(msg);
				}
			}
			public static bool valCheckDateTime(string s)
			{
				try
				{
					Convert.ToDateTime(s);
					return true;
				}
				catch
				{
					return false;
				}
			}
			/// <summary>
			/// Returns 1970-01-01 when s cannot be parsed.
			/// </summary>
			public static DateTime GetDateTime(string s)
			{
				DateTime s1=new DateTime(1970,1,1);
				try
				{
					s1=Convert.ToDateTime(s);
				}
				catch
				{
				}
				return s1;
			}
			/// <summary>
			/// Accepts exactly four digits, a hyphen and a month from 01 to 12; month 00, month 13
			/// or a single-digit month fail.
			/// </summary>
			public static void CheckMonth(string s,string msg)
			{
				// patrern 1:\d{4}-0[1-9] 表示匹配2000-01 到 2000-09 
				// patrern 2:\d{4}-1[0-2] 表示匹配2000-10 到 2000-12 
				if(Regex.Match(s,@"^\d{4}-0[1-9]$",RegexOptions.IgnoreCase).Success ||Regex.Match(s,@"^\d{4}-1[0-2]$",RegexOptions.IgnoreCase).Success)
					return ;
				else
					alertmesg_back(msg);
			}
			public static DataSet GetDataSet(string sql,string dbconn)
			{
				SqlConnection conn=new SqlConnection(dbconn);
				SqlDataAdapter da=new SqlDataAdapter(sql,conn);
				DataSet ds= new DataSet();
				try
				{
					// Fill opens the closed connection itself, and the finally closes it even if
					// Fill throws.
					da.Fill(ds);
				}
				finally
				{
					if(conn.State!=ConnectionState.Closed)conn.Close();
				}
				return ds;
			}
		public static DataSet GetDataSet(SqlCommand cmd)
		{
			
			SqlDataAdapter da=new SqlDataAdapter(cmd);
			DataSet ds= new DataSet();
			try
			{
				da.Fill(ds);
			}
			finally
			{
				// Closes the command's connection afterwards whether or not the caller opened it,
				// so a caller reusing it must open it again.
				if(cmd.Connection!=null && cmd.Connection.State!=ConnectionState.Closed)cmd.Connection.Close();
			}
			return ds;
		}
	}

}
