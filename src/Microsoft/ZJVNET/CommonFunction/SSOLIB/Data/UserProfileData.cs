/*
 * A DataSet with one "UserProfile" table, built in the constructor, that UserProfileDataAccessor
 * fills by table name. Five columns hold strings and StartTime and EndTime are typed as DateTime,
 * so values in those two columns come back as dates rather than text.
 */
using System;
using System.Data;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB.Data
{
	/// <summary>
	/// Summary description for UserProfileData.
	/// </summary>
	public class UserProfileData : DataSet
	{
		public const string TABLE_UserProfile = "UserProfile";				
				
		public const string FIELD_ServiceID     = "ServiceID";	
        public const string FIELD_ServiceItemID = "ServiceItemID";
        public const string FIELD_UserID        = "UserID";
        public const string FIELD_SPID          = "SPID";
        public const string FIELD_ProvinceID    = "ProvinceID";
        public const string FIELD_StartTime     = "StartTime";
        public const string FIELD_EndTime       = "EndTime";		
		
		public UserProfileData()
		{
			BuildUserProfileTable();
		}

		private void BuildUserProfileTable()
		{
            DataTable tableProfile = new DataTable(TABLE_UserProfile);	
			tableProfile.Columns.Add(FIELD_ServiceID, typeof(string));
            tableProfile.Columns.Add(FIELD_ServiceItemID, typeof(string));
            tableProfile.Columns.Add(FIELD_UserID, typeof(string));
            tableProfile.Columns.Add(FIELD_SPID, typeof(string));
            tableProfile.Columns.Add(FIELD_ProvinceID, typeof(string));
            // A database null in either time column is stored as DBNull.Value, so readers should
            // test for it before casting to DateTime.
            tableProfile.Columns.Add(FIELD_StartTime, typeof(DateTime));
            tableProfile.Columns.Add(FIELD_EndTime, typeof(DateTime));
			
			Tables.Add(tableProfile);		
		}
	}
}
