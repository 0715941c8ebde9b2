/*
 * Holds one user's account details, token, and a numeric result with error text as public fields
 * that callers can read and change directly. The nine-argument constructor sets both
 * authentication types to "00". The eleven-argument constructor takes them from the caller. The
 * parameterless one fills every string with "" and sets Result to -10000.
 */
using System;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB
{
	/// <summary>
	/// Binary serialization copies every field, including the SPList contents, so the items placed
	/// in that list must also be serializable.
	/// </summary>
	[Serializable]
    public class UserInfo
    {
        public String UserAccount;
        public String UserID;
        public String NickName;
        public long ExpireTime;
        public String UserProfile;
        public System.Collections.ArrayList SPList;
        public string AuthType;
        public string PaymentAuthType;
        public String UserToken;
        public int Result;
        public String ErrorDesc;

        /// <summary>
        /// The two authentication types become "00" here, whereas the parameterless constructor
        /// leaves them as "".
        /// </summary>
        public UserInfo(String UserAccount, String UserID, String NickName, long ExpireTime, String UserProfile, System.Collections.ArrayList SPList, String UserToken, int Result, String ErrorDesc)
        {
            this.UserAccount = UserAccount;
            this.UserID = UserID;
            this.NickName = NickName;
            this.ExpireTime = ExpireTime;
            this.UserProfile = UserProfile;
            this.SPList = SPList;
            AuthType = "00";
            PaymentAuthType = "00";
            this.UserToken = UserToken;
            this.Result = Result;
            this.ErrorDesc = ErrorDesc;
        }

        /// <summary>
        /// Stores each argument as given with no checks, and SPList is assigned by reference, so
        /// the caller's list and this object share one instance.
        /// </summary>
        public UserInfo(String UserAccount, String UserID, String NickName, long ExpireTime, String UserProfile, System.Collections.ArrayList SPList, string AuthType, string PaymentAuthType, String UserToken, int Result, String ErrorDesc)
        {
            this.UserAccount = UserAccount;
            this.UserID = UserID;
            this.NickName = NickName;
            this.ExpireTime = ExpireTime;
            this.UserProfile = UserProfile;
            this.SPList = SPList;
            this.AuthType = AuthType;
            this.PaymentAuthType = PaymentAuthType;
            this.UserToken = UserToken;
            this.Result = Result;
            this.ErrorDesc = ErrorDesc;
        }

        /// <summary>
        /// Every string field starts as "" rather than null, and SPList is the only reference left
        /// null.
        /// </summary>
        public UserInfo()
        {
            this.UserAccount = "";
            this.UserID = "";
            this.NickName = "";
            this.ExpireTime = 0;
            this.UserProfile = "";
            this.SPList = null;
            this.AuthType = "";
            this.PaymentAuthType = "";
            this.UserToken = "";
            // Starting at -10000 instead of 0 lets a caller tell an object that was never filled
            // in from one whose Result was set to 0.
            this.Result = -10000;
            this.ErrorDesc = "";
        }
    }
}
