/*
 * Fetches a user's profile rows through one of two stored procedures, keyed by user ID plus either
 * an SPID or a sender ID, and returns them in a UserProfileData. Unlike the province accessor,
 * each caller passes the connection string in. Both lookups build a command and give it to
 * FillProfileData, which opens the connection, fills the UserProfile table and closes the
 * connection in a finally block. Errors reach the caller as exceptions rather than as a null
 * result.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB.Data
{
	/// <summary>
    /// UserProfileDataAccessor 
	/// </summary>
	public class UserProfileDataAccessor
	{	
		public UserProfileDataAccessor()
		{
		}

		/// <summary>
		/// 根据用户ID和企业代码获取Profile信息
		/// </summary>
		/// <param name="connectString"></param>
		/// <returns></returns>
        public UserProfileData GetProfileDataByUserIDandSPID(string UserID, string SPID, string connectString)
        {
            SqlCommand cmd = new SqlCommand("dbo.up_sso_GetProfileDataByUserIDandSPID");
            cmd.CommandType = CommandType.StoredProcedure;
            // UserID is sent as a VarChar of size 11 and SPID as a VarChar of size 8.
            cmd.Parameters.Add("@UserID", SqlDbType.VarChar, 11).Value = UserID;
            cmd.Parameters.Add("@SPID", SqlDbType.VarChar, 8).Value = SPID;

            return FillProfileData(cmd, connectString);
        }

        /// <summary>
        /// 根据用户ID和SenderID获取Profile信息
        /// </summary>
        /// <param name="connectString"></param>
        /// <returns></returns>
        public UserProfileData GetProfileDataByUserIDandSenderID(string UserID, string SenderID, string connectString)
        {
            SqlCommand cmd = new SqlCommand("dbo.up_sso_GetProfileDataByUserIDandSenderID");
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@UserID", SqlDbType.VarChar, 11).Value = UserID;
            // SenderID is sent as a VarChar of size 2, unlike the size-8 SPID in the other lookup.
            cmd.Parameters.Add("@SenderID", SqlDbType.VarChar, 2).Value = SenderID;

            return FillProfileData(cmd, connectString);
        }

		private UserProfileData FillProfileData(SqlCommand cmd, string connectString)
		{
			SqlConnection myConnection = new SqlConnection(connectString);
			cmd.Connection = myConnection;

            UserProfileData ProfileData = new UserProfileData();
			SqlDataAdapter da = new SqlDataAdapter(cmd); 
			
			try
			{
				myConnection.Open();
				da.Fill(ProfileData, UserProfileData.TABLE_UserProfile);
			}
			catch(Exception e)
			{				
				// The exception is passed on to the caller, and the finally block still runs first
				// and closes the connection.
				throw e;
			}
			finally
			{
				if (myConnection.State == ConnectionState.Open)
					myConnection.Close();
			}
			
			// When no rows match, this is an empty table, not null.
			return ProfileData;
		}
	}
}
