using System.Data;
using System.Data.SqlClient;
using System.IO;
using Microsoft.ZJVNET.CommonFunction.SSOLIB;

namespace SSOLib.Tests
{
	/// <summary>
	/// The database the tests share, reached as the library reaches it: SqlClient through the SQL Server stand-in.
	/// </summary>
	public static class TestDatabase
	{
		public static readonly string ConnectionString;
		static bool loaded;

		static TestDatabase()
		{
			WebContext.Init();
			ConnectionString = Assistant.GetConfigString("DBConnectionStr");
		}

		/// <summary>
		/// Loads TestData.sql once per run and has the library read its keys and SP list again.
		/// </summary>
		public static void Load()
		{
			if (loaded) return;
			Execute(File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TestData.sql")));
			KeyManager.UpdateSPKEYS(null, null);
			LocalSPList.UpdateLocalSPList(null, null);
			loaded = true;
		}

		public static int Execute(string sql)
		{
			using (SqlConnection connection = new SqlConnection(ConnectionString))
			{
				connection.Open();
				return new SqlCommand(sql, connection).ExecuteNonQuery();
			}
		}

		public static object Scalar(string sql)
		{
			using (SqlConnection connection = new SqlConnection(ConnectionString))
			{
				connection.Open();
				return new SqlCommand(sql, connection).ExecuteScalar();
			}
		}
	}
}
