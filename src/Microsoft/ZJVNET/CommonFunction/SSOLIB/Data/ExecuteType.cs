/*
 * Names three kinds of data change: insert, update and delete.
 */
using System.Data.SqlClient;
namespace Microsoft.ZJVNET.CommonFunction.SSOLIB.Data
{
	public enum ExecuteType{Insert,Update,Delete}
}
