/*
 * Writes one login row to the UserActionLog table with the user ID, a three-character action code,
 * the client IP as the description, and the current local time. Each call builds its own
 * connection from the DBConnectionStr app setting and runs one parameterized insert. Any exception
 * thrown while opening or executing is caught and dropped, and the finally block closes the
 * connection, so a failed insert does not reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB
{
    public class UserActionLogger
    {
        /// <summary>
        /// Read once when the class is first used and shared by both overloads.
        /// </summary>
        private static String dbConnectionStr = ConfigurationSettings.AppSettings["DBConnectionStr"];
		/// <summary>
		/// Action code written by the two-argument overload.
		/// </summary>
		private const String ACTION_CODE_LOGIN = "001";
		public UserActionLogger()
		{
		}

		/// <summary>
		/// Logs a login under the fixed code "001".
		/// </summary>
		public static void LogUserLoginRecord(String userId,String userIP)
		{
			SqlConnection sqlConn = new SqlConnection(dbConnectionStr);

			SqlCommand sqlComm = new SqlCommand("INSERT INTO UserActionLog(UserID, ActionCode, Description, LogTime) VALUES(@userId, @actionCode, @description, @logTime)",sqlConn);
			try
			{
				sqlConn.Open();

				// The declared sizes bound each value: up to 11 characters of user ID, a
				// 3-character code, and up to 500 characters of IP text.
				sqlComm.Parameters.Add("@userId",SqlDbType.Char,11).Value = userId;
				sqlComm.Parameters.Add("@actionCode",SqlDbType.Char,3).Value = ACTION_CODE_LOGIN;
				sqlComm.Parameters.Add("@description",SqlDbType.VarChar,500).Value = userIP;
				// No type or size is given, so the parameter type is inferred from the DateTime,
				// and the time comes from this machine's clock, not the database server's.
				sqlComm.Parameters.Add("@logTime",DateTime.Now);

				sqlComm.ExecuteNonQuery();
			}
			catch(Exception)
			{
			}
			finally
			{
				// Runs whether the insert succeeded or threw, and calling Close on a connection
				// that never opened does not throw.
				sqlConn.Close();
			}
		}
		/// <summary>
		/// Same insert, but the caller supplies the action code, bound as Char(3), in place of
		/// "001".
		/// </summary>
		public static void LogUserLoginRecord(String LoginSource, String userId,String userIP)
		{
			SqlConnection sqlConn = new SqlConnection(dbConnectionStr);

			SqlCommand sqlComm = new SqlCommand("INSERT INTO UserActionLog(UserID, ActionCode, Description, LogTime) VALUES(@userId, @actionCode, @description, @logTime)",sqlConn);
			try
			{
				sqlConn.Open();

				sqlComm.Parameters.Add("@userId",SqlDbType.Char,11).Value = userId;
				sqlComm.Parameters.Add("@actionCode",SqlDbType.Char,3).Value = LoginSource;
				sqlComm.Parameters.Add("@description",SqlDbType.VarChar,500).Value = userIP;
				sqlComm.Parameters.Add("@logTime",DateTime.Now);

				sqlComm.ExecuteNonQuery();
			}
			catch(Exception)
			{
			}
			finally
			{
				sqlConn.Close();
			}
		}
    }
}
