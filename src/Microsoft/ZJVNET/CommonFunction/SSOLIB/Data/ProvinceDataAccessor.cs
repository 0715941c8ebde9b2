/*
 * Loads province rows from SQL Server stored procedures into a ProvinceData. Both public methods
 * read the DBConnectionStr app setting, build a stored-procedure command and hand it to
 * FillProvinceData, which opens the connection, fills the Province table and closes the connection
 * again. A failure while opening or filling yields null rather than an exception, so callers must
 * check the result.
 */
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB.Data
{
	/// <summary>
    /// ProvinceDataAccessor 
	/// </summary>
	public class ProvinceDataAccessor
	{	
		public ProvinceDataAccessor()
		{
		}

		/// <summary>
		/// 获取省份数据
		/// </summary>
		/// <returns></returns>
	
		public ProvinceData  GetProvinceData()
		{
			string connectString = ConfigurationSettings.AppSettings["DBConnectionStr"];
			SqlCommand cmd = new SqlCommand("dbo.up_sso_GetProvinceDataV11");
			cmd.CommandType = CommandType.StoredProcedure;

			return FillProvinceData(cmd, connectString);
		}

        /// <summary>
        /// 获取指定省份
        /// </summary>
        /// <param name="provinceID"></param>
        /// <returns></returns>
        public ProvinceData GetAssignedProvince(string provinceID)
        {
            string connectString = ConfigurationSettings.AppSettings["DBConnectionStr"];
            SqlCommand cmd = new SqlCommand("dbo.up_spp_getpartprovince");
            cmd.CommandType = CommandType.StoredProcedure;
            // The ID is sent as a VarChar parameter of size 2.
            cmd.Parameters.Add("@provinceID", SqlDbType.VarChar, 2).Value = provinceID;

            return FillProvinceData(cmd, connectString);
        }

		private ProvinceData FillProvinceData(SqlCommand cmd, string connectString)
		{
			SqlConnection myConnection = new SqlConnection(connectString);
			cmd.Connection = myConnection;

			ProvinceData provinceData = new ProvinceData();
			SqlDataAdapter da = new SqlDataAdapter(cmd); 
			
			try
			{
				myConnection.Open();
				da.Fill(provinceData, ProvinceData.TABLE_Province);
			}
			catch
			{
				// Any exception is swallowed here, so null means the query failed, while an empty
				// table means it ran but matched no rows.
				provinceData = null;
			}
			finally
			{
				// The state check covers the case where Open itself threw and there is no open
				// connection to close.
				if (myConnection.State == ConnectionState.Open)
					myConnection.Close();
			}
			
			return provinceData;
		}
	}
}
