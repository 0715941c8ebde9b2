/*
 * A DataSet with a single "Province" table of six string columns, built in the constructor, so a
 * new instance is an empty schema ready to be filled by table name. The public constants give
 * callers the table and column names for reading rows without repeating literals.
 */
using System.Data;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB.Data
{
	/// <summary>
	/// Summary description for ProvinceData.
	/// </summary>
	public class ProvinceData : DataSet
	{
		public const string TABLE_Province = "Province";				
		
		public const string FIELD_ProvinceID			= "ProvinceID";	
        public const string FIELD_ProvinceCode          = "ProvinceCode";
        public const string FIELD_ProvinceName          = "ProvinceName";
        public const string FIELD_ProvinceType          = "ProvinceType";
        public const string FIELD_InterfaceURL			= "InterfaceURL";	
        public const string FIELD_InterfaceV11URL			= "InterfaceV11URL";	

        public ProvinceData()
		{
			BuildProvinceTable();
		}

		private void BuildProvinceTable()
		{
			DataTable tableProvince = new DataTable(TABLE_Province);	
			tableProvince.Columns.Add(FIELD_ProvinceID, typeof(string));							
            tableProvince.Columns.Add(FIELD_ProvinceCode, typeof(string));
            tableProvince.Columns.Add(FIELD_ProvinceName, typeof(string));
            tableProvince.Columns.Add(FIELD_ProvinceType, typeof(string));
            tableProvince.Columns.Add(FIELD_InterfaceURL, typeof(string));
            tableProvince.Columns.Add(FIELD_InterfaceV11URL, typeof(string));
			
			// The table is registered under TABLE_Province, the name ProvinceDataAccessor passes
			// to Fill, so the fetched rows go into this pre-built table and are matched to its
			// columns by name.
			Tables.Add(tableProvince);		
		}
	}
}
