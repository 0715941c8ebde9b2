/*
 * Runs the data layer against a test database that is loaded before each test: the cached SP list
 * and its refresh, province lookups, and Common.GetDataSet over SQL text or a prepared command.
 * Rows that a test inserts are deleted in a finally block. The cached list is then refreshed
 * again, so later tests see only the seeded data.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Microsoft.ZJVNET.CommonFunction.SSOLIB.Data;
using Xunit;

namespace SSOLib.Tests
{
	public class DataTests
	{
		public DataTests()
		{
			TestDatabase.Load();
		}

		[Fact]
		public void LocalSPListKnowsTheSPsAndRefreshesOnTheTimer()
		{
			Assert.True(LocalSPList.ValidateLocalSP("SP000001"));
			// SP000009 is not seeded, and blank or null IDs are rejected.
			Assert.False(LocalSPList.ValidateLocalSP("SP000009"));
			Assert.False(LocalSPList.ValidateLocalSP(" "));
			Assert.False(LocalSPList.ValidateLocalSP(null));
			Assert.Contains("SP000003", LocalSPList.GetLocalSPList().ToArray());

			TestDatabase.Execute("insert into ServiceProvider (SPID, SPName) values ('SP000009', 'new')");
			try
			{
				// The cache is not re-read on each call. The new row appears only after
				// UpdateLocalSPList, the timer handler, which is called here with a null sender
				// and null args.
				Assert.False(LocalSPList.ValidateLocalSP("SP000009"));
				LocalSPList.UpdateLocalSPList(null, null);
				Assert.True(LocalSPList.ValidateLocalSP("SP000009"));

				// a request checking an SPID while the timer refreshes the list
				int misses = 0;
				bool refreshing = true;
				// A second thread keeps validating a seeded SPID while the main thread refreshes
				// twenty times. Any false answer during a swap counts as a miss.
				Thread request = new Thread(() => { while (Volatile.Read(ref refreshing)) if (!LocalSPList.ValidateLocalSP("SP000001")) misses++; });
				request.Start();
				for (int i = 0; i < 20; i++) LocalSPList.UpdateLocalSPList(null, null);
				// The volatile write makes sure the worker's loop sees the stop flag.
				Volatile.Write(ref refreshing, false);
				request.Join();
				Assert.Equal(0, misses);
			}
			finally
			{
				TestDatabase.Execute("delete from ServiceProvider where SPID = 'SP000009'");
				// Refreshing after the delete keeps the removed SP out of the cache for other
				// tests.
				LocalSPList.UpdateLocalSPList(null, null);
			}
		}

		[Fact]
		public void ProvinceDataComesInTheProvinceTable()
		{
			ProvinceDataAccessor accessor = new ProvinceDataAccessor();
			DataTable all = accessor.GetProvinceData().Tables[ProvinceData.TABLE_Province];
			// Two provinces are seeded, and the rows come back in the DataSet table named by
			// TABLE_Province.
			Assert.Equal(2, all.Rows.Count);
			Assert.Equal("http://127.0.0.1:8081/sh11.asmx", all.Rows[0][ProvinceData.FIELD_InterfaceV11URL]);

			DataTable one = accessor.GetAssignedProvince("ZJ").Tables[ProvinceData.TABLE_Province];
			Assert.Equal(1, one.Rows.Count);
			Assert.Equal("浙江", one.Rows[0][ProvinceData.FIELD_ProvinceName]);
			// An unknown province code gives an empty table rather than a missing one.
			Assert.Equal(0, accessor.GetAssignedProvince("XX").Tables[ProvinceData.TABLE_Province].Rows.Count);
		}

		[Fact]
		public void GetDataSetRunsTextAndCommandsAndReportsErrors()
		{
			DataSet set = Common.GetDataSet("select SPID, SPName from ServiceProvider where ProvinceID = 'ZJ' order by SPID", TestDatabase.ConnectionString);
			Assert.Equal(3, set.Tables[0].Rows.Count);
			Assert.Equal("浙江影视", set.Tables[0].Rows[0]["SPName"]);

			SqlCommand command = new SqlCommand("select NickName from [User] where UserAccount = @account", new SqlConnection(TestDatabase.ConnectionString));
			command.Parameters.Add("@account", SqlDbType.VarChar, 65).Value = "alice@zj.chinavnet.com";
			set = Common.GetDataSet(command);
			Assert.Equal("小丽", set.Tables[0].Rows[0][0]);
			// GetDataSet leaves the command's connection closed after it fills the set.
			Assert.Equal(ConnectionState.Closed, command.Connection.State);

			Assert.Throws<SqlException>(() => Common.GetDataSet("select * from NoSuchTable", TestDatabase.ConnectionString));
			// Bad SQL surfaces as SqlException, and a command with no connection fails with
			// InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => Common.GetDataSet(new SqlCommand("select 1")));
		}
	}
}
