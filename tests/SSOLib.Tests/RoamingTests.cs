/*
 * Calls the roaming center's web-service proxy, whose URL comes from the RoamAuthURL setting.
 * Accounts of other provinces go through AuthorizationAndLogon and TokenManager, and each center
 * operation is also called directly. Both runs an operation blocking and again through its
 * Begin/End pair, compares a string built from chosen fields, and returns the blocking result for
 * further checks. The center answers authentication, authorization and logout for the seeded
 * roaming accounts. It reports each payment as unpaid with the request's IDs, and echoes IDs with
 * Result 0 for usage records, cancellation, settlement, ledgers, uploads and status changes.
 */
using System;
using System.Collections;
using System.Web;
using Microsoft.ZJVNET.CommonFunction.SSOLIB;
using Microsoft.ZJVNET.CommonFunction.SSOLIB.RoamAuth;
using Xunit;

namespace SSOLib.Tests
{
	public class RoamingTests
	{
		/// <summary>
		/// One proxy per test instance, reused for every call.
		/// </summary>
		readonly VNetCenterInterfaceForProvince center;

		public RoamingTests()
		{
			TestDatabase.Load();
			center = new VNetCenterInterfaceForProvince();
			// The center URL is taken from configuration, not fixed in the test.
			center.Url = Assistant.GetConfigString("RoamAuthURL");
		}

		// the blocking call and the Begin/End pair must answer alike
		static T Both<T>(Func<T> call, Func<AsyncCallback, object, IAsyncResult> begin, Func<IAsyncResult, T> end, Func<T, string> fields)
		{
			// The blocking call runs first. Begin gets a null callback and a null state, and End
			// waits for the result.
			T blocking = call();
			// Results are compared through a field string because the result objects are not
			// compared by value.
			Assert.Equal(fields(blocking), fields(end(begin(null, null))));
			return blocking;
		}

		[Fact]
		public void OtherProvincesAccountsLogInThroughTheRoamingCenter()
		{
			string token, desc;
			UserInfo user;
			WebContext web = new WebContext();
			// An SH account logging in at a ZJ site is authenticated through the center, and desc
			// ends with its ID 20001.
			Assert.Equal(0, AuthorizationAndLogon.LoginAndAuthorization("bob@sh.chinavnet.com", "bob-pw", "SP000001", out token, out desc));
			Assert.Equal("登陆成功$20001", desc);
			Assert.Equal("小波", web.Session["NickName"]);
			Assert.Equal(new ArrayList { "SP000001" }, web.Session["SPList"]);
			Assert.StartsWith("UserToken:", web.Cookie("UserToken").Value);
			Assert.True(new TokenManager().ValidateSPToken(HttpUtility.UrlDecode(token), out user));
			// The SP token carries the profile string that the center returned for this user.
			Assert.Equal("ServiceID=SP0000010003;ServiceItemID=03;StartTime=1704067200000;EndTime=1924992000000", user.UserProfile);

			web = new WebContext();
			// The center's wrong-password answer passes through as -2 and leaves the session
			// empty.
			Assert.Equal(-2, AuthorizationAndLogon.LoginAndAuthorization("bob@sh.chinavnet.com", "wrong", "SP000001", out token, out desc));
			Assert.Equal("密码错误", desc);
			Assert.Null(web.Session["UserID"]);

			// GetUserInfo reports success as Result 1 rather than 0. An unknown account gives -1.
			user = new TokenManager().GetUserInfo("frank@bj.chinavnet.com", "frank-pw", "SP000001");
			Assert.Equal(1, user.Result);
			Assert.Equal("20002", user.UserID);
			Assert.Equal(-1, new TokenManager().GetUserInfo("nobody@bj.chinavnet.com", "x", "01", "02", "SP000001").Result);
		}

		[Fact]
		public void EveryOperationAnswersBlockingAndAsynchronously()
		{
			// Sender ZJ and timestamp 9 come back unchanged in the result.
			RoamAuthResult auth = Both(() => center.RoamAuth("ZJ", "bob@sh.chinavnet.com", "bob-pw", "127.0.0.1", "9"),
				(c, s) => center.BeginRoamAuth("ZJ", "bob@sh.chinavnet.com", "bob-pw", "127.0.0.1", "9", c, s), center.EndRoamAuth,
				r => r.SenderID + r.UserID + r.NickName + r.Result + r.UserProfile + r.TimeStamp);
			// Along with the echoed sender and timestamp, a correct password gives user 20001 with
			// Result 0.
			Assert.Equal(new object[] { "ZJ", "20001", "小波", 0, "9" }, new object[] { auth.SenderID, auth.UserID, auth.NickName, auth.Result, auth.TimeStamp });
			Assert.Equal(-2, center.RoamAuth("ZJ", "bob@sh.chinavnet.com", "x", "127.0.0.1", "9").Result);

			RoamGetAuthorizationResult authorization = Both(() => center.RoamGetAuthorization("ZJ", "20001", "9"),
				(c, s) => center.BeginRoamGetAuthorization("ZJ", "20001", "9", c, s), center.EndRoamGetAuthorization, r => r.SenderID + r.UserID + r.TimeStamp + r.Result);
			// Authorization echoes sender, user and timestamp: ZJ, 20001 and 9.
			Assert.Equal("ZJ200019", authorization.SenderID + authorization.UserID + authorization.TimeStamp);

			RoamLogoutResult logout = Both(() => center.RoamLogout("ZJ", "9", "20001", "小波", new[] { "SP000001" }),
				(c, s) => center.BeginRoamLogout("ZJ", "9", "20001", "小波", new[] { "SP000001" }, c, s), center.EndRoamLogout, r => r.SenderID + r.UserID + r.TimeStamp + r.Result);
			Assert.Equal("20001", logout.UserID);
			Assert.Equal(0, logout.Result);

			// payments answer unpaid, with the request's IDs
			Func<int, string, string, string> unpaid = (result, transaction, text) => { Assert.NotEqual(0, result); Assert.NotEmpty(text); return transaction; };
			RoamPayByItemResult item = Both(() => center.RoamPayByItem("ZJ", "20001", "9", "T1", "S", "I", "n", 5),
				(c, s) => center.BeginRoamPayByItem("ZJ", "20001", "9", "T1", "S", "I", "n", 5, c, s), center.EndRoamPayByItem, r => r.TransactionID + r.Result);
			// Sender, transaction ID and timestamp concatenate as ZJ, T1 and 9.
			Assert.Equal("ZJT19", item.SenderID + unpaid(item.Result, item.TransactionID, item.ErrorDescription) + item.TimeStamp);
			RoamPayByPeriodResult period = Both(() => center.RoamPayByPeriod("ZJ", "20001", "9", "T2", "S", "I", "n", 5, "a", "b", "0"),
				(c, s) => center.BeginRoamPayByPeriod("ZJ", "20001", "9", "T2", "S", "I", "n", 5, "a", "b", "0", c, s), center.EndRoamPayByPeriod, r => r.TransactionID + r.Result);
			// The period payment is checked only as unpaid; its transaction ID is not compared.
			unpaid(period.Result, period.TransactionID, period.ErrorDescription);
			RoamExtendPayByPeriodResult extend = Both(() => center.RoamExtendPayByPeriod("ZJ", "20001", "9", "T3", "S", "I", "n", 5, "a", "b"),
				(c, s) => center.BeginRoamExtendPayByPeriod("ZJ", "20001", "9", "T3", "S", "I", "n", 5, "a", "b", c, s), center.EndRoamExtendPayByPeriod, r => r.TransactionID + r.Result);
			Assert.Equal("T3", unpaid(extend.Result, extend.TransactionID, extend.ErrorDescription));
			RoamPayByBatchResult batch = Both(() => center.RoamPayByBatch("ZJ", "20001", "9", "T4", "S", "I", "n", 5, 2),
				(c, s) => center.BeginRoamPayByBatch("ZJ", "20001", "9", "T4", "S", "I", "n", 5, 2, c, s), center.EndRoamPayByBatch, r => r.TransactionID + r.Result);
			Assert.Equal("T4", unpaid(batch.Result, batch.TransactionID, batch.ErrorDescription));
			RoamLockResult locked = Both(() => center.RoamLock("ZJ", "9", "20001", "T5", 7, "1", 100, "e", "S", "I", "n"),
				(c, s) => center.BeginRoamLock("ZJ", "9", "20001", "T5", 7, "1", 100, "e", "S", "I", "n", c, s), center.EndRoamLock, r => r.TransactionID + r.SequenceID + r.Result + r.LockedAmount);
			// For a lock, the sequence ID 7 follows the transaction ID T5, giving T57.
			Assert.Equal("T57", unpaid(locked.Result, locked.TransactionID + locked.SequenceID, locked.ErrorDescription));
			RoamPayByFluxResult flux = Both(() => center.RoamPayByFlux("ZJ", "20001", "9", "T6", "S", "I", "n", 3, 5),
				(c, s) => center.BeginRoamPayByFlux("ZJ", "20001", "9", "T6", "S", "I", "n", 3, 5, c, s), center.EndRoamPayByFlux, r => r.TransactionID + r.Result);
			Assert.Equal("T6", unpaid(flux.Result, flux.TransactionID, flux.ErrorDescription));
			RoamPayByDurationResult duration = Both(() => center.RoamPayByDuration("ZJ", "9", "20001", "T7", "S", "I", "n", "a", "b", 60, 5),
				(c, s) => center.BeginRoamPayByDuration("ZJ", "9", "20001", "T7", "S", "I", "n", "a", "b", 60, 5, c, s), center.EndRoamPayByDuration, r => r.TransactionID + r.Result);
			Assert.Equal("T7", unpaid(duration.Result, duration.TransactionID, duration.ErrorDescription));
			RoamPaymentConfirmResult confirm = Both(() => center.RoamPaymentConfirm("ZJ", "9", "T8", "20001"),
				(c, s) => center.BeginRoamPaymentConfirm("ZJ", "9", "T8", "20001", c, s), center.EndRoamPaymentConfirm, r => r.TransactionID + r.Result);
			Assert.Equal("T8", unpaid(confirm.Result, confirm.TransactionID, confirm.ErrorDescription));

			// the others echo their IDs with Result 0
			RoamBatchUsageRecordResult usage = Both(() => center.RoamBatchUsageRecord("ZJ", "20001", "9", "T0", "T9", "S", "I", "n"),
				(c, s) => center.BeginRoamBatchUsageRecord("ZJ", "20001", "9", "T0", "T9", "S", "I", "n", c, s), center.EndRoamBatchUsageRecord, r => r.CurrentTransactionID + r.Result);
			// The current transaction ID T9 is followed by Result 0, giving T90.
			Assert.Equal("T90", usage.CurrentTransactionID + usage.Result);
			RoamDurationUsageRecordResult durationUsage = Both(() => center.RoamDurationUsageRecord("ZJ", "9", "20001", "T10", "S", "I", "n", "a", "b"),
				(c, s) => center.BeginRoamDurationUsageRecord("ZJ", "9", "20001", "T10", "S", "I", "n", "a", "b", c, s), center.EndRoamDurationUsageRecord, r => r.TransactionID + r.Result);
			Assert.Equal("T100", durationUsage.TransactionID + durationUsage.Result);
			RoamCancelSubscriptionResult cancel = Both(() => center.RoamCancelSubscription("ZJ", "20001", "9", "T11", "S", "I", "n"),
				(c, s) => center.BeginRoamCancelSubscription("ZJ", "20001", "9", "T11", "S", "I", "n", c, s), center.EndRoamCancelSubscription, r => r.TransactionID + r.Result);
			Assert.Equal("T110", cancel.TransactionID + cancel.Result);
			SPBill[] bills = { new SPBill { SPID = "SP000001", LocalTotal = 10 } };
			PreSettlementResult settlement = Both(() => center.PreSettlement("ZJ", "9", "M", bills),
				(c, s) => center.BeginPreSettlement("ZJ", "9", "M", bills, c, s), center.EndPreSettlement, r => r.SenderID + r.TimeStamp + r.Result);
			// Sender ZJ, timestamp 9 and Result 0 concatenate to ZJ90.
			Assert.Equal("ZJ90", settlement.SenderID + settlement.TimeStamp + settlement.Result);
			ProvinceGeneralBalance[] general = { new ProvinceGeneralBalance { SPID = "SP000001", TotalFee = 10 } };
			// Only SenderID is read from the result, and the 0 is appended literally, so this line
			// checks the sender alone.
			Assert.Equal("ZJ0", Both(() => center.ProvinceGeneralLedgerAsync("ZJ", "9", general),
				(c, s) => center.BeginProvinceGeneralLedgerAsync("ZJ", "9", general, c, s), center.EndProvinceGeneralLedgerAsync, r => r.SenderID + r.Result).SenderID + "0");
			// A detail ledger nests its records under each SP's balance.
			ProvinceDetailBalance[] detail = { new ProvinceDetailBalance { SPID = "SP000001", DetailRecords = new[] { new DetailRecord { TransactionID = "T1", Fee = 10 } } } };
			ProvinceDetailLedgerAsyncResult ledger = Both(() => center.ProvinceDetailLedgerAsync("ZJ", "9", detail),
				(c, s) => center.BeginProvinceDetailLedgerAsync("ZJ", "9", detail, c, s), center.EndProvinceDetailLedgerAsync, r => r.SenderID + r.Result);
			Assert.Equal("ZJ0", ledger.SenderID + ledger.Result);

			ServiceRecord[] services = { new ServiceRecord { ServiceID = "SP0000010001" }, new ServiceRecord { ServiceID = "SP0000010002" } };
			ServiceCatalogUploadResult catalog = Both(() => center.ServiceCatalogUpload("ZJ", "9", services),
				(c, s) => center.BeginServiceCatalogUpload("ZJ", "9", services, c, s), center.EndServiceCatalogUpload, r => r.SenderID + r.ServiceResults.Length);
			// There is one result per uploaded service, in upload order.
			Assert.Equal(new[] { "SP0000010001", "SP0000010002" }, Array.ConvertAll(catalog.ServiceResults, r => r.ServiceID));
			ServiceItemRecord[] items = { new ServiceItemRecord { ServiceItemID = "01", BelongToServices = new[] { new BelongToService { ServiceID = "SP0000010001" } } } };
			ProvinceServiceItemUploadResult upload = Both(() => center.ProvinceServiceItemUpload("ZJ", "9", items),
				(c, s) => center.BeginProvinceServiceItemUpload("ZJ", "9", items, c, s), center.EndProvinceServiceItemUpload, r => r.SenderID + r.ServiceItemResults.Length);
			// Service SP0000010001, item 01 and Result 0 concatenate to SP000001000101 followed by
			// 0.
			Assert.Equal("SP000001000101" + 0, upload.ServiceItemResults[0].ServiceID + upload.ServiceItemResults[0].ServiceItemID + upload.ServiceItemResults[0].Result);
			StatusRecord[] statuses = { new StatusRecord { UserID = "20001", Status = "1" } };
			// Only the echoed sender is checked for status changes and favourites.
			Assert.Equal("ZJ", Both(() => center.UserStatusChange("ZJ", "9", statuses),
				(c, s) => center.BeginUserStatusChange("ZJ", "9", statuses, c, s), center.EndUserStatusChange, r => r.SenderID + r.Result).SenderID);
			Assert.Equal("ZJ", Both(() => center.RoamAddToMyFavorites("ZJ", "9", "20001", "n", "http://sp.example/"),
				(c, s) => center.BeginRoamAddToMyFavorites("ZJ", "9", "20001", "n", "http://sp.example/", c, s), center.EndRoamAddToMyFavorites, r => r.SenderID + r.Result).SenderID);
		}
	}
}
