/*
 * Issues, checks and reissues encrypted single-sign-on user tokens, and builds and checks signed,
 * encrypted messages exchanged with service providers identified by an SPID. A user token is a
 * fixed-order list of "name=value" fields separated by ";", then "$" and a hash of
 * UserID+UserAccount. It is encrypted with the key from KeyManager.ReadVnetKEYfromDB and prefixed
 * with "UserToken:<secretID>:". Validation tries the current key, then the old key, checks expiry
 * and digest, and calls GenerateVNetToken to hand back a fresh token. SP messages join fields with
 * "$", append a hash, encrypt with the per-SPID key and IV, then Base64- and URL-encode; the
 * remaining methods authenticate or look users up through stored procedures and render their
 * service rows as profile strings.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ZJVNET.CommonFunction.ErrorHandling;
using Microsoft.ZJVNET.CommonFunction.SSOLIB.RoamAuth;
using Microsoft.ZJVNET.CommonFunction.SSOLIB.Data;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB
{
	/// <summary>
	/// TokenManager 的摘要说明。
	/// </summary>
	public class TokenManager:MarshalByRefObject
	{
		/// <summary>
		/// Read once per instance when the object is built; long.Parse throws if the setting is
		/// missing or not numeric, so construction fails. GenerateVNetToken uses it for the token's
		/// ExpireTime field, and ValidateVNetToken uses it for the reissued UserInfo expiry.
		/// </summary>
		private long UserTokenExpireSecond = long.Parse(System.Configuration.ConfigurationSettings.AppSettings["UserTokenExpireSecond"]); //以秒为单位的用户令牌的有效时间

		/// <summary>
		/// Lifetime of an SP token in seconds; only GenerateSPToken reads it, adding it to the
		/// current time before converting to milliseconds since 1970.
		/// </summary>
		private long SPTokenExpireSecond = long.Parse(System.Configuration.ConfigurationSettings.AppSettings["SPTokenExpireSecond"]); //以秒为单位的SPToken的有效时间


		/// <summary>
		/// GenerateVNetToken writes these field prefixes in the order UserAccount, UserID,
		/// ExpireTime, NickName, SPList, AuthType, PaymentAuthType. Both validators read the fields
		/// back by position 0 to 6, so the write order and the index reads must change together.
		/// </summary>
		private string TokenUserAccount = "UserAccount=";				//用户帐号
		private string TokenUserID = "UserID=";				//用户编号
		private string TokenNickName = "NickName=";			//用户昵称
		private string TokenExpireTime = "ExpireTime=";		//令牌到期时间
		private string TokenSPList = "SPList=";				//用户认证后带出的服务的列表
		/// <summary>
		/// Field values written into a user token must not contain ";", because parsing splits on
		/// it and then reads fields by position.
		/// </summary>
		private string TokenSeparator = ";";				//各个项目间的分隔符，token部分
		/// <summary>
		/// Joins SPIDs inside the SPList field; on parsing, empty pieces between separators are
		/// dropped.
		/// </summary>
		private string SPListSeparator = ",";				//SPList中各个SP的分隔符，SPList部分
		/// <summary>
		/// The decrypted user token is split on this character, with piece 0 as the fields and
		/// piece 1 as the digest, so a "$" inside any field value would shift the digest position.
		/// </summary>
		private string DigestSeparator = "$";				//各个项目间的分隔符，Digest部分

		/// <summary>
		/// Both SP separators are "$". A single split of the decrypted SP token therefore yields
		/// the data fields followed by the digest as the last piece.
		/// </summary>
		private string SPTokenSeparator = "$";	//SPToken中各个部分的分隔符
		private string SPTokenDigestSeparator = "$";	//SPToken中token和Digest的分隔符

		/// <summary>
		/// The AuthType and PaymentAuthType prefixes fill positions 5 and 6 of the user token and
		/// are read back by those indexes.
		/// </summary>
		private string TokenAuthType = "AuthType=";	//用户身份类型
		private string TokenPaymentAuthType = "PaymentAuthType=";		//用户支付类型

		#region 公有函数
		/// <summary>
		/// ValidateVNetToken 验证UserToken，内部获取密钥的方法
		/// </summary>
		/// <param name="strUserToken">传入的UserToken</param>
		/// <param name="SPID">服务商标识</param>
		/// <param name="theUser">out参数，如果验证成功，用户返回信息将返回在此UserInfo对象中</param>
		/// <returns>true验证成功，false验证失败</returns>
		public bool ValidateVNetToken(string strUserToken,string SPID,out UserInfo theUser)
		{
			// ErrCode and ErrMsg only feed the DVAPException rethrown by the catch blocks.
			int ErrCode=-1;
			string ErrMsg="";

			// These defaults are overwritten from token positions 5 and 6 once the digest matches.
			string strAuthType = "00";			//令牌中的用户身份类型
			string strPaymentAuthType = "00";	//令牌中的用户支付类型

			// theUser stays null on every path that ends in return false.
			theUser=null;
			try
			{
				byte[] KEY,KEYOLD,pbyDestination;
				bool bDecrypt=false;
				
				string newSecretID="";
				string oldSecretID="";
				string strToken="";
				//增加对支持秘钥newSecretID验证的判断
				KEY = KeyManager.ReadVnetKEYfromDB(out newSecretID);
				// The first 17 characters are the prefix written by GenerateVNetToken.
				// "UserToken:" takes 10 characters and the closing ":" takes 1, so a match needs a
				// 6-character secret ID. A token shorter than 17 characters throws here and is
				// reported as -31.
				strToken = strUserToken.Substring(0,17);
				// The rest of the string is the Base64 cipher text.
				strUserToken = strUserToken.Substring(17,strUserToken.Length-17);

				//如果没有便秘是否是新秘钥，则分别解密，先解密新秘钥
				KEYOLD = null;
				// Both stay null so the fallback logic can tell whether the old key was already
				// loaded and whether any decryption produced bytes.
				pbyDestination = null;
				//用秘钥解密用户Token
				try
				{
				   // First attempt with the current key. If it decrypts but the prefix names a
				   // different secret ID, the exception forces the old-key path below, so a token
				   // is accepted only under the key its prefix claims.
				   bDecrypt=Cryptogram.Decrypt(KEY,KeyManager.VnetIV,Cryptogram.FromBase64String(strUserToken),out pbyDestination);
				   if (bDecrypt && strToken != "UserToken:" + newSecretID + ":")
					   throw new Exception("newSecretID is not right,faile Decrypt!");
				}
				catch(Exception e)
				{
				   // Any exception from the first attempt lands here, including bad Base64 and the
				   // prefix mismatch. Without an old key, the original exception is rethrown and
				   // wrapped as -31; otherwise the old key is tried.
				   KEYOLD = KeyManager.ReadOldVnetKEYfromDB(out oldSecretID);
				   if ((KEYOLD == null) || (KEYOLD.Length==0))
					   throw e;
				   bDecrypt = false;
				}
				//如果没有成功，则解密旧密钥
				if (!bDecrypt)
				{
					// When the first Decrypt simply returned false without throwing, the old key
					// has not been read yet and is loaded here.
					if (KEYOLD == null)
						KEYOLD = KeyManager.ReadOldVnetKEYfromDB(out oldSecretID);
					// Second attempt. A successful old-key decryption must carry the old secret ID
					// in its prefix, otherwise the method throws instead of returning false.
					bDecrypt=Cryptogram.Decrypt(KEYOLD,KeyManager.VnetIV,Cryptogram.FromBase64String(strUserToken),out pbyDestination);
					if (bDecrypt && strToken != "UserToken:" + oldSecretID + ":")
						throw new Exception("newOldSecretID is not right,faile Decrypt!");
				}
				// If both attempts return false, control skips to the final return false, leaving
				// theUser null.
				if(bDecrypt && pbyDestination!=null)
				{
					string strTokenContent= Cryptogram.ConvertByteArrayToString(pbyDestination);
					// arrDigest[0] holds the ";"-separated fields and arrDigest[1] the digest
					// written by GenerateVNetToken.
					string[] arrDigest=strTokenContent.Split(DigestSeparator.ToCharArray());
					string[] arrToken=arrDigest[0].Split(TokenSeparator.ToCharArray());
					// Field 2 is "ExpireTime=<ms since 1970>", and Split('=')[1] takes the number.
					// The token counts as valid only while that number is strictly greater than
					// the current value from getTicksSince1970_1_1_0, so equality means expired. A
					// non-numeric value throws FormatException, reported as -31.
					string strExpireTime=arrToken[2].Split('=')[1];
					//验证生成的Token是否过期

					if(long.Parse(strExpireTime)>getTicksSince1970_1_1_0(System.DateTime.Now.Ticks))
					{
						// Fields 1 and 0 hold UserID and UserAccount. The digest check that
						// follows hashes UserID followed by UserAccount, matching the order
						// GenerateVNetToken hashed them in.
						string strUserID=arrToken[1].Split('=')[1];
						string strUserAccount=arrToken[0].Split('=')[1];

						//验证生成的填充数据的摘要是否正确
						if(Cryptogram.ComputeHashString(strUserID+strUserAccount)==arrDigest[1])
						{
							ArrayList userSPList;
							
							// Field 4 is split on ",", and blank pieces are skipped. For example,
							// "SPList=" gives an empty list and "SPList=A,,B" gives [A, B].
							userSPList=new ArrayList();
							string[] arrSPID = arrToken[4].Split('=')[1].Split(SPListSeparator.ToCharArray());
							for(int i=0;i<arrSPID.Length;i++)
								if(arrSPID[i].Trim() !="")
									userSPList.Add(arrSPID[i]);

							// Fields 5 and 6 carry AuthType and PaymentAuthType unchanged into the
							// new UserInfo, and from there into the reissued token.
							strAuthType = arrToken[5].Split('=')[1];

							strPaymentAuthType = arrToken[6].Split('=')[1];

							//在检验用户令牌的同时是否写入该用户的某服务参数
							string strUpdateprofile;
							// Only SPIDs accepted by LocalSPList get profile rows from the
							// database; others get an empty profile. The SPID is then added to the
							// list only when it is new and the profile is non-empty. With 30
							// entries the oldest at index 0 is dropped first, so the list stays at
							// 30. GenerateVNetToken separately appends the SPID to the token text
							// whenever it is absent from the list.
							if (LocalSPList.ValidateLocalSP(SPID))
							{
							  strUpdateprofile=GetProfileString(strUserID,SPID);
							}
							else
							{
							  strUpdateprofile ="";
							}
							
							//如果在从SP的SubscriberServiceMapping表中匹配到记录时，更新当前用户的服务标识列表
							if(!userSPList.Contains(SPID) && strUpdateprofile !="")
							{
								//最多保存30个服务标识ID，则删除在最前面的服务
								if(userSPList.Count == 30)
									userSPList.RemoveAt(0);
								//将最新的SPID加入到SPList中
								userSPList.Add(SPID);
							}
							
							// Field 3 is the nickname. The UserInfo built next stores its expiry
							// as DateTime ticks of now plus UserTokenExpireSecond, not as
							// milliseconds since 1970.
							string strUserNickName=arrToken[3].Split('=')[1];
							
							//增加过期是时间和UserProfile的返回
							theUser=new UserInfo(strUserAccount, strUserID, strUserNickName, System.DateTime.Now.AddSeconds(UserTokenExpireSecond).Ticks,
								strUpdateprofile, userSPList, strAuthType, strPaymentAuthType, "", 0, "");

							//如果验证成功，重新生成UserToken再传回去
							if(GenerateVNetToken(theUser,SPID,out strTokenContent))
							{
								// The caller receives a freshly encrypted token with a new
								// ExpireTime, so each successful validation extends the session.
								theUser.UserToken=strTokenContent;
								theUser.ErrorDesc="验证成功";
								return true;
							}
							else
							{
								// Validation still reports success when reissuing returns false;
								// the UserToken property then keeps whatever the UserInfo
								// constructor set.
								return true;
							}
						}
					}
				}
		 	}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				// A DVAPException keeps its own code, and only the message gets the validation
				// prefix.
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"验证UserToken-》" + ErrMsg);
			}
			catch(Exception e)
			{
				// Any other exception, such as an index out of range from a token with too few
				// fields, becomes code -31 with the original message.
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"验证UserToken-》" + ErrMsg);

			}
			catch
			{
				// Catches non-Exception throws and reports code -32.
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"验证UserToken-》" + ErrMsg);
			}

			// Reached when neither key decrypts, the token has expired or the digest does not
			// match.
			return false;
		}


		/// <summary>
		/// ValidateVNetToken_GetExpireTime 验证UserToken，返回令牌中的过期时间，用于统一认证平台成为全国认证平台统一服务器端校验使用
		/// </summary>
		/// <param name="strUserToken">传入的UserToken</param>
		/// <param name="SPID">服务商标识</param>
		/// <param name="theUser">out参数，如果验证成功，用户返回信息将返回在此UserInfo对象中</param>
		/// <returns>true验证成功，false验证失败</returns>
		public bool ValidateVNetToken_GetExpireTime(string strUserToken,string SPID,out UserInfo theUser)
		{
			// Same decryption, expiry and digest steps as ValidateVNetToken. It differs in that
			// the returned expiry is the token's own ExpireTime in milliseconds since 1970, and a
			// failed reissue returns false instead of true.
			int ErrCode=-1;
			string ErrMsg="";

			theUser=null;
			try
			{
				byte[] KEY,KEYOLD,pbyDestination;
				bool bDecrypt=false;
				
				string newSecretID="";
				string oldSecretID="";
				string strToken="";
				//增加对支持秘钥newSecretID验证的判断
				KEY = KeyManager.ReadVnetKEYfromDB(out newSecretID);
				// Splits off the same 17-character "UserToken:<id>:" prefix as ValidateVNetToken.
				strToken = strUserToken.Substring(0,17);
				strUserToken = strUserToken.Substring(17,strUserToken.Length-17);

				//如果没有便秘是否是新秘钥，则分别解密，先解密新秘钥
				KEYOLD = null;
				pbyDestination = null;
				//用秘钥解密用户Token
				try
				{
					// Same current-key attempt and secret-ID check as ValidateVNetToken.
					bDecrypt=Cryptogram.Decrypt(KEY,KeyManager.VnetIV,Cryptogram.FromBase64String(strUserToken),out pbyDestination);
					if (bDecrypt && strToken != "UserToken:" + newSecretID + ":")
						throw new Exception("newSecretID is not right,faile Decrypt!");
				}
				catch(Exception e)
				{
					// Falls back to the old key only when one exists; otherwise the first
					// exception propagates and is wrapped as -31.
					KEYOLD = KeyManager.ReadOldVnetKEYfromDB(out oldSecretID);
					if ((KEYOLD == null) || (KEYOLD.Length==0))
						throw e;
					bDecrypt = false;
				}
				//如果没有成功，则解密旧密钥
				if (!bDecrypt)
				{
					if (KEYOLD == null)
						KEYOLD = KeyManager.ReadOldVnetKEYfromDB(out oldSecretID);
					// Old-key attempt, whose success must match the old secret ID in the prefix.
					bDecrypt=Cryptogram.Decrypt(KEYOLD,KeyManager.VnetIV,Cryptogram.FromBase64String(strUserToken),out pbyDestination);
					if (bDecrypt && strToken != "UserToken:" + oldSecretID + ":")
						throw new Exception("newSecretID is not right,faile Decrypt!");
				}
				if(bDecrypt && pbyDestination!=null)
				{
					string strTokenContent= Cryptogram.ConvertByteArrayToString(pbyDestination);
					string[] arrDigest=strTokenContent.Split(DigestSeparator.ToCharArray());
					string[] arrToken=arrDigest[0].Split(TokenSeparator.ToCharArray());
					// Reads field 2, the expiry in milliseconds since 1970, which is both compared
					// with now and passed unchanged into the UserInfo below.
					string strExpireTime=arrToken[2].Split('=')[1];
					//验证生成的Token是否过期

					if(long.Parse(strExpireTime)>getTicksSince1970_1_1_0(System.DateTime.Now.Ticks))
					{
						string strUserID=arrToken[1].Split('=')[1];
						string strUserAccount=arrToken[0].Split('=')[1];

						//验证生成的填充数据的摘要是否正确
						if(Cryptogram.ComputeHashString(strUserID+strUserAccount)==arrDigest[1])
						{
							ArrayList userSPList;
							
							userSPList=new ArrayList();
							// Rebuilds the SP list from field 4, skipping blank entries.
							string[] arrSPID = arrToken[4].Split('=')[1].Split(SPListSeparator.ToCharArray());
							for(int i=0;i<arrSPID.Length;i++)
								if(arrSPID[i].Trim() !="")
									userSPList.Add(arrSPID[i]);

							//在检验用户令牌的同时是否写入该用户的某服务参数
							string strUpdateprofile;
							// Profile rows are fetched only for SPIDs that LocalSPList accepts.
							if (LocalSPList.ValidateLocalSP(SPID))
							{
								strUpdateprofile=GetProfileString(strUserID,SPID);
							}
							else
							{
								strUpdateprofile ="";
							}
							
							string strUserNickName=arrToken[3].Split('=')[1];

							// Unlike ValidateVNetToken, the expiry here is the token's original
							// ExpireTime value, not now plus the configured lifetime.
							theUser=new UserInfo(strUserAccount, strUserID, strUserNickName, long.Parse(strExpireTime),
								strUpdateprofile, userSPList, arrToken[5].Split('=')[1], arrToken[6].Split('=')[1], "", 0, "");

							//更新当前用户的服务标识列表
							if(!userSPList.Contains(SPID) && theUser.UserProfile !="")
							{
								//最多保存30个服务标识ID，则删除在最前面的服务
								if(userSPList.Count == 30)
									userSPList.RemoveAt(0);
								// The SPID is appended after the 30-entry cap drops index 0; the
								// condition above reads the profile from theUser rather than from
								// the local variable.
								userSPList.Add(SPID);
							}
							
							//如果验证成功，重新生成UserToken再传回去
							if(GenerateVNetToken(theUser,SPID,out strTokenContent))
							{
								// The reissued token carries a new ExpireTime even though theUser
								// reports the old one.
								theUser.UserToken=strTokenContent;
								theUser.ErrorDesc="验证成功";
								return true;
							}
						}
					}
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"验证UserToken-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"验证UserToken-》" + ErrMsg);
			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"验证UserToken-》" + ErrMsg);
			}

			// Also reached when GenerateVNetToken returns false, since this method has no separate
			// success path for that case.
			return false;
		}

		/// <summary>
		/// ValidateSPToken 验证SPToken
		/// </summary>
		/// <param name="SPToken">从门户传进来的值</param>
		/// <param name="theUser">验证后的登陆信息</param>
		/// <returns>true验证成功，false验证失败</returns>
		public bool ValidateSPToken(string SPToken, out UserInfo theUser)
		{
			// Checks an SP token produced by GenerateSPToken. The input must already be
			// URL-decoded, because this code splits on a literal "$".
			int ErrCode=-1;
			string ErrMsg="";

			theUser=null;
			try
			{
				// stmp[0] is the SPID in clear text and stmp[1] the Base64 cipher text. Base64
				// text contains no "$", so the split gives exactly these two parts for well-formed
				// input.
				string[] stmp=SPToken.Split(SPTokenDigestSeparator.ToCharArray());
				string SPID=stmp[0];
				string strSP=stmp[1];
				
				//获取SPKey
				byte[] SourceSPKey=KeyManager.GetSPKEY(SPID);
				// A missing key raises code -22, which the DVAPException catch below rewraps with
				// the SPToken prefix.
				if( SourceSPKey==null  )
					throw new DVAPException(-22, "SPKey不能为空!", false);

				byte[] destination;
				if(Cryptogram.Decrypt(SourceSPKey,KeyManager.SPIV,Cryptogram.FromBase64String(strSP),out destination)==true)
				{
					// The decrypted fields are: 0 result, 1 UserID, 2 nickname or account
					// (optionally "*type"), 3 issue time, 4 expiry, 5 profile and 6 digest.
					// Profile strings use ",", ";" and "=" but no "$", so the positions hold.
					string strRet=Cryptogram.ConvertByteArrayToString(destination);
					string[] arrRet=strRet.Split(SPTokenSeparator.ToCharArray());

					// Rebuilds exactly the "$"-joined text that GenerateSPToken hashed, covering
					// fields 0 to 5, and compares the result with field 6.
					string strDigest=Cryptogram.ComputeHashString(arrRet[0] + SPTokenSeparator +
						arrRet[1] + SPTokenSeparator +
						arrRet[2] + SPTokenSeparator +
						arrRet[3] + SPTokenSeparator +
						arrRet[4] + SPTokenSeparator +
						arrRet[5] );


					//当数据有效，且摘要正确
					if(long.Parse(arrRet[4])>getTicksSince1970_1_1_0(System.DateTime.Now.Ticks) && strDigest==arrRet[6])
					{
						// Field 2 arrives as the nickname argument and may hold an account or a
						// "*"-suffixed user type, depending on how the token was generated.
						theUser = new UserInfo("", arrRet[1], arrRet[2], long.Parse(arrRet[4]), arrRet[5], null, null,
							"", "", 0, "SPToken验证成功");

						return true;
					}
				}
				else
				{
					// Only a failed decryption produces a failure UserInfo with result -1. An
					// expired token or a digest mismatch falls through to the final return false
					// with theUser still null.
					theUser = new UserInfo("", "", "", 0, "", null, null,
						"", "", -1, "SPToken验证不成功");
					return false;
				}
		 	}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"验证SPToken-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"验证SPToken-》" + ErrMsg);

			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"验证SPToken-》" + ErrMsg);
			}

			// Reached for an expired SP token or a digest mismatch.
			return false;
		}

		/// <summary>
		/// GenerateSPToken  生成SPToken
		/// </summary>
		/// <param name="theUser">验证后的用户信息</param>
		/// <param name="SPID">服务商标识</param>
		/// <param name="SPToken">out参数，SPToken的返回值，Base64编码</param>
		/// <returns>成功true，失败false</returns>
		public bool GenerateSPToken(UserInfo theUser, string SPID, out string SPToken)
		{
			// Builds "result$UserID$name$issued$expires$profile$digest", encrypts it with the
			// SPID's key, and returns URL-encoded "SPID$Base64", the format that ValidateSPToken
			// reads.
			int ErrCode=-1;
			string ErrMsg="";

			string strUserType="";
			bool bSendUserType = false;

			SPToken="";
			try
			{
				//生成填充的数据及其访问序列
				StringBuilder strContent=new StringBuilder();
				strContent.Append(theUser.Result);	//事先检验通过
				strContent.Append(SPTokenSeparator);
				strContent.Append(theUser.UserID);	//事先检验通过
				strContent.Append(SPTokenSeparator);
				// The SPIDs listed in the "SPRightInvokeLogin" setting also receive the user type,
				// appended to the name field as "*<type>".
				bSendUserType = CheckSPRightInvokLogin(SPID);
				//如果是对应SPID请求是要发送UserType
				if(bSendUserType)
					strUserType=GetUserTypeByUserID(theUser.UserID);
				//宽带新增的获取账号逻辑
				string strCanGetAccountSPList = System.Configuration.ConfigurationSettings.AppSettings["CanGetAccountSPList"];
				// The SPID is matched by IndexOf against the raw "CanGetAccountSPList" setting, so
				// any substring hit counts. For example, SPID "100" matches a setting containing
				// "1001".
				int spidPos=-1;
				if (strCanGetAccountSPList != null && strCanGetAccountSPList != "" &&
					SPID != null && SPID != "")
					spidPos = strCanGetAccountSPList.IndexOf(SPID);
				// SPIDs found in that setting receive the account in field 2; all others receive
				// the nickname.
				if(spidPos != -1)
				{
					//bSendUserType存放从配置文件中读取的一个参数是否对应SPID
					if(bSendUserType)
						strContent.Append(theUser.UserAccount + "*" + strUserType);
					else
						strContent.Append(theUser.UserAccount);
				}
				else
				{
					if(bSendUserType)
						strContent.Append(theUser.NickName + "*" + strUserType);
					else
						strContent.Append(theUser.NickName);
				}
				strContent.Append(SPTokenSeparator);
				// The issue time and expiry are both in milliseconds since 1970. For example, with
				// SPTokenExpireSecond = 300 the expiry is the issue time plus 300000.
				strContent.Append(getTicksSince1970_1_1_0(System.DateTime.Now.Ticks));
				strContent.Append(SPTokenSeparator);
				strContent.Append(getTicksSince1970_1_1_0(System.DateTime.Now.AddSeconds(SPTokenExpireSecond).Ticks));
				strContent.Append(SPTokenSeparator);
				strContent.Append(theUser.UserProfile);

				// The digest covers the six "$"-joined fields exactly as ValidateSPToken rebuilds
				// them, so the order and separators here must stay in step with that method.
				string strDigest=Cryptogram.ComputeHashString(strContent.ToString());

				strContent.Append(SPTokenDigestSeparator);
				strContent.Append(strDigest);
				
				//使用到的字符，先进行校验
				if(SPID==null ||SPID=="" )
					return false;		

				//使用用户SPKey，加密填充后的数据
				byte[] SPKEY=KeyManager.GetSPKEY(SPID);
				// A missing SP key returns false instead of throwing; the empty SPID check above
				// does the same.
				if(SPKEY==null )
					return false;
				byte[] pbyDestination;
				if(Cryptogram.Encrypt(SPKEY,KeyManager.SPIV,Cryptogram.ConvertStringToByteArray(strContent.ToString()),out pbyDestination))
				{
					// The clear-text SPID lets the receiver pick the key before decrypting, and
					// URL encoding turns "$", "+", "/" and "=" into URL-encoded form.
					string strbuf = SPID + SPTokenSeparator + Cryptogram.ToBase64String(pbyDestination);
					//生成访问序列，进行URLEncoding
					SPToken=Cryptogram.UrlEncode(strbuf);
					return true;
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"生成SPToken(SPID=" + SPID + ")-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"生成SPToken(SPID=" + SPID + ")-》" + ErrMsg);

			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"生成SPToken(SPID=" + SPID + ")-》" + ErrMsg);
			}

			// Reached when Cryptogram.Encrypt returns false; SPToken stays empty.
			return false;
		}

		/// <summary>
		/// GenerateSPGUIDResponse 生成登陆响应
		/// </summary>
		/// <param name="theUser"></param>
		/// <param name="SPID"></param>
		/// <param name="UserGUID"></param>
		/// <param name="YDT"></param>
		/// <param name="StartTime"></param>
		/// <param name="SPResponse"></param>
		/// <returns></returns>
		public bool GenerateSPGUIDResponse(UserInfo theUser, string SPID,out string UserGUID, out string YDT, out DateTime StartTime, out string SPResponse)
		{
			// StartTime is returned to the caller as a DateTime, and the same moment is also sent
			// inside the response in milliseconds since 1970.
			StartTime = System.DateTime.Now;
			long tmpStartTime = getTicksSince1970_1_1_0(StartTime.Ticks);

			// YDT is "1" only when AuthType is exactly "01"; every other value, null included,
			// gives "0".
			YDT = theUser.AuthType =="01"?"1":"0";
			
			// A new GUID is generated on every call, so each login response identifies a separate
			// session.
			UserGUID = System.Guid.NewGuid().ToString();
			
			
			// Delegates to the overload below, which does the encoding.
			return GenerateSPGUIDResponse(theUser.Result,theUser.ErrorDesc,tmpStartTime,UserGUID,YDT,SPID, out SPResponse);
		}

		/// <summary>
		/// GenerateSPGUIDResponse 生成登陆响应
		/// </summary>
		/// <param name="result"></param>
		/// <param name="ErrorDesc"></param>
		/// <param name="TimeStamp"></param>
		/// <param name="UserGUID"></param>
		/// <param name="ydtStr"></param>
		/// <param name="SPID"></param>
		/// <param name="SPResponse"></param>
		/// <returns></returns>
		public bool GenerateSPGUIDResponse(int result, string ErrorDesc, long TimeStamp, string UserGUID, string ydtStr,string SPID, out string SPResponse)
		{
			// Builds "result$timestamp$GUID$ydt$ErrorDesc$digest". The digest covers only the
			// first three fields, so ydt and ErrorDesc are not covered by it.
			int ErrCode=-1;

			SPResponse="";
			try
			{
				//生成填充的数据及其访问序列
				StringBuilder strContent=new StringBuilder();
				strContent.Append(result);
				strContent.Append(SPTokenSeparator);
				strContent.Append(TimeStamp);
				strContent.Append(SPTokenSeparator);
				strContent.Append(UserGUID);
				// The hash is taken before ydt and ErrorDesc are appended, which is what keeps
				// those two fields out of the digest.
				string strDigest=Cryptogram.ComputeHashString(strContent.ToString());

				strContent.Append(SPTokenDigestSeparator);
				strContent.Append(ydtStr);

				strContent.Append(SPTokenDigestSeparator);
				strContent.Append(ErrorDesc);

				strContent.Append(SPTokenDigestSeparator);
				//消息摘要
				strContent.Append(strDigest);
				
				//使用到的字符，先进行校验
				if(SPID==null ||SPID=="" )
					return false;			

				//获取SPKey
				byte[] SPKEY=KeyManager.GetSPKEY(SPID);
				// An empty SPID or a missing SP key returns false without throwing.
				if(SPKEY==null )
					return false;

				byte[] pbyDestination;
				if(Cryptogram.Encrypt(SPKEY,KeyManager.SPIV,Cryptogram.ConvertStringToByteArray(strContent.ToString()),out pbyDestination))
				{
					// Same "SPID$Base64" envelope and URL encoding as GenerateSPToken.
					string strbuf = SPID + SPTokenSeparator + Cryptogram.ToBase64String(pbyDestination);
					//生成访问序列，进行URLEncoding
					SPResponse=Cryptogram.UrlEncode(strbuf);
					return true;
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				// ErrorDesc is reused here only to build the message of the rethrown exception.
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"生成SPResponse(SPID=" + SPID + ")-》" + ErrorDesc);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrorDesc=e.Message;
				throw new DVAPException(ErrCode,"生成SPResponse(SPID=" + SPID + ")-》" + ErrorDesc);

			}
			catch
			{
				ErrCode=-32;
				ErrorDesc="系统错误！";
				throw new DVAPException(ErrCode,"生成SPResponse(SPID=" + SPID + ")-》" + ErrorDesc);
			}

			return false;
		}


		/// <summary>
		/// GenSPTokenRequest 生成单点登陆请求
		/// </summary>
		/// <param name="SPID">服务商标识</param>
		/// <param name="ReturnURL">SP页面的地址</param>
		/// <param name="SPTokenRequest">out返回值，申请单点访问的Token</param>
		/// <returns>成功ture，失败false</returns>
		public bool GenSPTokenRequest(string SPID, string ReturnURL, out string SPTokenRequest)
		{
			// Builds "ReturnURL$now$digest", encrypts it with the SPID's key, and returns
			// URL-encoded "SPID$Base64". ValidateSPRequest can read this layout.
			int ErrCode=-1;
			string ErrMsg="";

			SPTokenRequest="";
			try
			{
				//生成填充的数据及其访问序列
				StringBuilder strContent=new StringBuilder();
				strContent.Append(ReturnURL);
				strContent.Append("$");
				// The request time is in milliseconds since 1970; no expiry check on it appears in
				// this file.
				strContent.Append(getTicksSince1970_1_1_0(System.DateTime.Now.Ticks));
				string strDigest=Cryptogram.ComputeHashString(strContent.ToString());

				strContent.Append("$");
				strContent.Append(strDigest);


				//获取SPKey
				byte[] SPKEY=KeyManager.GetSPKEY(SPID);
				// A missing key throws -22 rather than returning false, unlike GenerateSPToken.
				if( SPKEY==null )
					throw new DVAPException(-22, "SPKey不能为空!", false);

				byte[] pbyDestination;
				if(Cryptogram.Encrypt(SPKEY,KeyManager.SPIV,Cryptogram.ConvertStringToByteArray(strContent.ToString()),out pbyDestination))
				{
					string strbuf = SPID + "$" + Cryptogram.ToBase64String(pbyDestination);
					//生成访问序列，进行URLEncoding
					SPTokenRequest=Cryptogram.UrlEncode(strbuf);
					return true;
				}
		 	}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"生成SPTokenRequest-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"生成SPTokenRequest-》" + ErrMsg);

			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"生成SPTokenRequest-》" + ErrMsg);
			}

			return false;
		}

		/// <summary>
		/// GenSPRequest 生成SP查询请求
		/// </summary>
		/// <param name="SPData"></param>
		/// <param name="SPRequest"></param>
		/// <param name="ErrorDesc"></param>
		/// <returns></returns>
		public bool GenSPRequest(ArrayList SPData, out string SPRequest, out string ErrorDesc)
		{
			// SPData[0] must be the SPID, and every later element becomes a "$"-separated field.
			// For example, [SP01, a, b] encrypts "a$b$<hash of a$b>". With a single element the
			// content is empty and the digest is the hash of "".
			int ErrCode=-1;
			ErrorDesc="";

			SPRequest="";
			ErrorDesc="";
			try
			{
				//生成填充的数据及其访问序列
				StringBuilder strContent=new StringBuilder();
				// Starting at index 1 keeps the SPID out of the signed content; the separator is
				// written between fields only.
				for(int j=1;j<SPData.Count;j++)
				{
					strContent.Append(SPData[j].ToString());
					if(j<SPData.Count-1)
						strContent.Append("$");
				}
				string strDigest=Cryptogram.ComputeHashString(strContent.ToString());

				strContent.Append("$");
				strContent.Append(strDigest);


				//获取SPKey
				byte[] SPKEY=KeyManager.GetSPKEY(SPData[0].ToString());
				// A missing key throws -22, which the catch rewraps with the SPRequest prefix.
				if( SPKEY==null )
					throw new DVAPException(-22, "SPKey不能为空!");

				byte[] pbyDestination;

				if(Cryptogram.Encrypt(SPKEY,KeyManager.SPIV,Cryptogram.ConvertStringToByteArray(strContent.ToString()),out pbyDestination))
				{
					// The SPID travels in clear text ahead of the cipher text, matching what
					// ValidateSPRequest splits.
					string strbuf = SPData[0].ToString() + "$" + Cryptogram.ToBase64String(pbyDestination);
					//生成访问序列，进行URLEncoding
					SPRequest=Cryptogram.UrlEncode(strbuf);
					ErrorDesc="成功";
					return true;
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"生成SPRequest-》" + ErrorDesc);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrorDesc=e.Message;
				throw new DVAPException(ErrCode,"生成SPRequest-》" + ErrorDesc);

			}
			catch
			{
				ErrCode=-32;
				ErrorDesc="系统错误！";
				throw new DVAPException(ErrCode,"生成SPRequest-》" + ErrorDesc);
			}
			return false;
		}



		/// <summary>
		/// ValidateSPRequest 验证SPRequest是否合法
		/// </summary>
		/// <param name="SPRequest">SP的传入请求</param>
		/// <param name="SPData">out参数，SP被查询的数据</param>
		/// <param name="ErrorDesc">out参数，验证结果描述</param>
		/// <returns>true通过 false 没有令牌</returns>
		public bool ValidateSPRequest(string SPRequest, out ArrayList SPData, out string ErrorDesc)
		{
			// ErrorDesc starts as the failure text and changes only on success or in the exception
			// paths.
			int ErrCode=-1;
			ErrorDesc="失败";
			// SPData is never null on return. On a digest mismatch it still holds the SPID and the
			// decrypted fields, so callers must check the return value before using it.
			SPData=new ArrayList();
			try
			{
				// Expects URL-decoded "SPID$Base64"; a string without "$" throws at stmp[1] and is
				// reported as -31.
				string[] stmp=SPRequest.Split("$".ToCharArray());

				string SPID=stmp[0];
				string strToken=stmp[1];
				SPData.Add(SPID);

				//获取SPKey
				byte[] KEY=KeyManager.GetSPKEY(SPID);
				// A null key or one shorter than 16 bytes returns false with a descriptive
				// ErrorDesc instead of throwing.
				if(KEY==null || KEY.Length<16)
				{
                    ErrorDesc="SPKey不能为空!；对应的SPID是：" + SPID + "，SPKEY为：" + (KEY==null?"空":"长度" + KEY.Length);
					return false;
				}

				byte[] destination;
				if(Cryptogram.Decrypt(KEY,KeyManager.SPIV,Cryptogram.FromBase64String(strToken),out destination)==true)
				{
					string strRet=Cryptogram.ConvertByteArrayToString(destination);
					// The last piece is the digest and every earlier piece is data. For example,
					// "a$b$D" adds a and b to SPData, rebuilds "a$b", and compares its hash with
					// D. Because the text is rejoined, a "$" inside a field such as a ReturnURL
					// still verifies, but it arrives as two separate SPData entries.
					stmp=strRet.Split("$".ToCharArray());

					string strbuf="";
					for(int i=0;i<stmp.Length-1;i++)
					{
						SPData.Add(stmp[i]);
						strbuf+=stmp[i];
						// No separator is added after the last data piece, so strbuf matches the
						// text the generators hashed.
						if(i!=stmp.Length-2)
							strbuf+="$";
					}

					string strDigest=Cryptogram.ComputeHashString(strbuf);
					if(strDigest==stmp[stmp.Length-1])
					{
						ErrorDesc="成功";
						return true;
					}
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"验证SPRequest-》" + ErrorDesc);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrorDesc=e.Message;
				throw new DVAPException(ErrCode,"验证SPRequest-》" + ErrorDesc);

			}
			catch
			{
				ErrCode=-32;
				ErrorDesc="系统错误！";
				throw new DVAPException(ErrCode,"验证SPRequest-》" + ErrorDesc);
			}

			// Reached when decryption returns false or the digest does not match.
			return false;
		}

		/// <summary>
		/// GetUserInfo 获取用户信息
		/// </summary>
		/// <param name="UserAccount"></param>
		/// <param name="Password"></param>
		/// <param name="SPID"></param>
		/// <returns></returns>
		public UserInfo GetUserInfo(string UserAccount, string Password, string SPID)
		{
			// This overload always issues tokens with both type fields set to "00"; the
			// five-argument overload takes them from the caller.
			string strAuthType = "00";		//南京的获取用户信息使用，由南京限制输入的当前为：00(默认的身份验证类型)，否则引起潜在的风险
			string strPaymentAuthType = "00";//南京的获取用户信息使用，由南京限制输入的当前为：00，否则引起潜在的风险
			
			int ErrCode=-1;
			string ErrMsg="";
			string provinceCode="";

			UserInfo theUser=null;

			// Created before the try so the finally block can call Close on every path, including
			// the roaming branch that never opens it.
			SqlConnection myconnection = new SqlConnection();
			try
			{
				// Returns null, not a UserInfo, when the account is empty or its domain part
				// yields no code.
				if(getProvinceCodeFromUserAccount(UserAccount, out provinceCode)==false)
					return null;
				
				ArrayList spList=new ArrayList();
				// An empty SPID leaves the list empty, so the issued token carries an empty
				// SPList.
				if(SPID!="")
					spList.Add(SPID);

				string UserID="";
				string UserNickName="";
				int Result=-1;
				string ErrorDesc="";

				// Only the code "ZJ" is checked against the local database; every other code,
				// including "ZX", goes to the roaming service.
				if(provinceCode =="ZJ")//本地浙江认证逻辑
				{
					myconnection.ConnectionString=System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"];
					// The stored procedure receives the account and the output of
					// Cryptogram.EncryptPassword. It returns UserID, NickName, Result and Desc
					// through output parameters.
					SqlCommand mycommand = new SqlCommand("dbo.Up_sso_GetUserInfoWithAuthentication", myconnection);
					mycommand.CommandType = System.Data.CommandType.StoredProcedure;
				
					SqlParameter pram = mycommand.Parameters.Add("@UserAccount", SqlDbType.VarChar, 65);
					pram.Value = UserAccount;
					pram.Direction = System.Data.ParameterDirection.Input;

					pram = mycommand.Parameters.Add("@EncryptedPassword", SqlDbType.VarChar, 50);
					pram.Value = Cryptogram.EncryptPassword(Password);
					pram.Direction = System.Data.ParameterDirection.Input;
				
					pram = mycommand.Parameters.Add("@UserID", SqlDbType.VarChar, 11);
					pram.Direction = System.Data.ParameterDirection.Output;
				
					pram = mycommand.Parameters.Add("@NickName", SqlDbType.VarChar, 20);
					pram.Direction = System.Data.ParameterDirection.Output;
				
					pram = mycommand.Parameters.Add("@Result", SqlDbType.Int, 4);
					pram.Direction = System.Data.ParameterDirection.Output;
				
					pram = mycommand.Parameters.Add("@Desc", SqlDbType.VarChar, 256);
					pram.Direction = System.Data.ParameterDirection.Output;
				
					myconnection.Open();
					mycommand.ExecuteNonQuery();

					UserID = mycommand.Parameters["@UserID"].Value.ToString();
					UserNickName = mycommand.Parameters["@NickName"].Value.ToString();
					// A NULL @Result converts to "", so int.Parse throws and the call is reported
					// as -31.
					Result = int.Parse(mycommand.Parameters["@Result"].Value.ToString());
					ErrorDesc = mycommand.Parameters["@Desc"].Value.ToString();

					string updateprofile ="";
					// The profile is fetched only for a successful Result of 0 with both SPID and
					// UserID present; otherwise it stays empty.
					if(Result ==0 && SPID!="" && UserID !="")
					{
						updateprofile=GetProfileString(UserID,SPID);
					}

					// The expiry passed here is 0. The issued token computes its own ExpireTime
					// inside GenerateVNetToken.
					theUser = new UserInfo(UserAccount, UserID, UserNickName, 0, updateprofile, spList, 
						strAuthType, strPaymentAuthType, "",
						Result, ErrorDesc);

					//生成新的登陆令牌返回给调用者
					if(Result==0)
					{
						// If generation returns false, UserToken is left as the constructor set
						// it, and Result stays 0.
						string strToken;
						if(GenerateVNetToken(theUser,SPID,out strToken))
							theUser.UserToken=strToken;
					}
					else
					{
						// Any non-zero stored-procedure result clears the token so callers cannot
						// reuse it.
						theUser.UserToken="";
					}
				
					return theUser;
				}
				else //对应省身份认证逻辑
				{
					VNetCenterInterfaceForProvince roamCenter = new VNetCenterInterfaceForProvince();    
					roamCenter.Url= System.Configuration.ConfigurationSettings.AppSettings["RoamAuthURL"];
				
					RoamAuthResult roamResult = roamCenter.RoamAuth("ZJ",UserAccount,Password,"127.0.0.1",
						getTicksSince1970_1_1_0(System.DateTime.Now.Ticks).ToString());
				
					// Keeps only the roaming profile entries whose ServiceID starts with this
					// SPID; a null or empty profile or SPID gives "".
					string spUserProfile = GetSPUserProfileFromUserProfile(roamResult.UserProfile,SPID);

					theUser=new UserInfo(UserAccount, roamResult.UserID, roamResult.NickName, 0, spUserProfile, spList, 
						strAuthType, strPaymentAuthType, "",
						roamResult.Result, roamResult.ErrorDescription);
				
					string strToken;
					// A result of 0 or more counts as a login success; negative results return the
					// UserInfo without a token.
					if(roamResult.Result>=0)
					{
						if(GenerateVNetToken(theUser,SPID,out strToken))
						{
							theUser.UserToken=strToken;
							theUser.ErrorDesc="登录成功";
						}
						else
						{
							theUser.UserToken="";
							// Result 2 marks a successful login whose token could not be
							// generated.
							theUser.Result = 2;
							theUser.ErrorDesc="用户登陆成功，但是生成用户令牌时出现错误";
						}
						// This check runs last, so an empty profile sets Result to 1 even after a
						// failed token set it to 2. An empty SPID always leads here, because it
						// produces an empty profile.
						if(theUser.UserProfile=="")
						{
							theUser.Result = 1;
							theUser.ErrorDesc="用户登陆成功，但是生成用户SPUserProfile的时候出现错误";
						}
					}
					return theUser;
				}
		 	}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"GetUserInfo（获取用户信息）-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"GetUserInfo（获取用户信息）-》" + ErrMsg);
			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"GetUserInfo（获取用户信息）-》" + ErrMsg);
			}
			finally
			{
				// Close on a connection that was never opened does nothing, so this is fine for
				// the roaming branch.
				myconnection.Close();
			}		
		}

		/// <summary>
		/// 口令验证，通过扩展的接口
		/// </summary>
		/// <param name="UserAccount"></param>
		/// <param name="Password"></param>
		/// <param name="AuthType"></param>
		/// <param name="PaymentAuthType"></param>
		/// <param name="SPID"></param>
		/// <returns></returns>
		public UserInfo GetUserInfo(string UserAccount, string Password, string AuthType, string PaymentAuthType, string SPID)
		{
			// Same flow as the three-argument overload, except the caller's AuthType and
			// PaymentAuthType are written into the UserInfo and the issued token.
			int ErrCode=-1;
			string ErrMsg="";
			string provinceCode="";

			UserInfo theUser=null;

			SqlConnection myconnection = new SqlConnection();
			try
			{
				if(getProvinceCodeFromUserAccount(UserAccount, out provinceCode)==false)
					return null;
				
				ArrayList spList=new ArrayList();
				if(SPID!="")
					spList.Add(SPID);

				string UserID="";
				string UserNickName="";
				int Result=-1;
				string ErrorDesc="";

				// "ZJ" accounts are checked against the local database; any other code goes to the
				// roaming service.
				if(provinceCode =="ZJ")//本地浙江认证逻辑
				{
					myconnection.ConnectionString=System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"];
					SqlCommand mycommand = new SqlCommand("dbo.Up_sso_GetUserInfoWithAuthentication", myconnection);
					mycommand.CommandType = System.Data.CommandType.StoredProcedure;
				
					SqlParameter pram = mycommand.Parameters.Add("@UserAccount", SqlDbType.VarChar, 65);
					pram.Value = UserAccount;
					pram.Direction = System.Data.ParameterDirection.Input;

					pram = mycommand.Parameters.Add("@EncryptedPassword", SqlDbType.VarChar, 50);
					pram.Value = Cryptogram.EncryptPassword(Password);
					pram.Direction = System.Data.ParameterDirection.Input;
				
					pram = mycommand.Parameters.Add("@UserID", SqlDbType.VarChar, 11);
					pram.Direction = System.Data.ParameterDirection.Output;
				
					pram = mycommand.Parameters.Add("@NickName", SqlDbType.VarChar, 20);
					pram.Direction = System.Data.ParameterDirection.Output;
				
					pram = mycommand.Parameters.Add("@Result", SqlDbType.Int, 4);
					pram.Direction = System.Data.ParameterDirection.Output;
				
					pram = mycommand.Parameters.Add("@Desc", SqlDbType.VarChar, 256);
					pram.Direction = System.Data.ParameterDirection.Output;
				
					myconnection.Open();
					mycommand.ExecuteNonQuery();

					UserID = mycommand.Parameters["@UserID"].Value.ToString();
					UserNickName = mycommand.Parameters["@NickName"].Value.ToString();
					Result = int.Parse(mycommand.Parameters["@Result"].Value.ToString());
					ErrorDesc = mycommand.Parameters["@Desc"].Value.ToString();

					string updateprofile ="";
					// As in the other overload, profile rows are loaded only on Result 0 with a
					// known SPID and UserID.
					if(Result ==0 && SPID!="" && UserID !="")
					{
						updateprofile=GetProfileString(UserID,SPID);
					}

					theUser = new UserInfo(UserAccount, UserID, UserNickName, 0, updateprofile, spList, 
						AuthType, PaymentAuthType, "",
						Result, ErrorDesc);

					//生成新的登陆令牌返回给调用者
					if(Result==0)
					{
						string strToken;
						if(GenerateVNetToken(theUser,SPID,out strToken))
							theUser.UserToken=strToken;
					}
					else
					{
						theUser.UserToken="";
					}
				
					return theUser;
				}
				else //对应省身份认证逻辑
				{
					VNetCenterInterfaceForProvince roamCenter = new VNetCenterInterfaceForProvince();    
					roamCenter.Url= System.Configuration.ConfigurationSettings.AppSettings["RoamAuthURL"];
				
					RoamAuthResult roamResult = roamCenter.RoamAuth("ZJ",UserAccount,Password,"127.0.0.1",
						getTicksSince1970_1_1_0(System.DateTime.Now.Ticks).ToString());
				
					string spUserProfile = GetSPUserProfileFromUserProfile(roamResult.UserProfile,SPID);

					theUser=new UserInfo(UserAccount, roamResult.UserID, roamResult.NickName, 0, spUserProfile, spList,
						AuthType, PaymentAuthType, "",
						roamResult.Result, roamResult.ErrorDescription);

					string strToken;
					// Non-negative roaming results are successes. The Result 2 and 1 adjustments
					// below follow the same order as in the other overload.
					if(roamResult.Result>=0)
					{
						if(GenerateVNetToken(theUser,SPID,out strToken))
						{
							theUser.UserToken=strToken;
							theUser.ErrorDesc="登录成功";
						}
						else
						{
							theUser.UserToken="";
							theUser.Result = 2;
							theUser.ErrorDesc="用户登陆成功，但是生成用户令牌时出现错误";
						}
						if(theUser.UserProfile=="")
						{
							theUser.Result = 1;
							theUser.ErrorDesc="用户登陆成功，但是生成用户SPUserProfile的时候出现错误";
						}
					}
					return theUser;
				}
		 	}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"GetUserInfo（获取用户信息）-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"GetUserInfo（获取用户信息）-》" + ErrMsg);
			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"GetUserInfo（获取用户信息）-》" + ErrMsg);
			}
			finally
			{
				myconnection.Close();
			}		
		}

		/// <summary>
		/// UpdateSPID 更新SPToken中SPList中的SPID
		/// </summary>
		/// <param name="SPID"></param>
		/// <param name="UserAccount"></param>
		/// <param name="UserID"></param>
		/// <param name="NickName"></param>
		/// <param name="SPList"></param>
		/// <param name="UserToken"></param>
		/// <returns></returns>
		public bool UpdateSPID(string SPID,string UserAccount,string UserID,
							   string NickName,ArrayList SPList,out string UserToken)
		{
			// Reissues a user token from caller-supplied fields, with an expiry 0 argument and a
			// result of -1. GenerateVNetToken appends SPID to the token's SPList if it is not
			// already there.
			UserToken="";

			int ErrCode=-1;
			string ErrMsg="";
			
			try
			{
				// This constructor takes no AuthType or PaymentAuthType arguments, so the token
				// writes whatever UserInfo holds for those two fields. A null SPList makes
				// GenerateVNetToken throw, reported as -31.
				UserInfo ui=new UserInfo(UserAccount,UserID,NickName,0,"",SPList,"",-1,"");
				if(GenerateVNetToken(ui,SPID,out UserToken)==true)
				{
					return true;
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"UpdateSPID-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"UpdateSPID-》" + ErrMsg);

			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"UpdateSPID-》" + ErrMsg);
			}

			// Reached only when GenerateVNetToken returns false; UserToken is then "".
			return false;
		}


		/// <summary>
		/// GetProfileString 根据用户编码，服务商来获取密令令牌的相关profile信息
		/// </summary>
		/// <param name="UserID">用户编号</param>
		/// <param name="SPID">服务商编码</param>
		/// <returns></returns>
		public string GetProfileString(string UserID, string SPID)
		{
			// Renders the rows for a UserID and SPID as a "," separated list. Each entry is
			// "ServiceID=..;ServiceItemID=..;StartTime=<ms>;EndTime=<ms>", for example
			// "ServiceID=S1;ServiceItemID=I1;StartTime=1000;EndTime=2000,ServiceID=S2;...".
			int ErrCode=-1;
			string ErrMsg="";

			// This first instance is replaced on the next line inside the try; it exists only so
			// the finally block always has an object to close.
			SqlConnection myconnection = new SqlConnection();
			try
			{
				myconnection=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
				StringBuilder strProfile=new StringBuilder();

				SqlCommand mycommand = new SqlCommand("dbo.up_sso_GetProfileDataByUserIDandSPID", myconnection);
				mycommand.CommandType = System.Data.CommandType.StoredProcedure;

				mycommand.Parameters.Add("@UserID", SqlDbType.VarChar, 11).Value=UserID;
				mycommand.Parameters.Add("@SPID", SqlDbType.VarChar, 8).Value=SPID;
				myconnection.Open();
				SqlDataReader dr = mycommand.ExecuteReader();
				while(dr.Read())
				{
					// Inserts "," between entries only, so one row yields no separator.
					if(strProfile.Length !=0 )
						strProfile.Append(",");
					
					strProfile.Append("ServiceID=");
					strProfile.Append(dr["ServiceID"].ToString());
				
					strProfile.Append(";ServiceItemID="); 
					if(dr["ServiceItemID"]!=null)
						strProfile.Append(dr["ServiceItemID"].ToString());
				
					strProfile.Append(";StartTime="); 
					// StartTime and EndTime are cast straight to DateTime, so a NULL in either
					// column throws InvalidCastException, reported as -31.
					DateTime serviceTime =(DateTime)dr["StartTime"];
					strProfile.Append(getTicksSince1970_1_1_0(serviceTime.Ticks).ToString());

					strProfile.Append(";EndTime="); 
					serviceTime = (DateTime)dr["EndTime"];
					strProfile.Append(getTicksSince1970_1_1_0(serviceTime.Ticks).ToString());
				}

				// Returns "" when no rows match; callers treat "" as "no profile".
				return strProfile.ToString();
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"string GetProfileString(string UserID,string SPID)-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"string GetProfileString(string UserID,string SPID)-》" + ErrMsg);

			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"string GetProfileString(string UserID,string SPID)-》" + ErrMsg);
			}
			finally
			{
				myconnection.Close();
			}
		}

		/// <summary>
		/// 得到通过访问数据库获取的满足调用参数的时间数据集
		/// </summary>
		/// <param name="UserID">用户ID编号</param>
		/// <param name="SPID">SPID编号</param>
		/// <returns>与存储过程返回的服务时间数据集</returns>
		public UserProfileData GetProfileDateSet(string UserID, string SPID)
		{
			// Returns the same profile rows as GetProfileString but as a UserProfileData object,
			// wrapping any failure into a DVAPException.
			int ErrCode=-1;
			string ErrMsg="";

			try
			{
				UserProfileDataAccessor objDataAccessor = new UserProfileDataAccessor();
				return objDataAccessor.GetProfileDataByUserIDandSPID(UserID,SPID,System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"Data.UserProfileData GetProfileString(string UserID,string SPID)-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"Data.UserProfileData GetProfileString(string UserID,string SPID)-》" + ErrMsg);

			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"Data.UserProfileData GetProfileString(string UserID,string SPID)-》" + ErrMsg);
			}
		}

		/// <summary>
		/// 得到通过访问数据库获取的满足调用参数的时间数据集，以SenderID作为参数
		/// </summary>
		/// <param name="UserID">用户ID编号</param>
		/// <param name="SenderID">发起者编码</param>
		/// <returns>与存储过程返回的服务时间数据集</returns>
		public UserProfileData GetUserProfileDateSet(string UserID, string SenderID)
		{
			// Same as GetProfileDateSet, keyed by UserID and SenderID instead of SPID.
			int ErrCode=-1;
			string ErrMsg="";

			try
			{
				UserProfileDataAccessor objDataAccessor = new UserProfileDataAccessor();
				return objDataAccessor.GetProfileDataByUserIDandSenderID(UserID,SenderID,System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"Data.UserProfileData GetProfileString(UserID,SenderID)-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"Data.UserProfileData GetProfileString(UserID,SenderID)-》" + ErrMsg);

			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"Data.UserProfileData GetProfileString(UserID,SenderID)-》" + ErrMsg);
			}
		}

		/// <summary>
		/// GetUserProfileString 根据用户编码，发起者编码来获取密令令牌的相关profile信息
		/// </summary>
		/// <param name="UserID">用户编号</param>
		/// <param name="SenderID">发起者编码</param>
		/// <returns></returns>
		public string GetUserProfileString(string UserID, string SenderID)
		{
			// Same entry format as GetProfileString, but the rows come from the SenderID-keyed
			// stored procedure, whose @SenderID is limited to 2 characters.
			int ErrCode=-1;
			string ErrMsg="";

			SqlConnection myconnection =new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
			try
			{
				StringBuilder strProfile=new StringBuilder();

				SqlCommand mycommand = new SqlCommand("dbo.up_sso_GetProfileDataByUserIDandSenderID", myconnection);
				mycommand.CommandType = System.Data.CommandType.StoredProcedure;

				mycommand.Parameters.Add("@UserID", SqlDbType.VarChar, 11).Value=UserID;
				mycommand.Parameters.Add("@SenderID", SqlDbType.VarChar, 2).Value=SenderID;
				myconnection.Open();
				SqlDataReader dr = mycommand.ExecuteReader();
				// Entries are "," separated; each holds ServiceID, ServiceItemID and the start and
				// end times in milliseconds since 1970.
				while(dr.Read())
				{
					if(strProfile.Length !=0 )
						strProfile.Append(",");
					
					strProfile.Append("ServiceID=");
					strProfile.Append(dr["ServiceID"].ToString());
				
					strProfile.Append(";ServiceItemID="); 
					if(dr["ServiceItemID"]!=null)
						strProfile.Append(dr["ServiceItemID"].ToString());
				
					strProfile.Append(";StartTime="); 
					DateTime serviceTime =(DateTime)dr["StartTime"];
					strProfile.Append(getTicksSince1970_1_1_0(serviceTime.Ticks).ToString());

					strProfile.Append(";EndTime="); 
					serviceTime = (DateTime)dr["EndTime"];
					strProfile.Append(getTicksSince1970_1_1_0(serviceTime.Ticks).ToString());
				}

				// An empty string means the user has no rows for this sender.
				return strProfile.ToString();
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"string GetUserProfileString( UserID, SenderID)-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"string GetUserProfileString( UserID, SenderID)-》" + ErrMsg);

			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"string GetUserProfileString( UserID, SenderID)-》" + ErrMsg);
			}
			finally
			{
				// Closes only when the connection is open.
				if(myconnection.State == System.Data.ConnectionState.Open)
					myconnection.Close();
			}
		}

		//根据用户帐号获取用户信息及Userprofile
		public bool GetUserProfileStringByAccount(String UserAccount , String SenderID , out String UserID ,out String NickName, out String UserProfile , out String ErrorDesc )
		{
			// Looks a user up by account without checking a password; the stored procedure
			// receives the literal "nopassword" as its password argument.
			UserID = "";NickName = ""; UserProfile = "";
			int ErrCode=-1;
			ErrorDesc = "";
			SqlConnection mycon = new System.Data.SqlClient.SqlConnection();
			try
			{
				mycon = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
				SqlCommand mycmd = new SqlCommand("dbo.Up_sso_GetUserInfoWithoutAuthentication", mycon);
				mycmd.CommandType = System.Data.CommandType.StoredProcedure;

				SqlParameter mypara = mycmd.Parameters.Add("@UserAccount", SqlDbType.VarChar, 65);
				mypara.Value = UserAccount;
				mypara.Direction = System.Data.ParameterDirection.Input;

				mypara = mycmd.Parameters.Add("@EncryptedPassword", SqlDbType.VarChar, 50);
				mypara.Value = "nopassword";
				mypara.Direction = System.Data.ParameterDirection.Input;
				
				mypara = mycmd.Parameters.Add("@UserID", SqlDbType.VarChar, 11);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@NickName", SqlDbType.VarChar, 20);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@Result", SqlDbType.Int, 4);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@Desc", SqlDbType.VarChar, 256);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mycon.Open();
				
				mycmd.ExecuteNonQuery();
				
				UserID = mycmd.Parameters["@UserID"].Value.ToString();
				NickName = mycmd.Parameters["@NickName"].Value.ToString();
				// @Result is still parsed, so a NULL there throws, but success is decided only by
				// a non-empty @UserID.
				int result = Int32.Parse(mycmd.Parameters["@Result"].Value.ToString());
				if(UserID != null && UserID != "")
				{
					//获取用户成功
					ErrorDesc ="成功获取用户信息";
					// A user without profile rows still returns true, with ErrorDesc saying the
					// profile is missing.
					UserProfile = this.GetUserProfileString(UserID, SenderID);
					if(UserProfile == "")
						ErrorDesc ="成功获取用户信息,但获取没有UserProfile信息!";
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrorDesc=e.Message;
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);

			}
			catch
			{
				ErrCode=-32;
				ErrorDesc="系统错误！";
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);
			}
			finally
			{
				mycon.Close();
			}

		}

		//从宽带账户查询Userprofile及其他信息
		public bool GetUserProfileStringByBroadBandAccount(String BroadBandAccount , String SenderID , 
			out string UserAccount ,out string EncryptedPwd ,out String UserID ,
			out String NickName, out String UserProfile , out String ErrorDesc )
		{
			// Finds a user by broadband account and returns the account, the stored encrypted
			// password, UserID, nickname and the SenderID profile.
			UserID = "";NickName = ""; UserProfile = ""; UserAccount="";
			int ErrCode=-1;
			ErrorDesc = "";
			EncryptedPwd = "";

			SqlConnection mycon = new System.Data.SqlClient.SqlConnection();
			try
			{
				mycon = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
				SqlCommand mycmd = new SqlCommand("dbo.Up_sso_GetUserInfoWithBroadBandAccount", mycon);
				mycmd.CommandType = System.Data.CommandType.StoredProcedure;

				SqlParameter mypara = mycmd.Parameters.Add("@BroadBandAccount", SqlDbType.VarChar, 40);
				mypara.Direction = System.Data.ParameterDirection.Input;
				mypara.Value = BroadBandAccount;

				mypara = mycmd.Parameters.Add("@UserID", SqlDbType.VarChar, 11);
				mypara.Direction = System.Data.ParameterDirection.Output;

				mypara = mycmd.Parameters.Add("@UserAccount", SqlDbType.VarChar, 65);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@EncryptedPwd", SqlDbType.VarChar, 50);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@NickName", SqlDbType.VarChar, 20);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@Result", SqlDbType.Int, 4);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@Desc", SqlDbType.VarChar, 256);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mycon.Open();
				
				mycmd.ExecuteNonQuery();
				
				UserAccount=mycmd.Parameters["@UserAccount"].Value.ToString();
				UserID = mycmd.Parameters["@UserID"].Value.ToString();
				NickName = mycmd.Parameters["@NickName"].Value.ToString();
				EncryptedPwd=mycmd.Parameters["@EncryptedPwd"].Value.ToString();
				// As in the account lookup, success is decided by a non-empty @UserID, not by
				// @Result.
				int result = Int32.Parse(mycmd.Parameters["@Result"].Value.ToString());
				if(UserID != null && UserID != "")
				{
					//获取用户成功
					ErrorDesc ="成功获取用户信息";
					UserProfile = this.GetUserProfileString(UserID, SenderID);
					if(UserProfile == "")
						ErrorDesc ="成功获取用户信息,但获取没有UserProfile信息!";
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrorDesc=e.Message;
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);

			}
			catch
			{
				ErrCode=-32;
				ErrorDesc="系统错误！";
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);
			}
			finally
			{
				mycon.Close();
			}

		}

		//宽带账户验证新逻辑，增加身份类型和支付类型返回

		public bool GetUserProfileStringByBroadBandAccount(String BroadBandAccount , String SenderID , 
			out string UserAccount ,out string EncryptedPwd ,out String UserID ,
			out String NickName, out String UserProfile , out string AuthType,out string PaymentAuthType,out String ErrorDesc )
		{
			// Same lookup as the overload above, but it calls the "ext" stored procedure. That
			// procedure also returns the two-character AuthType and PaymentAuthType.
			UserID = "";NickName = ""; UserProfile = ""; UserAccount="";
			int ErrCode=-1;
			ErrorDesc = "";
			EncryptedPwd = "";
			AuthType="";
			PaymentAuthType="";

			SqlConnection mycon = new System.Data.SqlClient.SqlConnection();
			try
			{
				mycon = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
				SqlCommand mycmd = new SqlCommand("dbo.Up_sso_GetUserInfoWithBroadBandAccountext", mycon);
				mycmd.CommandType = System.Data.CommandType.StoredProcedure;

				SqlParameter mypara = mycmd.Parameters.Add("@BroadBandAccount", SqlDbType.VarChar, 40);
				mypara.Direction = System.Data.ParameterDirection.Input;
				mypara.Value = BroadBandAccount;

				mypara = mycmd.Parameters.Add("@UserID", SqlDbType.VarChar, 11);
				mypara.Direction = System.Data.ParameterDirection.Output;

				mypara = mycmd.Parameters.Add("@UserAccount", SqlDbType.VarChar, 65);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@EncryptedPwd", SqlDbType.VarChar, 50);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@NickName", SqlDbType.VarChar, 20);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@AuthType", SqlDbType.VarChar, 2);
				mypara.Direction = System.Data.ParameterDirection.Output;

				mypara = mycmd.Parameters.Add("@PaymentAuthType", SqlDbType.VarChar, 2);
				mypara.Direction = System.Data.ParameterDirection.Output;

				mypara = mycmd.Parameters.Add("@Result", SqlDbType.Int, 4);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@Desc", SqlDbType.VarChar, 256);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mycon.Open();
				
				mycmd.ExecuteNonQuery();
				
				UserAccount=mycmd.Parameters["@UserAccount"].Value.ToString();
				UserID = mycmd.Parameters["@UserID"].Value.ToString();
				NickName = mycmd.Parameters["@NickName"].Value.ToString();
				EncryptedPwd=mycmd.Parameters["@EncryptedPwd"].Value.ToString();
				AuthType =mycmd.Parameters["@AuthType"].Value.ToString();
				PaymentAuthType = mycmd.Parameters["@PaymentAuthType"].Value.ToString();
				// A non-empty @UserID alone decides success; the two type outputs are returned as
				// the procedure gave them.
				int result = Int32.Parse(mycmd.Parameters["@Result"].Value.ToString());
				if(UserID != null && UserID != "")
				{
					//获取用户成功
					ErrorDesc ="成功获取用户信息";
					UserProfile = this.GetUserProfileString(UserID, SenderID);
					if(UserProfile == "")
						ErrorDesc ="成功获取用户信息,但获取没有UserProfile信息!";
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrorDesc=e.Message;
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);

			}
			catch
			{
				ErrCode=-32;
				ErrorDesc="系统错误！";
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);
			}
			finally
			{
				mycon.Close();
			}

		}

		public bool GetUserProfileStringByUserID(String UserID , String SenderID , out String NickName ,out String UserProfile , out string ErrorDesc )
		{
			string strUserAccount;
			NickName = "";
			UserProfile = "";
			int ErrCode=-1;
			ErrorDesc = "";

			SqlConnection mycon = new System.Data.SqlClient.SqlConnection();
			try
			{
				mycon = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
				SqlCommand mycmd = new SqlCommand("dbo.Up_sso_GetUserInfoWithoutAuthentication", mycon);
				mycmd.CommandType = System.Data.CommandType.StoredProcedure;

				SqlParameter mypara = mycmd.Parameters.Add("@UserID", SqlDbType.VarChar, 11);
				mypara.Direction = System.Data.ParameterDirection.Input;
				mypara.Value = UserID;

				mypara = mycmd.Parameters.Add("@EncryptedPassword", SqlDbType.VarChar, 50);
				mypara.Value = "nopassword";
				mypara.Direction = System.Data.ParameterDirection.Input;			

				mypara = mycmd.Parameters.Add("@UserAccount", SqlDbType.VarChar, 65);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@NickName", SqlDbType.VarChar, 20);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@Result", SqlDbType.Int, 4);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mypara = mycmd.Parameters.Add("@Desc", SqlDbType.VarChar, 256);
				mypara.Direction = System.Data.ParameterDirection.Output;
				
				mycon.Open();
				
				mycmd.ExecuteNonQuery();
				
				strUserAccount = mycmd.Parameters["@UserAccount"].Value.ToString();
				NickName = mycmd.Parameters["@NickName"].Value.ToString();
				int result = Int32.Parse(mycmd.Parameters["@Result"].Value.ToString());
				if(strUserAccount != null && strUserAccount != "")
				{
					//获取用户成功
					ErrorDesc ="成功获取用户信息";
					// The caller's UserID, not a value from the procedure, keys the profile query.
					UserProfile = this.GetUserProfileString(UserID, SenderID);
					if(UserProfile == "")
						ErrorDesc ="成功获取用户信息,但获取没有UserProfile信息!";
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrorDesc=e.Message;
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);

			}
			catch
			{
				ErrCode=-32;
				ErrorDesc="系统错误！";
				throw new DVAPException(ErrCode,"GetUserProfileStringByAcount-》" + ErrorDesc);
			}
			finally
			{
				mycon.Close();
			}

		}

		//GetSPUserProfileFromUserProfile 从User对象返回的UserProfile中提取SP需要的段
		private string GetSPUserProfileFromUserProfile(string UserProfile, string SPID)
		{
			// Keeps the comma-separated profile entries whose ServiceID value begins with the
			// 8-character SPID. For example, with SPID "AB123456" the entry
			// "ServiceID=AB123456X;..." is kept and "ServiceID=CD000000X;..." is dropped. A
			// ServiceID shorter than 8 characters throws from Substring, which surfaces as -31 in
			// GetUserInfo.
			string strRet="";

			if(UserProfile == null || SPID == null || UserProfile ==""||SPID =="")
				strRet="";
			else
			{
				string[] strPros=UserProfile.Split(",".ToCharArray());
				for(int n=0;n<strPros.Length;n++)
				{
					string[] strPro=strPros[n].Split(";".ToCharArray());
					// Field 0 of each entry is "ServiceID=<value>", and only the first 8
					// characters of that value are compared.
					if(strPro[0].Split("=".ToCharArray())[1].Substring(0,8) == SPID)
					{
						if(strRet!="")
							strRet+=",";
						strRet+=strPros[n];
					}
				}
			}

			return strRet;
		}

		/// <summary>
		/// GetLocalUserProfile 本地验证用户并获取用户信息，然后在接入端进行分发
		/// </summary>
		/// <param name="UserAccount"></param>
		/// <param name="Password"></param>
		/// <returns></returns>
		public int GetLocalUserProfile(string UserAccount, string Password, 
			                    string SenderID, out string UserID, out string NickName, out string UserProfile, out string ErrorDesc)
		{
			// Authenticates with the encrypted password and returns the stored procedure's Result
			// code. A 0 becomes 1 when the user has no SenderID profile.
			int ErrCode;

			UserID="";
			NickName="";
			UserProfile="";
			ErrCode=-1;
			ErrorDesc="意外错误!";

			SqlConnection myconnection = new SqlConnection();
			try
			{
				myconnection=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
			
				SqlCommand mycommand = new SqlCommand("dbo.Up_sso_GetUserInfoWithAuthentication", myconnection);
				mycommand.CommandType = System.Data.CommandType.StoredProcedure;
			
				SqlParameter pram = mycommand.Parameters.Add("@UserAccount", SqlDbType.VarChar, 65);
				pram.Value = UserAccount;
				pram.Direction = System.Data.ParameterDirection.Input;

				pram = mycommand.Parameters.Add("@EncryptedPassword", SqlDbType.VarChar, 50);
				pram.Value = Cryptogram.EncryptPassword(Password);
				pram.Direction = System.Data.ParameterDirection.Input;
			
				pram = mycommand.Parameters.Add("@UserID", SqlDbType.VarChar, 11);
				pram.Direction = System.Data.ParameterDirection.Output;
			
				pram = mycommand.Parameters.Add("@NickName", SqlDbType.VarChar, 20);
				pram.Direction = System.Data.ParameterDirection.Output;
			
				pram = mycommand.Parameters.Add("@Result", SqlDbType.Int, 4);
				pram.Direction = System.Data.ParameterDirection.Output;
			
				pram = mycommand.Parameters.Add("@Desc", SqlDbType.VarChar, 256);
				pram.Direction = System.Data.ParameterDirection.Output;
			
				myconnection.Open();
				mycommand.ExecuteNonQuery();

				UserID = mycommand.Parameters["@UserID"].Value.ToString();
				NickName = mycommand.Parameters["@NickName"].Value.ToString();
				int Result = int.Parse(mycommand.Parameters["@Result"].Value.ToString());
				ErrorDesc = mycommand.Parameters["@Desc"].Value.ToString();

				// The profile is fetched only for Result 0 with a non-empty UserID; every other
				// result is passed back unchanged with the procedure's Desc.
				if(Result == 0 && UserID != "")
				{
					UserProfile=GetUserProfileString(UserID, SenderID);
					if(UserProfile == "")
					{
						Result = 1;
						ErrorDesc = "用户验证成功,但是生成用户SPUserProfile的时候出现错误！";
					}
					return Result;
				}
				else
				{
					return Result;
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"GetLocalUserProfile-》" + ErrorDesc);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrorDesc=e.Message;
				throw new DVAPException(ErrCode,"GetLocalUserProfile-》" + ErrorDesc);
			}
			catch
			{
				ErrCode=-32;
				ErrorDesc="系统错误！";
				throw new DVAPException(ErrCode,"GetLocalUserProfile-》" + ErrorDesc);
			}
			finally
			{
				myconnection.Close();
			}
		}

		#endregion


		#region 内部函数

		/// <summary>
		/// getProvinceCodeFromUserAccount 从用户帐号中获取省份编码信息
		/// </summary>
		/// <param name="UserAccount"></param>
		/// <param name="provinceCode"></param>
		/// <returns></returns>
		private bool getProvinceCodeFromUserAccount(string UserAccount, out string provinceCode)
		{
			int ErrCode;
			string ErrMsg="";

			provinceCode="";
		
			try
			{
				if(UserAccount==null || UserAccount=="")
					return false;

				string strUserAccount=UserAccount;
				int index=UserAccount.LastIndexOf("@");
				if(index<0)
				{
					provinceCode="ZX";
					return true;
				}
				strUserAccount=strUserAccount.Substring(index+1);
				index=strUserAccount.IndexOf(".");
				if(index>0)
				{
					provinceCode=strUserAccount.Substring(0,index);
					provinceCode=provinceCode.ToUpper();
					if("CHINAVNET" == provinceCode)
						provinceCode = "ZX"; 
					return true;
				}
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"从用户帐号中获取省份编码信息-》" + ErrMsg);
			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"从用户帐号中获取省份编码信息-》" + ErrMsg);
			}		
			return false;
		} 

		/// <summary>
		/// GenerateVNetToken
		/// </summary>
		/// <param name="theUser">登陆用户信息</param>
		/// <param name="SPID">服务商标识</param>
		/// <param name="UserToken">返回用于登陆的令牌信息</param>
		/// <returns>成功true，失败false</returns>
		public bool GenerateVNetToken(UserInfo theUser,string SPID,out string UserToken)
		{
			// Builds
			// "UserAccount=..;UserID=..;ExpireTime=<ms>;NickName=..;SPList=A,B;AuthType=..;PaymentAuthType=..$<hash(UserID+UserAccount)>".
			// It encrypts this with the current key and VnetIV and returns
			// "UserToken:<secretID>:<Base64>", the form both validators parse by position.
			int ErrCode=-1;
			string ErrMsg="";

			try
			{
				//生成填充的数据及其访问序列
				StringBuilder strContent=new StringBuilder();

				strContent.Append(TokenUserAccount);
				strContent.Append(theUser.UserAccount);
				strContent.Append(TokenSeparator);
				strContent.Append(TokenUserID);
				strContent.Append(theUser.UserID);
				strContent.Append(TokenSeparator);
				strContent.Append(TokenExpireTime);
				// The expiry is now plus UserTokenExpireSecond in milliseconds since 1970. For
				// example, 1800 seconds adds 1800000.
				strContent.Append(getTicksSince1970_1_1_0(System.DateTime.Now.AddSeconds(UserTokenExpireSecond).Ticks).ToString());
				strContent.Append(TokenSeparator);
				strContent.Append(TokenNickName);
				strContent.Append(theUser.NickName);
				strContent.Append(TokenSeparator);

				strContent.Append(TokenSPList);
				//超过一个就插分隔符
				for(int j=0;j<theUser.SPList.Count;j++)
				{
					// Separators go between entries only, so an empty list produces "SPList="
					// followed directly by ";".
					if(j!=0)
						strContent.Append(SPListSeparator);
					strContent.Append(theUser.SPList[j].ToString());
				}
				//添加当前SP的标识
				if(SPID != "" && !theUser.SPList.Contains(SPID))
				{
					//如果SPList中已经有值了，则插分隔符
					if (theUser.SPList.Count != 0)
						strContent.Append(SPListSeparator);
					//添加SPID
					strContent.Append(SPID);
				}
				//验证授权类型（认证，授权，支付，欠费等）
				strContent.Append(TokenSeparator);
				strContent.Append(TokenAuthType);
				// AuthType and PaymentAuthType land at positions 5 and 6 that the validators read;
				// a null value is appended as empty text.
				strContent.Append(theUser.AuthType);

				//支付标志
				strContent.Append(TokenSeparator);
				strContent.Append(TokenPaymentAuthType);
				strContent.Append(theUser.PaymentAuthType);

				strContent.Append(DigestSeparator);
			
				//生成摘要
				strContent.Append(Cryptogram.ComputeHashString(theUser.UserID + theUser.UserAccount));
			
				//生成令牌部分Token+Digest

				string newSecretID = "";
				byte[] key;
				byte[] destination;
				// New tokens always use the current key, and its secret ID goes into the prefix.
				// The validators compare that prefix with the ID of the key that decrypted the
				// token.
				key=KeyManager.ReadVnetKEYfromDB(out newSecretID);
				if(key==null )
					throw new DVAPException(-21, "VKey不能为空!");

				if(Cryptogram.Encrypt(key,KeyManager.VnetIV,Cryptogram.ConvertStringToByteArray(strContent.ToString()),out destination))
				{
					UserToken=Cryptogram.ToBase64String(destination);
					// With a 6-character secret ID the prefix is exactly the 17 characters the
					// validators strip off.
					UserToken = "UserToken:" + newSecretID + ":" + UserToken;
					return true;
				}
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				ErrCode=e.ExceptionID;
				ErrMsg=e.ExceptionMessage;
				throw new DVAPException(ErrCode,"生成UserToken-》" + ErrMsg);
			}
			catch(Exception e)
			{
				ErrCode=-31;
				ErrMsg=e.Message;
				throw new DVAPException(ErrCode,"生成UserToken-》" + ErrMsg);

			}
			catch
			{
				ErrCode=-32;
				ErrMsg="系统错误！";
				throw new DVAPException(ErrCode,"生成UserToken-》" + ErrMsg);
			}

			// Reached only when Cryptogram.Encrypt returns false.
			UserToken="";
			return false;
		}
		#endregion


		/// <summary>
		/// 将DateTime的Ticks转换为自1970-01-01 00:00:00起的毫秒数
		/// </summary>
		/// <param name="DateTimeTicks"></param>
		/// <returns></returns>
		public long getTicksSince1970_1_1_0(long DateTimeTicks)
		{
			// The reference date is parsed on each call, and the difference in 100-nanosecond
			// ticks is divided by 10000 to give milliseconds. For example, one second after the
			// reference is 10000000 ticks, which gives 1000. Callers pass DateTime.Now ticks, so
			// the values count from midnight 1970 in local time.
			DateTime referDateTime = System.DateTime.Parse("1970-01-01 00:00:00");
			long referDateTimeTicks = referDateTime.Ticks;
			return (DateTimeTicks - referDateTimeTicks )/ 10000;
		}


		/// <summary>
		/// 此接口是针对广州增加的同个用户给出不同的账号的情况
		/// </summary>
		/// <returns></returns>
		public bool CheckSPRightInvokLogin(string SPID)
		{
			// Returns true only for an exact match against one of the "$"-separated SPIDs in the
			// "SPRightInvokeLogin" setting; a missing or empty setting, or any exception, gives
			// false.
			try
			{
				string strSPIDs = System.Configuration.ConfigurationSettings.AppSettings["SPRightInvokeLogin"];
				if(strSPIDs == null || strSPIDs == "")
					return false;
				foreach(string spid in strSPIDs.Split('$'))
				{
					if(spid == SPID)
						return true;
				}
			}
			catch(Exception e)
			{
				return false;
			}
			return false;
		}

		/// <summary>
		/// Returns "02" when the stored procedure reports "02" and "00" for any other value. Any
		/// exception returns "", which GenerateSPToken then appends after "*".
		/// </summary>
		public string GetUserTypeByUserID(string UserID)
		{
			string strUserType ="";
			SqlConnection mycon = new System.Data.SqlClient.SqlConnection();
			try
			{
				mycon = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);

				SqlCommand mycmd = new SqlCommand("Up_sso_GetUserTypeByUserID", mycon);
				mycmd.CommandType = System.Data.CommandType.StoredProcedure;

				SqlParameter mypara = mycmd.Parameters.Add("@UserID", SqlDbType.VarChar, 11);
				mypara.Value = UserID;
				mypara.Direction = System.Data.ParameterDirection.Input;

				mypara = mycmd.Parameters.Add("@UserType", SqlDbType.VarChar,2);
				mypara.Direction = System.Data.ParameterDirection.Output;

				mycon.Open();
				mycmd.ExecuteNonQuery();

				strUserType=mycmd.Parameters["@UserType"].Value.ToString();
				if(strUserType !="02")
					strUserType = "00";
				return strUserType;
			}
			catch(Microsoft.ZJVNET.CommonFunction.ErrorHandling.DVAPException e)
			{
				return "";
			}
			catch(Exception e)
			{
				return "";
			}
			catch
			{
				return "";
			}
			finally
			{
				mycon.Close();
			}
		}

		#region 用户迁移功能代码

		/// <summary>
		/// <para>用户迁移接口:检查用户密码是否为老的密码</para>
		/// <para>若是，则将类型为老的密码的用户添加到迁移日志表中</para>
		/// <para>否则，返回 false; 之前已经校验过密码是否是有效密码</para>
		/// </summary>
		/// <param name="UserAccount">用户标识 </param>
		/// <param name="Password">用户密码</param>
		/// <returns></returns>
		public bool CheckOldUser(string UserAccount, string Password)
		{
			// Runs only when the stored password equals ComputeHashString(Password). It then
			// rewrites the password with EncryptPassword and logs the user in OldUserMigrationLog,
			// both in one transaction, and returns true only after the commit.
			SqlConnection sqlConn = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
			SqlDataReader sqlDataReader = null;

			try
			{
				// A parameterised query by account; only the first matching row is read.
				string strSQL = "select UserId,EncryptedPassword from [User] where UserAccount=@UserAccount";
				SqlCommand sqlComm = new SqlCommand(strSQL, sqlConn);
				sqlConn.Open();
				sqlComm.Parameters.Add("@UserAccount",SqlDbType.VarChar, 65).Value = UserAccount;
				sqlDataReader = sqlComm.ExecuteReader();
				
				// An unknown account returns false without changing anything.
				if (!sqlDataReader.Read()) 
					return false;
				
				string userId = sqlDataReader["UserId"].ToString(); 
				string encryptedPassword = sqlDataReader["EncryptedPassword"].ToString(); 
				string encryptedPassword2 = Cryptogram.ComputeHashString(Password);
				
				//如果用户密码不是老密码，返回false
				if (encryptedPassword != encryptedPassword2) 
					return false;
		
				//关闭之前的连接
				sqlConn.Close();
				// Closing and reopening frees the connection from the still-open data reader,
				// which would otherwise block the transaction's commands on the same connection.
				sqlConn.Open();
				SqlTransaction tran = sqlConn.BeginTransaction();
				try
				{
					//更新用户表中的密码为新的加密方法加密后的密码
					string newEncryptedPassword = Cryptogram.EncryptPassword(Password);
					strSQL = "update [User] set EncryptedPassword=@EncryptedPassword where UserId=@UserId";
					sqlComm = new SqlCommand(strSQL, sqlConn, tran);
					sqlComm.Parameters.Add("@EncryptedPassword",SqlDbType.VarChar, 50).Value = newEncryptedPassword;
					// The string userId is sent through an Int parameter, so a non-numeric value
					// fails when the command runs and ends in rollback and false.
					sqlComm.Parameters.Add("@UserId",SqlDbType.Int, 11).Value = userId;
					// Zero rows updated means the user vanished between the read and the update,
					// so the transaction is rolled back.
					if (sqlComm.ExecuteNonQuery() <1) 
					{
						tran.Rollback();
						return false;
					}
					
					//插入用户密码为老密码的用户编号到迁移日志表中
					strSQL = "INSERT INTO OldUserMigrationLog(UserId,MigrationDate) VALUES(@UserId,getdate())";
					sqlComm = new SqlCommand(strSQL, sqlConn, tran);
					sqlComm.Parameters.Add("@UserId",SqlDbType.Int, 11).Value = userId;
					// The log insert must also affect a row, or the password update is rolled back
					// with it.
					if (sqlComm.ExecuteNonQuery() <1) 
					{
						tran.Rollback();
						return false;
					}
					
					tran.Commit();
					return true;
				}
				catch(Exception e)
				{
					// Any failure inside the transaction rolls back both statements and reports
					// false instead of throwing.
					tran.Rollback();
					return false;
				}
		 	}
			catch(Exception e)
			{
				// Errors outside the transaction, such as a failed connection, also return false
				// rather than a DVAPException.
				return false;
			}
			finally
			{
				// The reader is closed even after the early returns above.
				if (sqlDataReader != null)
					sqlDataReader.Close();
				if (sqlConn.State == System.Data.ConnectionState.Open)
					sqlConn.Close();
			}
		}
		#endregion

		//为宽带统一认证提供，返回用户对应的宽带账号
		private string CheckBroadBandwidthUser(string userId)
		{
			// Returns the trimmed broadband account for a UserId, or null when there is no row,
			// the value is blank or any exception occurs.
			SqlConnection sqlConn = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
			SqlDataReader sqlDataReader = null;
			try
			{
				string strSQL = "SELECT BroadBandwidthAccount FROM [User] WHERE UserId = @UserId";
				SqlCommand sqlComm = new SqlCommand(strSQL, sqlConn);
				sqlConn.Open();
				sqlComm.Parameters.Add("@UserId",SqlDbType.Int, 11).Value = userId;
				sqlDataReader = sqlComm.ExecuteReader();
				
				if (!sqlDataReader.Read()) 
					return null;
			
				// A NULL column converts to "", which the blank check below turns into null.
				string strBroadBandAccount  = sqlDataReader["BroadBandwidthAccount"].ToString(); 
				if(strBroadBandAccount == null || strBroadBandAccount.Trim()=="")
					return null;
				return strBroadBandAccount.Trim();
			}
			catch(Exception e)
			{
				return null;
			}
			finally
			{
				if(sqlDataReader != null)
					sqlDataReader.Close();
				if(sqlConn.State == System.Data.ConnectionState.Open)
					sqlConn.Close();
			}
		}

	}
}
