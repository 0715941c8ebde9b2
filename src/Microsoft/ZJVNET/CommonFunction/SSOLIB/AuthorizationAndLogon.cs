/*
 * Logs users in, validates single sign-on tokens and reads profile data by wrapping a TokenManager
 * inside an ASP.NET request, and classifies accounts through SQL Server stored procedures. Most
 * methods obtain the manager from GetTM, which uses the UseRemoting app setting to build a local
 * instance, a remoting proxy, or an instance made after the remoting configuration has been loaded
 * once per AppDomain. Successful logins and validations copy the user's ID, account, nickname and
 * SP list into the session and write the UserToken cookie through ReSetCookie; UpdateSPID and
 * Logout later read or clear that same session and cookie. Most wrappers turn failures into
 * DVAPException: -11 for ordinary exceptions and -12 for non-CLS ones, while an incoming
 * DVAPException keeps its own code.
 */
using System;
using Microsoft.ZJVNET.CommonFunction.ErrorHandling;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Collections;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB
{
	/// <summary>
	/// Stateless static facade, apart from the two static fields below; every public method reads
	/// HttpContext.Current unless its comment says otherwise, so those methods need a live request
	/// with session state enabled.
	/// </summary>
	public class AuthorizationAndLogon
	{
		/// <summary>
		/// Set once RemotingConfiguration.Configure succeeds, so later GetTM calls in the same
		/// AppDomain skip reloading the configuration; it is never reset.
		/// </summary>
		private static bool bConfigured = false;
		/// <summary>
		/// Built by the type initializer, so an exception thrown from GetTM here surfaces as a
		/// TypeInitializationException the first time the class is touched; the methods below call
		/// GetTM again rather than reading this field.
		/// </summary>
		public static TokenManager tm = GetTM();
		private string VNETDomain = System.Configuration.ConfigurationSettings.AppSettings["VNETDomain"];
//----------------------------------------------基本函数-----------------------------------------------------
		public static TokenManager GetTM()
		{
			// Result and ErrorDesc only matter on the outer catch path; errors from the two
			// Configure attempts are stored here but not thrown, so the method still falls through
			// to the final new TokenManager().
			string ErrorDesc="";
			int Result=0;
			try
			{
				// UseRemoting "0" gives an in-process manager and "2" gives a proxy at
				// RemotingServer + "/TokenManager"; any other value, including a missing setting,
				// takes the configured-remoting branch.
				if (System.Configuration.ConfigurationSettings.AppSettings["UseRemoting"] =="0")
				{//no remoting
					return new TokenManager();
				}
				else if (System.Configuration.ConfigurationSettings.AppSettings["UseRemoting"]=="2")
				{//use remoting
					// Activator.GetObject only builds a proxy and does not contact the server, so
					// a wrong RemotingServer address shows up on the first TokenManager call, not
					// here.
					return (TokenManager)Activator.GetObject(typeof(TokenManager),   System.Configuration.ConfigurationSettings.AppSettings["RemotingServer"]+"/TokenManager");
				}
				else
				{//use managed remoting
					if (!bConfigured)
					{
						try
						{
							// Tries web.config in the application base directory first; if that
							// fails, the AppDomain's FriendlyName + ".config" is tried as a second
							// source.
							System.Runtime.Remoting.RemotingConfiguration.Configure(AppDomain.CurrentDomain.BaseDirectory+"\\web.config");
							bConfigured = true;
						}
						catch (Exception ex)
						{
							Result=-6;
							ErrorDesc="没有成功的获取SSOREMOTING配置信息!"+ex.Message;
						}
					}
					if (!bConfigured)
					{
						try
						{
							System.Runtime.Remoting.RemotingConfiguration.Configure(AppDomain.CurrentDomain.FriendlyName +".config");
							bConfigured = true;
						}
						catch (Exception ex)
						{
							Result=-6;
							ErrorDesc="没有成功的获取SSOREMOTING配置信息!"+ex.Message;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Result=-7;
				ErrorDesc="没有成功的GetTM!"+ex.Message;

				throw new DVAPException(Result,ErrorDesc);
			}
			// Reached by the configured-remoting branch. If the loaded configuration registers
			// TokenManager as a client type, this new returns a remote proxy; otherwise it is a
			// local object.
			return new TokenManager();
		}

		public static string GetUserType(string UserAccount, out int Result, out string ErrorMsg)
		{
			Result=0;
			ErrorMsg="";

			SqlConnection  DBconn=new SqlConnection();
			try
			{
				// A fresh connection is opened on each call and closed in finally, so nothing is
				// held between calls.
				DBconn.ConnectionString=System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"];
				SqlCommand myCmd =new SqlCommand("dbo.Up_sso_GetUserType",DBconn);

				myCmd.CommandType=CommandType.StoredProcedure;
				SqlParameter parameter = myCmd.Parameters.Add("@UserAccount",SqlDbType.VarChar, 65);
				parameter.Value=UserAccount;
				parameter.Direction=ParameterDirection.Input;
				parameter = myCmd.Parameters.Add("@UserType",  SqlDbType.VarChar, 2);
				parameter.Direction = ParameterDirection.Output;
				parameter = myCmd.Parameters.Add("@Result", SqlDbType.Int, 4);
				parameter.Direction = ParameterDirection.Output;
				parameter = myCmd.Parameters.Add("@Desc", SqlDbType.VarChar, 256);
				parameter.Direction = ParameterDirection.Output;

				DBconn.Open();
				myCmd.ExecuteNonQuery();
				// If the procedure leaves @Result NULL, the value's ToString gives an empty
				// string, int.Parse throws FormatException, and the caller receives DVAPException
				// -31.
				Result=int.Parse(myCmd.Parameters["@Result"].Value.ToString());
				ErrorMsg=myCmd.Parameters["@Desc"].Value.ToString();
				string userType=myCmd.Parameters["@UserType"].Value.ToString();
				return userType;
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorMsg=e.ExceptionMessage;
				throw new DVAPException(Result,"GetUserType（获取用户类型）-》"+ErrorMsg);
			}
			catch (Exception e)
			{
				Result=-31;
				ErrorMsg=e.Message;
				throw new DVAPException(Result,"GetUserType（获取用户类型）-》"+ErrorMsg);
			}
			catch
			{
				Result=-32;
				ErrorMsg="系统错误！";
				throw new DVAPException(Result,"GetUserType（获取用户类型）-》"+ErrorMsg);
			}
			finally
			{
				DBconn.Close();
			}
		}
//----------------------------------------------登陆认证、授权-----------------------------------------------------
		public static int LoginAndAuthorization(string UserAccount,string Password,string SPID,out string SPToken,out string ErrorDesc)
		{			
			// Return codes: 0 for login plus SP token, 1 when login succeeded but GenerateSPToken
			// failed, the user's own Result when it is negative, and -1 when GetUserInfo returned
			// null. On 0 and 1, ErrorDesc is a message followed by "$" and the UserID, so callers
			// split on "$" to get the ID.
			int Result=-1;
			SPToken="";
			ErrorDesc="";
			try
			{
				TokenManager tm=GetTM();
				UserInfo theUser=tm.GetUserInfo(UserAccount,Password,SPID);
				// Session values and the cookie are written before the SP token is tried, so a
				// return of 1 still leaves the request logged in, only without Session["SPToken"].
				if (theUser!=null&&theUser.Result>=0)
				{
					HttpContext.Current.Session["UserID"]=theUser.UserID;
					HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
					HttpContext.Current.Session["NickName"]=theUser.NickName;
					HttpContext.Current.Session["SPList"]=theUser.SPList;
					// The cookie carries the user-level token from GetUserInfo, while the
					// SP-specific token is kept only in session and the out parameter.
					ReSetCookie(theUser.UserToken);
					HttpContext.Current.Session["SPID"] =SPID;
					if (tm.GenerateSPToken(theUser,SPID,out SPToken))	
					{
						HttpContext.Current.Session["SPToken"]=SPToken;
						// The login record is written only on full success (return 0), using the
						// client address of the current request.
						UserActionLogger.LogUserLoginRecord(theUser.UserID,HttpContext.Current.Request.UserHostAddress);
						ErrorDesc="登陆成功";
						ErrorDesc=ErrorDesc+"$"+theUser.UserID;
						return 0;
					}
					else
					{
						ErrorDesc="登陆成功,但是没有成功获取SP相关用户的SPToken的信息";
						ErrorDesc=ErrorDesc+"$"+theUser.UserID;
						return 1;
					}
				}
				else
				{
					if (theUser!=null)
					{
						SPToken="";
						ErrorDesc=theUser.ErrorDesc;
						return theUser.Result;
					}
					else
					{
						// Builds a placeholder user carrying Result -1 so GenerateSPToken still
						// runs for an unknown account; whatever token it yields is passed back in
						// SPToken, but the return stays -1.
						theUser=new UserInfo("","","",0,"",null,"",Result,"不存在这个用户");
						if (!tm.GenerateSPToken(theUser,SPID,out SPToken))SPToken="";
						ErrorDesc="不存在这个用户!";
						return Result;
					}
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				// A DVAPException is rethrown with the same code and message, without the "认证授权-》"
				// prefix the other catches add.
				throw new DVAPException(Result,ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"认证授权-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"认证授权-》"+ErrorDesc);
			}			
		}
		/// <summary>
		/// Same flow and return codes as the SPID-only overload, but AuthType and PaymentAuthType
		/// are forwarded to the five-argument GetUserInfo, and the placeholder for an unknown user
		/// uses the eleven-argument UserInfo constructor.
		/// </summary>
		public static int LoginAndAuthorization(string UserAccount,string Password,string AuthType,string PaymentAuthType,string SPID,out string SPToken,out string ErrorDesc)
		{			
			int Result=-1;
			SPToken="";
			ErrorDesc="";
			try
			{
				TokenManager tm=GetTM();
				UserInfo theUser=tm.GetUserInfo(UserAccount,Password,AuthType,PaymentAuthType,SPID);
				if (theUser!=null&&theUser.Result>=0)
				{
					HttpContext.Current.Session["UserID"]=theUser.UserID;
					HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
					HttpContext.Current.Session["NickName"]=theUser.NickName;
					HttpContext.Current.Session["SPList"]=theUser.SPList;
					ReSetCookie(theUser.UserToken);
					HttpContext.Current.Session["SPID"] =SPID;
					if (tm.GenerateSPToken(theUser,SPID,out SPToken))	
					{
						HttpContext.Current.Session["SPToken"]=SPToken;
						UserActionLogger.LogUserLoginRecord(theUser.UserID,HttpContext.Current.Request.UserHostAddress);
						ErrorDesc="登陆成功";
						ErrorDesc=ErrorDesc+"$"+theUser.UserID;
						return 0;
					}
					else
					{
						ErrorDesc="登陆成功,但是没有成功获取SP相关用户的SPToken的信息";
						ErrorDesc=ErrorDesc+"$"+theUser.UserID;
						return 1;
					}
				}
				else
				{
					if (theUser!=null)
					{
						SPToken="";
						ErrorDesc=theUser.ErrorDesc;
						return theUser.Result;
					}
					else
					{
						theUser=new UserInfo("","","",0,"",null,"","","",Result,"不存在这个用户");
						if (!tm.GenerateSPToken(theUser,SPID,out SPToken))SPToken="";
						ErrorDesc="不存在这个用户!";
						return Result;
					}
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"认证授权-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"认证授权-》"+ErrorDesc);
			}			
		}
		/// <summary>
		/// Same as the three-input SPID overload, except that LoginSource is passed to the login
		/// record so logins can be told apart by source.
		/// </summary>
		public static int LoginAndAuthorization(string LoginSource,string UserAccount,string Password,string SPID,out string SPToken,out string ErrorDesc)
		{			
			int Result=-1;
			SPToken="";
			ErrorDesc="";
			try
			{
				TokenManager tm=GetTM();
				UserInfo theUser=tm.GetUserInfo(UserAccount,Password,SPID);
				if (theUser!=null&&theUser.Result>=0)
				{
					HttpContext.Current.Session["UserID"]=theUser.UserID;
					HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
					HttpContext.Current.Session["NickName"]=theUser.NickName;
					HttpContext.Current.Session["SPList"]=theUser.SPList;
					ReSetCookie(theUser.UserToken);
					HttpContext.Current.Session["SPID"] =SPID;
					if (tm.GenerateSPToken(theUser,SPID,out SPToken))	
					{
						HttpContext.Current.Session["SPToken"]=SPToken;
						UserActionLogger.LogUserLoginRecord(LoginSource,theUser.UserID,HttpContext.Current.Request.UserHostAddress);
						ErrorDesc="登陆成功";
						ErrorDesc=ErrorDesc+"$"+theUser.UserID;
						return 0;
					}
					else
					{
						ErrorDesc="登陆成功,但是没有成功获取SP相关用户的SPToken的信息";
						ErrorDesc=ErrorDesc+"$"+theUser.UserID;
						return 1;
					}
				}
				else
				{
					if (theUser!=null)
					{
						SPToken="";
						ErrorDesc=theUser.ErrorDesc;
						return theUser.Result;
					}
					else
					{
						theUser=new UserInfo("","","",0,"",null,"",Result,"不存在这个用户");
						if (!tm.GenerateSPToken(theUser,SPID,out SPToken))SPToken="";
						ErrorDesc="不存在这个用户!";
						return Result;
					}
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"认证授权-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"认证授权-》"+ErrorDesc);
			}			
		}
		/// <summary>
		/// Combines the LoginSource and AuthType/PaymentAuthType variants: both are forwarded, and
		/// the return codes and session effects match the overloads above.
		/// </summary>
		public static int LoginAndAuthorization(string LoginSource,string UserAccount,string Password,string AuthType,string PaymentAuthType,string SPID,out string SPToken,out string ErrorDesc)
		{			
			int Result=-1;
			SPToken="";
			ErrorDesc="";
			try
			{
				TokenManager tm=GetTM();
				UserInfo theUser=tm.GetUserInfo(UserAccount,Password,AuthType,PaymentAuthType,SPID);
				if (theUser!=null&&theUser.Result>=0)
				{
					HttpContext.Current.Session["UserID"]=theUser.UserID;
					HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
					HttpContext.Current.Session["NickName"]=theUser.NickName;
					HttpContext.Current.Session["SPList"]=theUser.SPList;
					ReSetCookie(theUser.UserToken);
					HttpContext.Current.Session["SPID"] =SPID;
					if (tm.GenerateSPToken(theUser,SPID,out SPToken))	
					{
						HttpContext.Current.Session["SPToken"]=SPToken;
						UserActionLogger.LogUserLoginRecord(LoginSource,theUser.UserID,HttpContext.Current.Request.UserHostAddress);
						ErrorDesc="登陆成功";
						ErrorDesc=ErrorDesc+"$"+theUser.UserID;
						return 0;
					}
					else
					{
						ErrorDesc="登陆成功,但是没有成功获取SP相关用户的SPToken的信息";
						ErrorDesc=ErrorDesc+"$"+theUser.UserID;
						return 1;
					}
				}
				else
				{
					if (theUser!=null)
					{
						SPToken="";
						ErrorDesc=theUser.ErrorDesc;
						return theUser.Result;
					}
					else
					{
						theUser=new UserInfo("","","",0,"",null,"","","",Result,"不存在这个用户");
						if (!tm.GenerateSPToken(theUser,SPID,out SPToken))SPToken="";
						ErrorDesc="不存在这个用户!";
						return Result;
					}
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"认证授权-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"认证授权-》"+ErrorDesc);
			}			
		}

		/// <summary>
		/// Does not touch HttpContext: nothing is stored in session, no cookie is set, and the
		/// caller supplies the client address. The user ID comes back through userid instead of
		/// being appended to ErrorDesc, so ErrorDesc holds no "$" suffix here.
		/// </summary>
		public static int LoginAndAuthorization(string LoginSource,string UserAccount,string Password,string AuthType,string PaymentAuthType,string SPID,string UserHostAddress,out string userid,out string SPToken,out string ErrorDesc)
		{			
			int Result=-1;
			SPToken="";
			ErrorDesc="";
			userid="";
			try
			{
				TokenManager tm=GetTM();
				UserInfo theUser=tm.GetUserInfo(UserAccount,Password,AuthType,PaymentAuthType,SPID);
				if (theUser!=null&&theUser.Result>=0)
				{
					// userid is set before the SP token is tried, so a return of 1 still reports
					// who logged in.
					userid=theUser.UserID;
					if (tm.GenerateSPToken(theUser,SPID,out SPToken))	
					{
						UserActionLogger.LogUserLoginRecord(LoginSource,theUser.UserID,UserHostAddress);
						ErrorDesc="登陆成功";
						return 0;
					}
					else
					{
						ErrorDesc="登陆成功,但是没有成功获取SP相关用户的SPToken的信息";
						return 1;
					}
				}
				else
				{
					if (theUser!=null)
					{
						SPToken="";
						ErrorDesc=theUser.ErrorDesc;
						return theUser.Result;
					}
					else
					{
						theUser=new UserInfo("","","",0,"",null,"","","",Result,"不存在这个用户");
						if (!tm.GenerateSPToken(theUser,SPID,out SPToken))SPToken="";
						ErrorDesc="不存在这个用户!";
						return Result;
					}
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"认证授权-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"认证授权-》"+ErrorDesc);
			}			
		}

		/// <summary>
		/// Authorizes a UserInfo the caller already holds. SPList[0] is taken as the SP, a VNet
		/// token is generated for it, and that token, not theUser.UserToken, goes into the cookie.
		/// Returns 0 with an SP token, 1 without one, and -1 when the user is null, negative or has
		/// no SP list.
		/// </summary>
		public static int AuthorizationByUserInfo(UserInfo theUser,out string SPToken,out string ErrorDesc)
		{
			int Result=-1;
			SPToken="";
			ErrorDesc="";
			try
			{
				SPToken="";
				ErrorDesc="";
				TokenManager tm=GetTM();
				if (theUser!=null&&theUser.Result>=0&&theUser.SPList!=null)
				{
					string vnetToken;
					// An SPList with no entries throws ArgumentOutOfRangeException here, which the
					// catch below turns into DVAPException -11.
					string userSPId = theUser.SPList[0].ToString();
					// When GenerateVNetToken fails, nothing is written and control leaves the try
					// block, so the final return gives Result, which is still -1.
					if(tm.GenerateVNetToken(theUser,userSPId,out vnetToken))
					{
						HttpContext.Current.Session["UserID"]=theUser.UserID;
						HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
						HttpContext.Current.Session["NickName"]=theUser.NickName;
						HttpContext.Current.Session["SPList"]=theUser.SPList;
						ReSetCookie(vnetToken);
						HttpContext.Current.Session["SPID"] = userSPId;
						if (tm.GenerateSPToken(theUser,userSPId,out SPToken))	
						{
							HttpContext.Current.Session["SPToken"]=SPToken;
							ErrorDesc="成功获取授权";
							return 0;
						}
						else
						{
							ErrorDesc="没有成功获取SP相关用户的SPToken的信息";
							return 1;
						}
					}
				}
				else
				{
					ErrorDesc="不存在这个用户!";
					return -1;
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"认证授权（传递UserInfo的数据结构进行认证）-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"认证授权（传递UserInfo的数据结构进行认证）-》"+ErrorDesc);
			}	
			return Result;
		}
//----------------------------------------------认证授权-----------------------------------------------------
		public static int LoginAndAuthorization(string UserAccount,string Password,out string ErrorDesc)
		{
			// Account-only login: SPID is passed as an empty string and no SP token is made.
			// Returns 0 on success, the user's Result when negative, and -1 with an empty
			// ErrorDesc when GetUserInfo returns null.
			int Result=-1;
			ErrorDesc="";
			// GetTM runs outside the try, so a DVAPException from it reaches the caller without
			// the "认证-》" prefix the catches below add.
			TokenManager tm=GetTM();
			try
			{
				UserInfo theUser=tm.GetUserInfo(UserAccount,Password,"");
				if (theUser!=null&&theUser.Result>=0)
				{

					// In this group of overloads the login record is written before the session is
					// filled, and on success ErrorDesc is the user's own ErrorDesc rather than a
					// fixed message.
					UserActionLogger.LogUserLoginRecord(theUser.UserID,HttpContext.Current.Request.UserHostAddress);
					HttpContext.Current.Session["UserID"]=theUser.UserID;
					HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
					HttpContext.Current.Session["NickName"]=theUser.NickName;
					HttpContext.Current.Session["SPList"]=theUser.SPList;
					ErrorDesc=theUser.ErrorDesc;
					ReSetCookie(theUser.UserToken);
					return 0;
				}
				else
				{
					if (theUser!=null)
					{
						ErrorDesc=theUser.ErrorDesc;
						return theUser.Result;
					}
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			return Result;
		}
		

		/// <summary>
		/// Same as the account-only overload, with AuthType and PaymentAuthType forwarded to
		/// GetUserInfo.
		/// </summary>
		public static int LoginAndAuthorization(string UserAccount,string Password,string AuthType,string PaymentAuthType, out string ErrorDesc)
		{
			int Result=-1;
			ErrorDesc="";
			TokenManager tm=GetTM();
			try
			{
				UserInfo theUser=tm.GetUserInfo(UserAccount,Password,AuthType,PaymentAuthType,"");
				if (theUser!=null&&theUser.Result>=0)
				{

					UserActionLogger.LogUserLoginRecord(theUser.UserID,HttpContext.Current.Request.UserHostAddress);
					HttpContext.Current.Session["UserID"]=theUser.UserID;
					HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
					HttpContext.Current.Session["NickName"]=theUser.NickName;
					HttpContext.Current.Session["SPList"]=theUser.SPList;
					ErrorDesc=theUser.ErrorDesc;
					ReSetCookie(theUser.UserToken);
					return 0;
				}
				else
				{
					if (theUser!=null)
					{
						ErrorDesc=theUser.ErrorDesc;
						return theUser.Result;
					}
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			return Result;
		}

		/// <summary>
		/// Same as the account-only overload, with LoginSource forwarded to the login record.
		/// </summary>
		public static int LoginAndAuthorization(string LoginSource,string UserAccount,string Password,out string ErrorDesc)
		{
			int Result=-1;
			ErrorDesc="";
			TokenManager tm=GetTM();
			try
			{
				UserInfo theUser=tm.GetUserInfo(UserAccount,Password,"");
				if (theUser!=null&&theUser.Result>=0)
				{

					UserActionLogger.LogUserLoginRecord(LoginSource,theUser.UserID,HttpContext.Current.Request.UserHostAddress);
					HttpContext.Current.Session["UserID"]=theUser.UserID;
					HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
					HttpContext.Current.Session["NickName"]=theUser.NickName;
					HttpContext.Current.Session["SPList"]=theUser.SPList;
					ErrorDesc=theUser.ErrorDesc;
					ReSetCookie(theUser.UserToken);
					return 0;
				}
				else
				{
					if (theUser!=null)
					{
						ErrorDesc=theUser.ErrorDesc;
						return theUser.Result;
					}
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			return Result;
		}

		/// <summary>
		/// Same as the account-only overload, with both LoginSource and the two auth types
		/// forwarded.
		/// </summary>
		public static int LoginAndAuthorization(string LoginSource,string UserAccount,string Password,string AuthType,string PaymentAuthType, out string ErrorDesc)
		{
			int Result=-1;
			ErrorDesc="";
			TokenManager tm=GetTM();
			try
			{
				UserInfo theUser=tm.GetUserInfo(UserAccount,Password,AuthType,PaymentAuthType,"");
				if (theUser!=null&&theUser.Result>=0)
				{

					UserActionLogger.LogUserLoginRecord(LoginSource,theUser.UserID,HttpContext.Current.Request.UserHostAddress);
					HttpContext.Current.Session["UserID"]=theUser.UserID;
					HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
					HttpContext.Current.Session["NickName"]=theUser.NickName;
					HttpContext.Current.Session["SPList"]=theUser.SPList;
					ErrorDesc=theUser.ErrorDesc;
					ReSetCookie(theUser.UserToken);
					return 0;
				}
				else
				{
					if (theUser!=null)
					{
						ErrorDesc=theUser.ErrorDesc;
						return theUser.Result;
					}
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"认证-》"+ErrorDesc);
			}
			return Result;
		}
		/// <summary>
		/// Returns true without consulting the token service when the session already holds a
		/// non-empty UserAccount and SPToken and a SPID equal to the requested one; the UserToken
		/// argument is not examined on that path. Otherwise the token is validated, session and
		/// cookie are refreshed, and true is returned even if SPToken comes back empty.
		/// </summary>
		public static bool ValidateUserToken(string UserToken,string SPID,out string SPToken)
		{
			int Result=-1;
			string ErrorDesc="";
			SPToken="";
			try
			{
				TokenManager tm=GetTM();
				// Example: Session["SPID"] is "A" and the call asks for "B", so the cache is
				// skipped and ValidateVNetToken runs, which then replaces Session["SPID"] with
				// "B".
				if (HttpContext.Current.Session["UserAccount"]!=null&&HttpContext.Current.Session["UserAccount"].ToString()!=""			//如果Session中有了用户信息，直接返回Session中存储的Session值
					&&HttpContext.Current.Session["SPToken"]!=null&&HttpContext.Current.Session["SPToken"].ToString()!=""
					&&HttpContext.Current.Session["SPID"]!=null&&HttpContext.Current.Session["SPID"].ToString()!=""&&HttpContext.Current.Session["SPID"].ToString()==SPID)
				{
					SPToken=HttpContext.Current.Session["SPToken"].ToString();
					return true;
				}
				UserInfo theUser;
				if (tm.ValidateVNetToken(UserToken,SPID,out theUser))	
				{

					HttpContext.Current.Session["UserID"]=theUser.UserID;
					HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
					HttpContext.Current.Session["NickName"]=theUser.NickName;
					HttpContext.Current.Session["SPList"]=theUser.SPList;
					ReSetCookie(theUser.UserToken);
					// A failed SP token does not fail validation; an empty string is stored in
					// session, so the next call with the same SPID misses the cache (SPToken is
					// empty) and validates the token again.
					if (!tm.GenerateSPToken(theUser,SPID,out SPToken))SPToken="";
					HttpContext.Current.Session["SPID"] =SPID;
					HttpContext.Current.Session["SPToken"]=SPToken;
					return true;
				}
			}
			catch (DVAPException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"验证-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"验证-》"+ErrorDesc);
			}			
			
			// Reached only when ValidateVNetToken returns false.
			return false;
		}

		/// <summary>
		/// Validation only: no session, cookie or SP token. theUser is whatever ValidateVNetToken
		/// produced, including on a false return.
		/// </summary>
		public static bool ValidateUserToken(string UserToken,string SPID,out UserInfo theUser)
		{
			int Result=-1;
			string ErrorDesc="";
			theUser=null;
			try
			{
				TokenManager tm=GetTM();
				if ( tm.ValidateVNetToken(UserToken,SPID,out theUser) )
				{
					return true; 
				}
			}
			catch (DVAPException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"验证-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"验证-》"+ErrorDesc);
			}			
			
			return false;
		}

		/// <summary>
		/// Like the SPToken overload but with no session shortcut, so the token is always
		/// validated; AuthType and PaymentAuthType are copied from the validated user.
		/// </summary>
		public static bool ValidateUserToken(string UserToken,string SPID,out UserInfo theUser,out string AuthType,out string PaymentAuthType,out string SPToken)
		{
			int Result=-1;
			string ErrorDesc="";
			AuthType="";
			PaymentAuthType="";
			theUser=null;
			SPToken="";
			try
			{
				TokenManager tm=GetTM();
				if (tm.ValidateVNetToken(UserToken,SPID,out theUser))	
				{
					AuthType=theUser.AuthType;
					PaymentAuthType=theUser.PaymentAuthType;

					HttpContext.Current.Session["UserID"]=theUser.UserID;
					HttpContext.Current.Session["UserAccount"]=theUser.UserAccount;
					HttpContext.Current.Session["NickName"]=theUser.NickName;
					HttpContext.Current.Session["SPList"]=theUser.SPList;
					ReSetCookie(theUser.UserToken);
					if (!tm.GenerateSPToken(theUser,SPID,out SPToken))SPToken="";
					HttpContext.Current.Session["SPID"] =SPID;
					HttpContext.Current.Session["SPToken"]=SPToken;
					return true;
				}
			}
			catch (DVAPException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"验证-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"验证-》"+ErrorDesc);
			}			
			
			return false;
		}

		/// <summary>
		/// Thin wrapper: the int from GetLocalUserProfile is returned as is, and only exceptions
		/// are rewrapped with the "漫游认证授权-》" prefix.
		/// </summary>
		public static int RoamLoginAndAuthorization(string SenderID,string UserAccount,string Password,out string UserID,out string NickName,out string UserProfile,out string ErrorDesc)
		{
			
			UserID="";
			NickName="";
			UserProfile="";
			ErrorDesc="";
			int Result=-1;
			try
			{
				TokenManager tm=GetTM();
				return tm.GetLocalUserProfile(UserAccount,Password,SenderID,out UserID,out NickName,out UserProfile,out ErrorDesc);
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}
		}
		/// <summary>
		/// Adds SPID to the session's list of visited SPs. It returns true when SPID is already
		/// present or was added after the token service issued a new user token and the cookie was
		/// reset; it returns false when there is no SPList in session or the service refuses.
		/// </summary>
		public static bool UpdateSPID(string SPID)
		{
			string ErrorDesc="";

			int Result=-1;
			try
			{
				TokenManager tm=GetTM();
				if (HttpContext.Current.Session["SPList"]!=null)
				{
					ArrayList SPList=(ArrayList)HttpContext.Current.Session["SPList"];
					// ArrayList.Contains compares with Equals, so the match is case-sensitive and
					// exact.
					if (!SPList.Contains(SPID))
					{
						string newUserToken;
						// UserAccount, UserID and NickName must all be in session; a missing one
						// makes ToString throw NullReferenceException, which becomes DVAPException
						// -11. The service is sent the list before SPID is appended.
						if(tm.UpdateSPID(SPID,HttpContext.Current.Session["UserAccount"].ToString(),HttpContext.Current.Session["UserID"].ToString(),HttpContext.Current.Session["NickName"].ToString(),SPList,out newUserToken ))
						{
							// ReSetCookie either returns true or throws, so this branch is always
							// taken once reached.
							if(ReSetCookie(newUserToken))
							{
								// Caps the list at 30 by dropping the oldest entry first: with 30
								// entries, index 0 is removed (29 left) and SPID is appended,
								// giving 30 again.
								if (SPList.Count==30)SPList.RemoveAt(0);
						
								SPList.Add(SPID);
								HttpContext.Current.Session["SPList"]=SPList;
								return true;
							}
						}
					}
					else
						return true;
				}
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"UpdateSPID（更新用户访问过的SP站点）-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"UpdateSPID（更新用户访问过的SP站点）-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"UpdateSPID（更新用户访问过的SP站点）-》"+ErrorDesc);
			}
			return false;
		}

		/// <summary>
		/// Keeps only the entries of a comma-separated profile string that belong to SPID and joins
		/// them with commas. Null or empty inputs give an empty string.
		/// </summary>
		public static string GetSPProfileFromUserProfile(string UserProfile,string SPID)
		{
			string SPProfile="";
			if (UserProfile==null||SPID==null || UserProfile=="" || SPID=="")
				SPProfile="";
			else
			{
				// An entry's SP is the first eight characters of the value after "=" in its first
				// ";" segment. Example: "k=12345678x;a=b" matches SPID "12345678". An entry
				// without "=" in that segment, or with a value shorter than eight characters,
				// throws, and nothing here catches it.
				string[] ProfileArray=UserProfile.Split(",".ToCharArray());
				for (int i=0;i<ProfileArray.Length;i++)				
					if (ProfileArray[i].Split(";".ToCharArray())[0].Split("=".ToCharArray())[1].Substring(0,8)==SPID)
					{
						if (SPProfile!="")
							SPProfile+=",";	
						SPProfile+=ProfileArray[i];
					}
			}
			return SPProfile;
		}

		/// <summary>
		/// Replaces the UserToken cookie on the response, scoped to the VNETDomain app setting so
		/// sibling hosts share it. Returns true or throws; on failure every response cookie is
		/// cleared first.
		/// </summary>
		private static bool ReSetCookie(string UserToken)
		{
			int Result=-1;
			string ErrorDesc="";
			try
			{
				// Remove drops any UserToken cookie already queued on this response; the indexer
				// read on the next line then creates a fresh cookie in the response collection.
				HttpContext.Current.Response.Cookies.Remove("UserToken");
				HttpContext.Current.Response.Cookies["UserToken"].Domain=System.Configuration.ConfigurationSettings.AppSettings["VNETDomain"];
				HttpContext.Current.Response.Cookies["UserToken"].Value=UserToken;
				return true;
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				HttpContext.Current.Response.Cookies.Clear();
				throw new DVAPException(Result,"设置UserToken-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				HttpContext.Current.Response.Cookies.Clear();
				throw new DVAPException(Result,"设置UserToken-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				HttpContext.Current.Response.Cookies.Clear();
				throw new DVAPException(Result,"设置UserToken-》"+ErrorDesc);
			}		
		}
		/// <summary>
		/// Expires the UserToken and UserAccount cookies and empties the session. The cookies use
		/// the same VNETDomain as ReSetCookie, because the browser only replaces a cookie whose
		/// domain matches.
		/// </summary>
		public static bool Logout()
		{
			int Result=-1;
			string ErrorDesc="";
			try
			{
				HttpCookie cookie = new HttpCookie("UserToken","");
				cookie.Domain=System.Configuration.ConfigurationSettings.AppSettings["VNETDomain"];
				// A date five years back makes the browser delete the cookie at once.
				cookie.Expires=System.DateTime.Now.AddYears(-5);
				HttpContext.Current.Response.SetCookie(cookie);
				HttpCookie cookieForUserAccount = new HttpCookie("UserAccount","");
				cookieForUserAccount.Domain=System.Configuration.ConfigurationSettings.AppSettings["VNETDomain"];
				cookieForUserAccount.Expires=System.DateTime.Now.AddYears(-5);
				HttpContext.Current.Response.SetCookie(cookieForUserAccount);
				// Clear removes session items but keeps the session itself, so its ID carries on
				// for the rest of the visit.
				HttpContext.Current.Session.Clear();
				return true;
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,ErrorDesc);
			}		
		}

		/// <summary>
		/// 宽带漫游
		/// </summary>
		/// <param name="UserAccount">被漫游的5A账号</param>
		public static bool BroadBandLoginAndAuthorization(string BroadBandAccount,string SenderID,out string UserAccount,out string EncryptedPwd,out string UserID,out string NickName,out string UserProfile,out string ErrorDesc)
		{
			// Pass-through to GetUserProfileStringByBroadBandAccount: all out values start empty
			// and are then set by the manager, whose bool result is returned unchanged.
			UserID="";
			NickName="";
			UserProfile="";
			ErrorDesc="";
			UserAccount="";
			EncryptedPwd="";
			int Result=-1;
			try
			{
				TokenManager tm=GetTM();
				return tm.GetUserProfileStringByBroadBandAccount(BroadBandAccount,SenderID,out UserAccount,out EncryptedPwd,out UserID,out NickName,out UserProfile,out ErrorDesc);
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}		
		}

		public static bool BroadBandLoginAndAuthorization(string BroadBandAccount,string SenderID,out string UserAccount,out string EncryptedPwd,out string UserID,out string NickName,out string UserProfile,out string AuthType,out string PaymentAuthType,out string ErrorDesc)
		{
			// Same pass-through as the eight-parameter overload, using the manager's overload that
			// also reports AuthType and PaymentAuthType.
			UserID="";
			NickName="";
			UserProfile="";
			ErrorDesc="";
			UserAccount="";
			AuthType="";
			PaymentAuthType="";
			EncryptedPwd="";
			int Result=-1;
			try
			{
				TokenManager tm=GetTM();
				return tm.GetUserProfileStringByBroadBandAccount(BroadBandAccount,SenderID,out UserAccount,out EncryptedPwd,out UserID,out NickName,out UserProfile,out AuthType,out PaymentAuthType,out ErrorDesc);
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}		
		}
		public static bool BroadBandLoginAndAuthorization(string BroadBandAccount,string SenderID,out string UserID,out string NickName,out string UserProfile,out string ErrorDesc)
		{
			// Calls the same manager method but keeps UserAccount and EncryptedPwd in locals, so
			// the caller gets only ID, nickname and profile.
			UserID="";
			NickName="";
			UserProfile="";
			ErrorDesc="";
			string UserAccount="";
			string EncryptedPwd="";
			int Result=-1;
			try
			{
				TokenManager tm=GetTM();
				return tm.GetUserProfileStringByBroadBandAccount(BroadBandAccount,SenderID,out UserAccount,out EncryptedPwd,out UserID,out NickName,out UserProfile,out ErrorDesc);
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"漫游认证授权-》"+ErrorDesc);
			}		
		}

		/// <summary>
		/// Any exception, including a DVAPException from the manager, is replaced by DVAPException
		/// -81, so the original code and message do not reach the caller.
		/// </summary>
		public static bool CheckOldUser(string userAccount,string password)
		{
			try
			{
				TokenManager tm = GetTM();
				return tm.CheckOldUser(userAccount,password); 
			}
			catch
			{
				throw new DVAPException(-81,"认证授权-》老用户密码迁移系统错误！"); 
			}
		}

		public static bool IsZJBandAccount(string userAccount)
		{
			SqlConnection  DBconn=new SqlConnection();
			try
			{
				DBconn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
				SqlCommand myCmd=new SqlCommand("dbo.Up_sso_IsZJBandAccount",DBconn);
				myCmd.CommandType=CommandType.StoredProcedure;
				SqlParameter parameter = myCmd.Parameters.Add("@UserAccount",SqlDbType.VarChar, 65);
				parameter.Direction=ParameterDirection.Input;
				parameter.Value=userAccount;
				parameter = myCmd.Parameters.Add("@Result", SqlDbType.Int, 4);
				parameter.Direction = ParameterDirection.Output;
				parameter = myCmd.Parameters.Add("@Desc", SqlDbType.VarChar, 256);
				parameter.Direction = ParameterDirection.Output;
				DBconn.Open();
				myCmd.ExecuteNonQuery();
				// A NULL @Result makes int.Parse throw FormatException. This method rethrows
				// exceptions as they are rather than wrapping them in DVAPException.
				int Result=int.Parse(myCmd.Parameters["@Result"].Value.ToString());
				if (Result==1)
					return true;
				else
					return false;
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				// Closes only an opened connection, so a failure in Open does not lead to a second
				// error here.
				if (DBconn.State == System.Data.ConnectionState.Open) 
				{
					DBconn.Close();
				}
			}

		}



		public static bool IsEngrossBandAccount(string userAccount)
		{
			SqlConnection  DBconn=new SqlConnection();
			try
			{
				DBconn=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionStr"]);
				SqlCommand myCmd=new SqlCommand("dbo.Up_sso_IsEngrossBandAccount",DBconn);
				myCmd.CommandType=CommandType.StoredProcedure;
				SqlParameter parameter = myCmd.Parameters.Add("@UserAccount",SqlDbType.VarChar, 65);
				parameter.Direction=ParameterDirection.Input;
				parameter.Value=userAccount;
				parameter = myCmd.Parameters.Add("@Result", SqlDbType.Int, 4);
				parameter.Direction = ParameterDirection.Output;
				parameter = myCmd.Parameters.Add("@Desc", SqlDbType.VarChar, 256);
				parameter.Direction = ParameterDirection.Output;
				DBconn.Open();
				myCmd.ExecuteNonQuery();
				int Result=int.Parse(myCmd.Parameters["@Result"].Value.ToString());
				if (Result==1)
					return true;
				else
					return false;
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				if (DBconn.State == System.Data.ConnectionState.Open) 
				{
					DBconn.Close();
				}
			}

		}

		public static bool IsZJUser(string userAccount)
		{
			if (userAccount==null || userAccount=="")
				return false;
			else
			{
				string provinceCode;
				string domain=userAccount;
				int dotIndex,atIndex;
				atIndex=userAccount.LastIndexOf("@");
				if(atIndex<0)return false;
				domain=domain.Substring(atIndex+1);
				dotIndex=domain.IndexOf(".");
				// dotIndex must be above zero, so a domain with no dot, or one starting with a
				// dot, gives false.
				if(dotIndex>0)
				{
					provinceCode=domain.Substring(0,dotIndex);
					provinceCode=provinceCode.ToUpper();
					if("CHINAVNET"==provinceCode) provinceCode="ZX";
					if(provinceCode=="ZJ")
						return true;
					else
						return false;
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Wrapper over GetUserProfileString; GetTM is called outside the try, so its exceptions
		/// reach the caller without the "取用户Profile-》" prefix.
		/// </summary>
		public static string GetUserProfile(string UserID,string SenderID)
		{
			int Result=-1;
			string ErrorDesc="";
			string profilestr="";
			TokenManager tm=GetTM();
			try
			{
				profilestr = tm.GetUserProfileString(UserID,SenderID);
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"取用户Profile-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"取用户Profile-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"取用户Profile-》"+ErrorDesc);
			}
			return profilestr;
		}

		/// <summary>
		/// Same as GetUserProfile but reads the profile for one SP through GetProfileString.
		/// </summary>
		public static string GetSPUserProfileBySPID(string UserID,string SPID)
		{
			int Result=-1;
			string ErrorDesc="";
			string profilestr="";
			TokenManager tm=GetTM();
			try
			{
				profilestr = tm.GetProfileString(UserID,SPID);
			}
			catch (DVAPException e)
			{
				Result=e.ExceptionID;
				ErrorDesc=e.ExceptionMessage;
				throw new DVAPException(Result,"取用户Profile-》"+ErrorDesc);
			}
			catch (Exception e)
			{
				Result=-11;
				ErrorDesc=e.Message;
				throw new DVAPException(Result,"取用户Profile-》"+ErrorDesc);
			}
			catch
			{
				Result=-12;
				ErrorDesc="系统错误！";
				throw new DVAPException(Result,"取用户Profile-》"+ErrorDesc);
			}
			return profilestr;
		}

		public static void SplitUserAccount(string UserAccount,out string NewAccount)
		{
			NewAccount=UserAccount;
			if (UserAccount==null ||UserAccount=="") return;
			string strPostfix = UserAccount.ToUpper();
			int intPostfix = strPostfix.LastIndexOf("@ZJ.CHINAVNET.COM");
			if(intPostfix>0) NewAccount=UserAccount.Substring(0,intPostfix);
		}

	}
}
