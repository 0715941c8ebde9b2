/*
 * Manages the symmetric keys of the sign-on library: one shared key held in the static VnetKEY,
 * and a table of keys by SPID held in SPKEYS. Both shared values are filled from the database. The
 * static constructor loads SPKEYS once through InitSPKeys, and the timer-shaped handlers
 * ActiveVnetKEY and UpdateSPKEYS refresh VnetKEY and SPKEYS later, so GetSPKEY reads whatever the
 * latest successful refresh produced. The database methods each build their own connection from
 * the DBConnectionStr app setting, run one stored procedure or query, and close the connection in
 * finally. Most failures are rethrown as DVAPException carrying a numeric code and a message
 * prefixed with the method's label.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Timers;
using System.Configuration;
using System.Xml;
using Microsoft.ZJVNET.CommonFunction.ErrorHandling;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB
{
	/// <summary>
	/// All members are static, so the keys and tables here are process-wide state shared by every
	/// caller in the application domain.
	/// </summary>
	public class KeyManager
    {
        /// <summary>
        /// 被VNet中心的所有服务器共用的密钥（KEY），定时从数据库中激活. 
        /// </summary>
        public static byte[] VnetKEY = null;


        /// <summary>
        /// 该SP与VNetSSOServer之间通信密钥哈希表，键值对为：<SPID,KEYString>
        /// </summary>
        private static Hashtable SPKEYS;


        /// <summary>
        /// 数据库不可用时先用空的哈希表，由定时更新（UpdateSPKEYS）再读取
        /// </summary>
        static KeyManager()
        {
            // Only DVAPException is caught, and InitSPKeys wraps every failure in one. An
            // unreachable database or a bad row therefore yields an empty table instead of a
            // failed type initialization, and GetSPKEY returns null for every SPID until a refresh
            // succeeds.
            try
            {
                SPKEYS = InitSPKeys();
            }
            catch (DVAPException)
            {
                SPKEYS = new Hashtable();
            }
        }

 
        /// <summary>
        /// 固定的长度为8的byte[] 数组
        /// </summary>
        public static readonly byte[] VnetIV = new byte[] { 1,2,3,4,5,6,7,8 };


        /// <summary>
        /// Fixed 8-byte array with the same contents as VnetIV but a separate object; readonly
        /// stops reassignment of the field, not changes to its elements.
        /// </summary>
        public static readonly byte[] SPIV = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };


        /// <summary>
        /// 生成VNet中心对称密钥（KEY） 
        /// </summary>
        /// <returns></returns>
        public static byte[] GenerateVnetKEY(string strKEY) 
        {
            // Passes the caller's string straight to Cryptogram.GenerateKey; unlike the
            // parameterless overload, any exception from it propagates unwrapped.
            return Cryptogram.GenerateKey(strKEY);
        }


        /// <summary>
        /// 生成VNet中心对称密钥（KEY） 
        /// </summary>
        /// <returns></returns>
        public static byte[] GenerateVnetKEY()
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            try
            {
                // Exceptions derived from Exception become DVAPException code -51; the bare catch
                // below handles throws of non-Exception objects as code -32.
                return Cryptogram.GenerateKey();
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "GenerateVnetKEY（生成VnetKEY）-》" + ExceptionMessage, false);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "GenerateVnetKEY（生成VnetKEY）-》" + ExceptionMessage, false);
            }
        }

        /// <summary>
        /// 获取当前有效的VnetKEY
        /// </summary>
        /// <returns></returns>
        public static byte[] ReadVnetKEYfromDB(out string newSecretID)
        {
            byte[] ReturnKey;

            int ExceptionID = -1;
            string ExceptionMessage = "";

            //设置SQL连接
            SqlConnection DBConnection = new SqlConnection();

            // Set before the try so the out parameter holds an empty string on every path where no
            // key is returned.
            newSecretID = "";

            try
            {
                //数据库连接设定
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                //数据库处理设定
                SqlCommand cmd = new SqlCommand("dbo.up_sso_ReadVnetKEYfromDB", DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                // The procedure returns the key text through @vnetkey (up to 50 characters) and
                // its identifier through @NewSecretID (6 fixed characters); nothing is sent in.
                SqlParameter parm_vnetkey = cmd.Parameters.Add("@vnetkey", SqlDbType.VarChar, 50);
                parm_vnetkey.Direction = ParameterDirection.Output;
                SqlParameter parm_NewSecretID = cmd.Parameters.Add("@NewSecretID", SqlDbType.Char, 6);
                parm_NewSecretID.Direction = ParameterDirection.Output;

                DBConnection.Open();

                // ExecuteNonQuery is used only to fill the output parameters; no result set is
                // read.
                cmd.ExecuteNonQuery();

                // A SQL NULL output arrives as DBNull, whose ToString is empty, so NULL and an
                // empty string both take the else branch: the method returns null and newSecretID
                // stays empty.
                if (parm_vnetkey.Value.ToString() != "")
                {
                    ReturnKey = Cryptogram.HexStringToByteArray(parm_vnetkey.Value.ToString());
                    newSecretID = parm_NewSecretID.Value.ToString();
                }
                else
                {
                    ReturnKey = null;
                }
            }
            catch(DVAPException ex)
            {
                ExceptionID = ex.ExceptionID;
                ExceptionMessage = ex.ExceptionMessage;
                throw new DVAPException(ExceptionID, "ReadVnetKEYfromDB（获取最新的VnetKEY）-》" + ExceptionMessage);
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "ReadVnetKEYfromDB（获取最新的VnetKEY）-》" + ExceptionMessage);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "ReadVnetKEYfromDB（获取最新的VnetKEY）-》" + ExceptionMessage);
            }
            finally
            {
                // Runs on success and on every exception path, including when Open was never
                // reached.
                DBConnection.Close();
            }

            return ReturnKey;
        }


        /// <summary>
        /// 获取当前旧的密钥
        /// </summary>
        /// <param name="newSecretID"></param>
        /// <returns></returns>
        public static byte[] ReadOldVnetKEYfromDB(out string newSecretID)
        {
            string strErr = "";

            newSecretID = "";

            byte[] ReturnKey=null;


            //设置SQL连接
            SqlConnection DBConnection = new SqlConnection();

            // Same output contract as ReadVnetKEYfromDB, but against up_sso_ReadOldVnetKEYfromDB;
            // an empty or NULL key leaves ReturnKey at its initial null and newSecretID empty.
            try
            {
                //数据库连接设定
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                //数据库处理设定
                SqlCommand cmd = new SqlCommand("dbo.up_sso_ReadOldVnetKEYfromDB", DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter parm_vnetkey = cmd.Parameters.Add("@vnetkey", SqlDbType.VarChar, 50);
                parm_vnetkey.Direction = ParameterDirection.Output;
                SqlParameter parm_NewSecretID = cmd.Parameters.Add("@NewSecretID", SqlDbType.Char, 6);
                parm_NewSecretID.Direction = ParameterDirection.Output;

                DBConnection.Open();

                cmd.ExecuteNonQuery();

                if (parm_vnetkey.Value.ToString() != "")
                {
                    ReturnKey = Cryptogram.HexStringToByteArray(parm_vnetkey.Value.ToString());
                    newSecretID = parm_NewSecretID.Value.ToString();
                }
            }
            catch (Exception ex)
            {
                // Failures here surface as a plain Exception with the method label prefixed, so a
                // caller catching only DVAPException will not catch them.
                strErr = ex.Message;
                throw new Exception("ReadOldVnetKEYfromDB（获取旧的VnetKEY）-》" + strErr);
            }
            finally
            {
                DBConnection.Close();
            }

            return ReturnKey;

        }


        /// <summary>
        /// All six values are inputs to up_sso_ReplaceVnetKEYtoDB. The method returns true whenever
        /// the procedure runs without error and rethrows any exception as it is, so it never
        /// returns false.
        /// </summary>
        public static bool ReplaceVNetKEYtoDB(string SenderID, DateTime TimeStamp, string NewSecretID, string NewSecret, string UpdateType, DateTime OldSecretExpireTime)
        {
            //设置SQL连接
            SqlConnection DBConnection = new SqlConnection();
            try
            {
                //数据库连接设定
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                //数据库处理设定
                SqlCommand cmd = new SqlCommand("dbo.up_sso_ReplaceVnetKEYtoDB", DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                // @SenderID and @UpdateType are declared with 2 characters, @NewSecretID with 6
                // and @NewSecret with 48; the values are not checked before sending.
                SqlParameter parm = cmd.Parameters.Add("@SenderID", SqlDbType.VarChar, 2);
                parm.Value = SenderID;
                parm.Direction = ParameterDirection.Input;

                parm = cmd.Parameters.Add("@TimeStamp", SqlDbType.DateTime);
                parm.Value = TimeStamp;
                parm.Direction = ParameterDirection.Input;

                parm = cmd.Parameters.Add("@NewSecretID", SqlDbType.VarChar, 6);
                parm.Value =NewSecretID;
                parm.Direction = ParameterDirection.Input;

                parm = cmd.Parameters.Add("@NewSecret", SqlDbType.VarChar, 48);
                parm.Value =NewSecret;
                parm.Direction = ParameterDirection.Input;

                parm = cmd.Parameters.Add("@UpdateType", SqlDbType.VarChar, 2);
                parm.Value = UpdateType;
                parm.Direction = ParameterDirection.Input;

                parm = cmd.Parameters.Add("@OldSecretExpireTime", SqlDbType.DateTime);
                parm.Value = OldSecretExpireTime;
                parm.Direction = ParameterDirection.Input;

                DBConnection.Open();

                //执行SQL处理
                cmd.ExecuteNonQuery();
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                DBConnection.Close();
            }

            return true;

        }

        /// <summary>
        /// 将上载的VnetKEY写入到数据库中
        /// </summary>
        /// <param name="KEY"></param>
        /// <returns></returns>
        public static bool WriteVnetKEYtoDB(string KEY, string GenerateTime, string EffectiveTime, string ExpireTime)
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            //设置SQL连接
            SqlConnection DBConnection = new SqlConnection();

            try
            {
                //数据库连接设定
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                //数据库处理设定
                SqlCommand cmd = new SqlCommand("dbo.up_sso_WriteVnetKEYtoDB", DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                // The key text is sent as VarChar(48). The three time values use the Add(name,
                // value) overload, which infers the SQL type from the .NET string, so the
                // procedure receives them as string parameters rather than DateTime.
                SqlParameter parm = cmd.Parameters.Add("@vnetkey", SqlDbType.VarChar, 48);
                parm.Value = KEY;
                parm.Direction = ParameterDirection.Input;

                parm = cmd.Parameters.Add("@GenerateTime", GenerateTime);
                parm.Direction = ParameterDirection.Input;


                parm = cmd.Parameters.Add("@EffectiveTime", EffectiveTime);
                parm.Direction = ParameterDirection.Input;

                parm = cmd.Parameters.Add("@ExpireTime", ExpireTime);
                parm.Direction = ParameterDirection.Input;

                DBConnection.Open();

                //执行SQL处理
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "WriteVnetKEYtoDB（将上载的VnetKEY写入到数据库中）-》" + ExceptionMessage);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "WriteVnetKEYtoDB（将上载的VnetKEY写入到数据库中）-》" + ExceptionMessage);
            }
            finally
            {
                DBConnection.Close();
            }
            // Reached only after ExecuteNonQuery returned; failures never produce false but throw
            // DVAPException -51 or -32.
            return true;

        }


        /// <summary>
        /// 生成新的SPKEY密钥
        /// </summary>
        /// <param name="SPID"></param>
        /// <param name="EffectiveDate"></param>
        /// <param name="ExpireDate"></param>
        /// <returns></returns>
        public static bool GenerateSPKEY(string SPID, string EffectiveDate, string ExpireDate)
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            //设置SQL连接
            SqlConnection DBConnection = new SqlConnection();

            try
            {
                //数据库连接设定
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                //数据库处理设定
                SqlCommand cmd = new SqlCommand("dbo.up_sso_WriteSPKEYtoDB", DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                // A fresh key is created here, hex-encoded through
                // Cryptogram.ByteArrayToHexString, and written straight to the database. It is not
                // returned, so callers can see it only by reading the database later, for example
                // through GetSPKEYString.
                SqlParameter parm = cmd.Parameters.Add("@CommunicationKey", Cryptogram.ByteArrayToHexString(Cryptogram.GenerateKey()));
                parm.Direction = ParameterDirection.Input;

                //生效日期
                parm = cmd.Parameters.Add("@EffectiveDate", EffectiveDate);
                parm.Direction = ParameterDirection.Input;

                //失效日期
                parm = cmd.Parameters.Add("@ExpireDate", ExpireDate);
                parm.Direction = ParameterDirection.Input;

                parm = cmd.Parameters.Add("@spid", SqlDbType.VarChar, 8);
                parm.Value = SPID;
                parm.Direction = ParameterDirection.Input;

                DBConnection.Open();

                //执行SQL处理
                cmd.ExecuteNonQuery();

                // Returned inside the try; the finally block still closes the connection before
                // the caller receives true.
                return true;
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "生成SPKEY-》" + ExceptionMessage);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "生成SPKEY-》" + ExceptionMessage);
            }
            finally
            {
                DBConnection.Close();
            }
        }



        /// <summary>
        /// 根据SPID将对应的与SP之间的通信密钥从哈希表中提取出来
        /// </summary>
        /// <param name="SPID"></param>
        /// <returns></returns>
        public static byte[] GetSPKEY(string SPID)
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            try
            {
                lock (SPKEYS.SyncRoot)
                {
                    // Example: with SPKEYS holding only "A1", GetSPKEY("A1") returns its byte
                    // array and GetSPKEY("B2") returns null. GetSPKEY(null) makes
                    // Hashtable.Contains throw ArgumentNullException, which is rethrown as
                    // DVAPException -51.
                    if (SPKEYS.Contains(SPID))
                    {
                        // The stored array itself is returned, not a copy, so a caller that
                        // changes its bytes changes the cached key for everyone.
                        return (byte[])SPKEYS[SPID];
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "根据SPID从哈希表中获取SPKEY-》" + ExceptionMessage);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "根据SPID从哈希表中获取SPKEY-》" + ExceptionMessage);
            }
        }


        /// <summary>
        /// 根据密钥ID获取相应的密钥内容字符串
        /// </summary>
        /// <param name="SequenceID"></param>
        /// <returns></returns>
        public static string GetSPKEYString(string SequenceID)
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            string SPKEYString = "";

            //设置SQL连接
            SqlConnection DBConnection = new SqlConnection();

            try
            {
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                // Looks up one history row by SequenceID with a parameterized query; the type of
                // @SequenceID is inferred from the string argument.
                string strSql = "SELECT * FROM dbo.SpKeyHistory WHERE dbo.SpKeyHistory.SequenceID = @SequenceID";

                //创建命令节点
                SqlCommand myCommand = new SqlCommand(strSql, DBConnection);

                SqlParameter parm = myCommand.Parameters.Add("@SequenceID", SequenceID);
                parm.Direction = ParameterDirection.Input;

                DBConnection.Open();


                // CommandBehavior.SingleRow tells the provider only one row is wanted; only the
                // first row is read here in any case.
                SqlDataReader myReader = myCommand.ExecuteReader(CommandBehavior.SingleRow);

                // Builds one element such as <SPKEY SPID="A1" EffectiveDate="..." ExpireDate="..."
                // Value="..." />. Each column is converted with ToString, so dates follow the
                // process's current culture and NULL columns become empty attributes.
                if (myReader.Read())
                {
                    //定义返回密钥文档
                    XmlDocument dom_SPKEY = new XmlDocument();

                    XmlElement xe_SPKEY = dom_SPKEY.CreateElement("SPKEY");

                    xe_SPKEY.SetAttribute("SPID", myReader["SPID"].ToString());
                    xe_SPKEY.SetAttribute("EffectiveDate", myReader["EffectiveDate"].ToString());
                    xe_SPKEY.SetAttribute("ExpireDate", myReader["ExpireDate"].ToString());
                    xe_SPKEY.SetAttribute("Value", myReader["CommunicationKey"].ToString());

                    dom_SPKEY.AppendChild(xe_SPKEY);

                    // The document's InnerXml is just that element's markup; when no row matches,
                    // the method returns the empty string set above.
                    SPKEYString = dom_SPKEY.InnerXml;
                }

                myReader.Close();
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "获取GetSPKEYString-》" + ExceptionMessage,false);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "获取GetSPKEYString-》" + ExceptionMessage, false);
            }
            finally
            {
                DBConnection.Close();
            }

            return SPKEYString;
        }


        /// <summary>
        /// 激活指定的SPKEY密钥
        /// </summary>
        /// <param name="SPID"></param>
        /// <param name="CommunicationKEY"></param>
        /// <returns></returns>
        public static bool ActiveSPKEY(string SPID, string CommunicationKEY)
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            //设置SQL连接
            SqlConnection DBConnection = new SqlConnection();

            try
            {
                //数据库连接设定
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                //数据库处理设定
                SqlCommand cmd = new SqlCommand("dbo.up_sso_ActiveSPKEY", DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                // SPID and key text are sent with SQL types inferred from the strings.
                SqlParameter parm_status = cmd.Parameters.Add("@spid", SPID);
                parm_status.Direction = ParameterDirection.Input;

                parm_status = cmd.Parameters.Add("@CommunicationKEY", CommunicationKEY);
                parm_status.Direction = ParameterDirection.Input;


                // parm_status is reused, so from here on it refers to @flag, the output that the
                // result check below reads.
                parm_status = cmd.Parameters.Add("@flag", SqlDbType.Char, 1);
                parm_status.Direction = ParameterDirection.Output;

                DBConnection.Open();

                //执行SQL处理
                cmd.ExecuteNonQuery();

                // Only a flag of "0" counts as success; any other value, including NULL (empty
                // after ToString), falls through to return false.
                if(parm_status.Value.ToString()=="0")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "激活ActiveSPKEY-》" + ExceptionMessage, false);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "激活ActiveSPKEY-》" + ExceptionMessage, false);
            }
            finally
            {
                DBConnection.Close();
            }

            return false;
        }


        /// <summary>
        /// 作废指定的SPKEY密钥
        /// </summary>
        /// <param name="SequenceID"></param>
        /// <returns></returns>
        public static bool ExpireSPKEY(string SequenceID)
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            //设置SQL连接
            SqlConnection DBConnection = new SqlConnection();

            try
            {
                //数据库连接设定
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                //数据库处理设定
                SqlCommand cmd = new SqlCommand("dbo.up_sso_ExpireSPKEY", DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;

                SqlParameter parm = cmd.Parameters.Add("@SequenceID", SequenceID);
                parm.Direction = ParameterDirection.Input;

                DBConnection.Open();

                //执行SQL处理
                cmd.ExecuteNonQuery();

                // Returns true whenever the procedure runs without error; whether a row with that
                // SequenceID existed is not checked.
                return true;
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "作废SPKEY-》" + ExceptionMessage,false);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "作废SPKEY-》" + ExceptionMessage, false);
            }
            finally
            {
                DBConnection.Close();
            }
        }



        /// <summary>
        /// 定时将数据库中VnetKEY密钥激活用于通信的密钥哈希表
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public static void ActiveVnetKEY(Object source, ElapsedEventArgs e)
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";
            string newSecretID;
            try
            {
                // The new secret ID is read but not used here; only the key bytes matter.
                byte[] ReturnedKey = ReadVnetKEYfromDB(out newSecretID);
                // A null result, meaning no current key came back, leaves the previous VnetKEY in
                // place. VnetKEY starts null and is first set by a read that returns a key.
                if (ReturnedKey != null)
                {
                    // A single reference assignment, so readers of VnetKEY see either the old
                    // array or the new one, never a mix.
                    VnetKEY = ReturnedKey;
                }
            }
            catch(DVAPException ex)
            {
                ExceptionID = ex.ExceptionID;
                ExceptionMessage = ex.ExceptionMessage;
                // Every failure leaves the handler as DVAPException, with VnetKEY unchanged.
                throw new DVAPException(ExceptionID, "激活VnetKEY-》" + ExceptionMessage);
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "激活VnetKEY-》" + ExceptionMessage);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "激活VnetKEY-》" + ExceptionMessage);
            }
        }


        /// <summary>
        /// 定时将数据库中激活用于通信的密钥从数据库中读取到哈希表中（EVENT调用）
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public static void UpdateSPKEYS(Object source, ElapsedEventArgs e)
        {
            // Matches the ElapsedEventHandler signature so it can be attached to a
            // System.Timers.Timer; source and e are ignored and the work is done by the private
            // overload.
            UpdateSPKEYS();
        }


        /// <summary>
        /// 初始化一个存储用于通信的密钥的哈希表
        /// </summary>
        /// <returns></returns>
        public static Hashtable InitSPKeys()
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            //设置SQL连接
            SqlConnection DBConnection = new SqlConnection();

            try
            {
                //数据库连接设定
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                //数据库处理设定,获取有效的交互密钥
                string strSql = "select SPID,CommunicationKey from dbo.SpKeyHistory where dbo.SpKeyHistory.KeyStatus='0'";

                // Only rows whose KeyStatus is '0' are loaded. Each is keyed by SPID as text, with
                // the CommunicationKey column passed through Cryptogram.HexStringToByteArray.
                SqlCommand cmd = new SqlCommand(strSql, DBConnection);

                DBConnection.Open();

                SqlDataReader dr = cmd.ExecuteReader();

                Hashtable spkeyhash = new Hashtable();

                byte[] keyByte;

                while (dr.Read())
                {
                    keyByte = Cryptogram.HexStringToByteArray(dr["CommunicationKey"].ToString());

                    // Hashtable.Add throws ArgumentException if two rows with status '0' share an
                    // SPID. That aborts the whole load as DVAPException -51, which in the static
                    // constructor means an empty table.
                    spkeyhash.Add(dr["SPID"].ToString(), keyByte);
                }

                dr.Close();

                return spkeyhash;

            }
            catch(DVAPException ex)
            {
                ExceptionID = ex.ExceptionID;
                ExceptionMessage = ex.ExceptionMessage;
                throw new DVAPException(ExceptionID, "初始化SPKEYS-》" + ExceptionMessage);
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "初始化SPKEYS-》" + ExceptionMessage);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "初始化SPKEYS-》" + ExceptionMessage);
            }
            finally
            {
                //关闭DB链接
                DBConnection.Close();
            }
        }


        /// <summary>
        /// 更新有效的加解密密钥
        /// </summary>
        private static void UpdateSPKEYS()
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";


            SqlConnection DBConnection = new SqlConnection();

            try
            {
                //数据库连接设定
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                //数据库处理设定,获取有效的交互密钥
                string strSql = "select SPID,CommunicationKey from dbo.SpKeyHistory where dbo.SpKeyHistory.KeyStatus='0'";

                SqlCommand cmd = new SqlCommand(strSql, DBConnection);

                DBConnection.Open();

                SqlDataReader dr = cmd.ExecuteReader();

                // The new table is filled completely before the shared one is touched, so a query
                // or conversion failure throws before the lock and leaves the current SPKEYS
                // entries as they were.
                Hashtable spkeyhash = new Hashtable();

                byte[] keyByte;

                while (dr.Read())
                {
                    keyByte = Cryptogram.HexStringToByteArray(dr["CommunicationKey"].ToString());

                    spkeyhash.Add(dr["SPID"].ToString(), keyByte);
                }

                lock (SPKEYS.SyncRoot)
                {
                    lock (SPKEYS)
                    {
                        // The old table object is emptied and SPKEYS then refers to a clone of the
                        // freshly read table; the locks above are taken on the old table.
                        SPKEYS.Clear();
                        SPKEYS = (Hashtable)spkeyhash.Clone();
                    }
                }

                dr.Close();

            }
            catch(DVAPException ex)
            {
                ExceptionID = ex.ExceptionID;
                ExceptionMessage = ex.ExceptionMessage;
                throw new DVAPException(ExceptionID, "定时更新SPKEYS-》" + ExceptionMessage);
            }
            catch (Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "定时更新SPKEYS-》" + ExceptionMessage);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "定时更新SPKEYS-》" + ExceptionMessage);
            }
            finally
            {
                //关闭DB链接
                DBConnection.Close();
            }
        }


        /// <summary>
        /// 检查SPID是否归属浙江省管辖
        /// </summary>
        /// <param name="SPID"></param>
        /// <returns></returns>
        public static bool MatchingSPID(string SPID)
        {
            int ExceptionID = -1;
            string ExceptionMessage = "";

            //设置SQL连接
            SqlConnection DBConnection = new SqlConnection();

            try
            {
                //数据库连接设定
                DBConnection = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionStr"]);

                //创建命令节点
                SqlCommand myCommand = new SqlCommand("dbo.up_sso_MatchingSPID", DBConnection);
                myCommand.CommandType = CommandType.StoredProcedure;

                SqlParameter parm_SPID = myCommand.Parameters.Add("@SPID", SPID);
                parm_SPID.Direction = ParameterDirection.Input;

                // @vnetkey is bound with ParameterDirection.ReturnValue, so it is not sent but
                // receives the procedure's integer return code after execution.
                SqlParameter parm_Result = myCommand.Parameters.Add("@vnetkey",SqlDbType.Int);
                parm_Result.Direction = ParameterDirection.ReturnValue;

                DBConnection.Open();

                myCommand.ExecuteNonQuery();

                // Only a return code of 1 means the SPID matches; 0, any other code or NULL gives
                // false.
                if (parm_Result.Value.ToString()=="1")
                {
                    return true;
                }

                return false;
            }
            catch(Exception ex)
            {
                ExceptionID = -51;
                ExceptionMessage = ex.Message;
                throw new DVAPException(ExceptionID, "检查SPID是否归属浙江省管辖-》" + ExceptionMessage);
            }
            catch
            {
                ExceptionID = -32;
                ExceptionMessage = "系统错误！";
                throw new DVAPException(ExceptionID, "检查SPID是否归属浙江省管辖-》" + ExceptionMessage);
            }
            finally
            {
                DBConnection.Close();
            }
        }

    }
}
