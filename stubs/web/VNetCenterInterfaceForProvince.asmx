<%@ WebService Language="C#" Class="RoamingCenterStandIn" %>
// Stand-in for the roaming center's SOAP service (a sign-in and billing service that can't be had
// here). It answers the library's proxy (RoamAuth.VNetCenterInterfaceForProvince) with the library's
// own result types: RoamAuth checks the accounts in App_Data/RoamAccounts.xml; payments answer unpaid;
// the other operations echo the request's identifying fields with Result 0.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.ZJVNET.CommonFunction.SSOLIB.RoamAuth;

[WebService(Namespace = RoamingCenterStandIn.Ns)]
[WebServiceBinding(Name = "VNetCenterInterfaceForProvinceSoap", Namespace = RoamingCenterStandIn.Ns)]
[SoapDocumentService(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
public class RoamingCenterStandIn : WebService
{
	public const string Ns = "http://service.roamhub.example/v1.0/";
	const int Unpaid = 1;
	const string UnpaidText = "未支付：漫游中心替身不受理支付";

	[WebMethod, SoapDocumentMethod(Ns + "RoamAuth", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamAuthResult RoamAuth(string SenderID, string UserAccount, string Password, string IPAddress, string TimeStamp)
	{
		RoamAuthResult r = new RoamAuthResult();
		r.SenderID = SenderID;
		r.TimeStamp = TimeStamp;
		XmlDocument accounts = new XmlDocument();
		accounts.Load(Server.MapPath("~/App_Data/RoamAccounts.xml"));
		foreach (XmlElement a in accounts.DocumentElement.SelectNodes("account"))
		{
			if (a.GetAttribute("UserAccount") != UserAccount) continue;
			if (a.GetAttribute("Password") != Password)
			{
				r.Result = -2;
				r.ErrorDescription = "密码错误";
				return r;
			}
			r.UserID = a.GetAttribute("UserID");
			r.NickName = a.GetAttribute("NickName");
			r.UserProfile = a.GetAttribute("UserProfile");
			r.ErrorDescription = "认证成功";
			return r;
		}
		r.Result = -1;
		r.ErrorDescription = "用户不存在";
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamGetAuthorization", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamGetAuthorizationResult RoamGetAuthorization(string SenderID, string UserID, string TimeStamp)
	{
		RoamGetAuthorizationResult r = new RoamGetAuthorizationResult();
		r.SenderID = SenderID; r.UserID = UserID; r.TimeStamp = TimeStamp;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamLogout", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamLogoutResult RoamLogout(string SenderID, string TimeStamp, string UserID, string NickName, [System.Xml.Serialization.XmlArrayItem("SPID", IsNullable = false)] string[] SPList)
	{
		RoamLogoutResult r = new RoamLogoutResult();
		r.SenderID = SenderID; r.TimeStamp = TimeStamp; r.UserID = UserID;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamPayByItem", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamPayByItemResult RoamPayByItem(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee)
	{
		RoamPayByItemResult r = new RoamPayByItemResult();
		r.SenderID = SenderID; r.TransactionID = TransactionID; r.TimeStamp = TimeStamp; r.Result = Unpaid; r.ErrorDescription = UnpaidText;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamPayByPeriod", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamPayByPeriodResult RoamPayByPeriod(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee, string StartTime, string EndTime, string IfExtend)
	{
		RoamPayByPeriodResult r = new RoamPayByPeriodResult();
		r.SenderID = SenderID; r.TransactionID = TransactionID; r.TimeStamp = TimeStamp; r.Result = Unpaid; r.ErrorDescription = UnpaidText;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamExtendPayByPeriod", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamExtendPayByPeriodResult RoamExtendPayByPeriod(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee, string StartTime, string EndTime)
	{
		RoamExtendPayByPeriodResult r = new RoamExtendPayByPeriodResult();
		r.SenderID = SenderID; r.TransactionID = TransactionID; r.TimeStamp = TimeStamp; r.Result = Unpaid; r.ErrorDescription = UnpaidText;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamPayByBatch", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamPayByBatchResult RoamPayByBatch(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee, int Count)
	{
		RoamPayByBatchResult r = new RoamPayByBatchResult();
		r.SenderID = SenderID; r.TransactionID = TransactionID; r.TimeStamp = TimeStamp; r.Result = Unpaid; r.ErrorDescription = UnpaidText;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamBatchUsageRecord", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamBatchUsageRecordResult RoamBatchUsageRecord(string SenderID, string UserID, string TimeStamp, string OriginalTransactionID, string CurrentTransactionID, string ServiceID, string ServiceItemID, string ItemName)
	{
		RoamBatchUsageRecordResult r = new RoamBatchUsageRecordResult();
		r.SenderID = SenderID; r.TimeStamp = TimeStamp; r.CurrentTransactionID = CurrentTransactionID;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamLock", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamLockResult RoamLock(string SenderID, string TimeStamp, string UserID, string TransactionID, int SequenceID, string LockType, int LockAmount, string ExpireTime, string ServiceID, string ServiceItemID, string ItemName)
	{
		RoamLockResult r = new RoamLockResult();
		r.SenderID = SenderID; r.TimeStamp = TimeStamp; r.TransactionID = TransactionID; r.SequenceID = SequenceID;
		r.Result = Unpaid; r.ErrorDescription = UnpaidText;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamPayByFlux", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamPayByFluxResult RoamPayByFlux(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Flux, int Fee)
	{
		RoamPayByFluxResult r = new RoamPayByFluxResult();
		r.SenderID = SenderID; r.TransactionID = TransactionID; r.TimeStamp = TimeStamp; r.Result = Unpaid; r.ErrorDescription = UnpaidText;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamPayByDuration", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamPayByDurationResult RoamPayByDuration(string SenderID, string TimeStamp, string UserID, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, string StartTime, string EndTime, int Duration, int Fee)
	{
		RoamPayByDurationResult r = new RoamPayByDurationResult();
		r.SenderID = SenderID; r.TransactionID = TransactionID; r.TimeStamp = TimeStamp; r.Result = Unpaid; r.ErrorDescription = UnpaidText;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamDurationUsageRecord", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamDurationUsageRecordResult RoamDurationUsageRecord(string SenderID, string TimeStamp, string UserID, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, string StartTime, string EndTime)
	{
		RoamDurationUsageRecordResult r = new RoamDurationUsageRecordResult();
		r.SenderID = SenderID; r.TimeStamp = TimeStamp; r.TransactionID = TransactionID;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamPaymentConfirm", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamPaymentConfirmResult RoamPaymentConfirm(string SenderID, string TimeStamp, string TransactionID, string UserID)
	{
		RoamPaymentConfirmResult r = new RoamPaymentConfirmResult();
		r.SenderID = SenderID; r.TransactionID = TransactionID; r.Result = Unpaid; r.ErrorDescription = UnpaidText;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamCancelSubscription", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamCancelSubscriptionResult RoamCancelSubscription(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName)
	{
		RoamCancelSubscriptionResult r = new RoamCancelSubscriptionResult();
		r.SenderID = SenderID; r.TransactionID = TransactionID; r.TimeStamp = TimeStamp;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "PreSettlement", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public PreSettlementResult PreSettlement(string SenderID, string TimeStamp, string SettlementCycleType, SPBill[] SPBills)
	{
		PreSettlementResult r = new PreSettlementResult();
		r.SenderID = SenderID; r.TimeStamp = TimeStamp;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "ProvinceGeneralLedgerAsync", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public ProvinceGeneralLedgerAsyncResult ProvinceGeneralLedgerAsync(string SenderID, string TimeStamp, ProvinceGeneralBalance[] ProvinceGeneralBalances)
	{
		ProvinceGeneralLedgerAsyncResult r = new ProvinceGeneralLedgerAsyncResult();
		r.SenderID = SenderID;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "ProvinceDetailLedgerAsync", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public ProvinceDetailLedgerAsyncResult ProvinceDetailLedgerAsync(string SenderID, string TimeStamp, ProvinceDetailBalance[] ProvinceDetailBalances)
	{
		ProvinceDetailLedgerAsyncResult r = new ProvinceDetailLedgerAsyncResult();
		r.SenderID = SenderID;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "ServiceCatalogUpload", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public ServiceCatalogUploadResult ServiceCatalogUpload(string SenderID, string TimeStamp, ServiceRecord[] ServiceRecords)
	{
		ServiceCatalogUploadResult r = new ServiceCatalogUploadResult();
		r.SenderID = SenderID;
		r.ServiceResults = new ServiceResult[ServiceRecords == null ? 0 : ServiceRecords.Length];
		for (int i = 0; i < r.ServiceResults.Length; i++)
		{
			r.ServiceResults[i] = new ServiceResult();
			r.ServiceResults[i].ServiceID = ServiceRecords[i].ServiceID;
		}
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "ProvinceServiceItemUpload", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public ProvinceServiceItemUploadResult ProvinceServiceItemUpload(string SenderID, string TimeStamp, ServiceItemRecord[] ServiceItemRecords)
	{
		ProvinceServiceItemUploadResult r = new ProvinceServiceItemUploadResult();
		r.SenderID = SenderID;
		r.ServiceItemResults = new ServiceItemResult[ServiceItemRecords == null ? 0 : ServiceItemRecords.Length];
		for (int i = 0; i < r.ServiceItemResults.Length; i++)
		{
			ServiceItemRecord item = ServiceItemRecords[i];
			r.ServiceItemResults[i] = new ServiceItemResult();
			r.ServiceItemResults[i].ServiceItemID = item.ServiceItemID;
			if (item.BelongToServices != null && item.BelongToServices.Length > 0)
				r.ServiceItemResults[i].ServiceID = item.BelongToServices[0].ServiceID;
		}
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "UserStatusChange", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamUserStatusChangeResult UserStatusChange(string SenderID, string TimeStamp, StatusRecord[] StatusRecords)
	{
		RoamUserStatusChangeResult r = new RoamUserStatusChangeResult();
		r.SenderID = SenderID;
		return r;
	}

	[WebMethod, SoapDocumentMethod(Ns + "RoamAddToMyFavorites", RequestNamespace = Ns, ResponseNamespace = Ns)]
	public RoamAddToMyFavoritesResult RoamAddToMyFavorites(string SenderID, string TimeStamp, string UserID, string ItemName, string ItemURL)
	{
		RoamAddToMyFavoritesResult r = new RoamAddToMyFavoritesResult();
		r.SenderID = SenderID;
		return r;
	}
}
