/*
 * Keeps an in-memory list of the SPIDs read from the ServiceProvider table and answers whether a
 * given SPID is in it. The static constructor loads the list once through GetLocalSPList and falls
 * back to an empty list on DVAPException. UpdateLocalSPList, shaped as a timer Elapsed handler,
 * reloads it later, and ValidateLocalSP checks against whichever list SPList currently refers to.
 */
using System;
using System.Collections;
using System.Timers;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ZJVNET.CommonFunction.ErrorHandling;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB
{
	public class LocalSPList
	{
        /// <summary>
        /// Replaced by a new list object on every successful refresh, and the old object is cleared
        /// first, so a reference kept elsewhere ends up seeing an empty list.
        /// </summary>
        public static ArrayList SPList;

        /// <summary>
        /// 数据库不可用时先用空的列表，由定时更新（UpdateLocalSPList）再读取
        /// </summary>
        static LocalSPList()
        {
            try
            {
                SPList = LocalSPList.GetLocalSPList();
            }
            catch (DVAPException)
            {
                SPList = new ArrayList();
            }
        }

		public LocalSPList()
		{
		}

        /// <summary>
        /// 检查SPID是否有效
        /// </summary>
        /// <param name="SPID"></param>
        /// <returns></returns>
        public static bool ValidateLocalSP(string SPID)
        {
            // Null, empty and whitespace-only IDs are rejected before any lookup. The ID itself is
            // not trimmed for the match, so " A1" does not find "A1".
            if (SPID == null || SPID.Trim().Length == 0)
            {
                return false;
            }


            lock (SPList.SyncRoot)
            {
                // ArrayList.Contains uses string equality, which is ordinal and case-sensitive:
                // "a1" does not match "A1".
                if (SPList.Contains(SPID))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// 获取本地SP列表
        /// </summary>
        public static ArrayList GetLocalSPList()
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            ArrayList al_SpList = new ArrayList();

            //数据库连接设定
            SqlConnection DBConnection = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);

            try
            {
                //数据库处理设定,获取SP列表
                string strSql = "SELECT SPID FROM ServiceProvider";

                SqlCommand cmd = new SqlCommand(strSql, DBConnection);

                DBConnection.Open();

                SqlDataReader dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    // GetString requires a non-NULL string column; a NULL SPID throws and the
                    // whole load fails as DVAPException -91.
                    al_SpList.Add(dr.GetString(0));
                }

                dr.Close();

            }
            catch(Exception ex)
            {
                ExceptionID = -91;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "GetLocalSPList（获取SP列表）-》" + ExceptionMessage);
            }
            catch
            {
                ExceptionID = -92;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "GetLocalSPList（获取SP列表）-》" + ExceptionMessage);
            }
            finally
            {
                DBConnection.Close();
            }

            return al_SpList;
        }


        /// <summary>
        /// 定时更新本地SP列表
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public static void UpdateLocalSPList(Object source, ElapsedEventArgs e)
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            try
            {
                // The new list is read before any lock is taken, so a database failure leaves the
                // current SPList untouched and leaves the handler as DVAPException.
                ArrayList al_SPList = GetLocalSPList();

                lock (SPList.SyncRoot)
                {
                    lock (SPList)
                    {
                        SPList.Clear();
                        SPList = (ArrayList)al_SPList.Clone();
                    }
                }

            }
            catch(DVAPException ex)
            {
                ExceptionID = ex.ExceptionID;
                ExceptionMessage = ex.ExceptionMessage;
                throw new DVAPException(ExceptionID, "定时更新SPID列表-》" + ExceptionMessage);
            }
            catch (Exception ex)
            {
                ExceptionID = -91;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "定时更新SPID列表-》" + ExceptionMessage);
            }
            catch
            {
                ExceptionID = -92;
                ExceptionMessage = "定时更新SPID列表-》系统错误！";
                throw new DVAPException(ExceptionID, "定时更新SPID列表-》" + ExceptionMessage);
            }
        }
	}
}
