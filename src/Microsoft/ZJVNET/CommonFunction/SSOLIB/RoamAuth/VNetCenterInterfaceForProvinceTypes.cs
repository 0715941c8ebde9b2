/*
 * Plain data shapes that XmlSerializer maps to XML for a roaming-service interface. They cover
 * authorization, logout, payment, usage-record, subscription-status, catalog-upload and ledger
 * exchanges. Every class is a bag of public fields with no behavior. XmlSerializer maps each
 * public field to a child element of the same name, and nested record arrays give the documents
 * their hierarchy. All types carry the same XmlType namespace, so a type added here needs that
 * attribute to match the others.
 */
using System.Xml.Serialization;

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB
{
	namespace RoamAuth
	{
		/// <summary>
		/// Has the same seven fields, in the same order, as RoamGetAuthorizationResult further
		/// down. Changing one layout without the other makes the two responses serialize
		/// differently.
		/// </summary>
		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamAuthResult {
			public string SenderID;
			public string UserID;
			public string NickName;
			/// <summary>
			/// Because int is a value type, XmlSerializer always writes this field. A missing
			/// element deserializes as 0, so an absent result can't be told apart from an explicit
			/// 0. The same holds for every other int and long field in this namespace.
			/// </summary>
			public int Result;
			public string ErrorDescription;
			public string UserProfile;
			/// <summary>
			/// Times and dates throughout are plain strings. They are neither parsed nor validated
			/// here, so their format is whatever the sender wrote.
			/// </summary>
			public string TimeStamp;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamAddToMyFavoritesResult {
			public string SenderID;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamUserStatusChangeResult {
			public string SenderID;
			public int Result;
			public string ErrorDescription;
		}

		/// <summary>
		/// Appears only as an element of StatusRecord.SubscriptionRecords and is not used as a
		/// top-level message.
		/// </summary>
		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class SubscriptionRecord {
			public string SPProvinceID;
			public string SPID;
			public string ServiceID;
			public string ServiceItemID;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class StatusRecord {
			public string UserID;
			public string Status;
			/// <summary>
			/// When the element is absent on input, this is left null rather than an empty array. A
			/// null reference field is omitted on output, so readers must check for null before
			/// looping over it.
			/// </summary>
			public SubscriptionRecord[] SubscriptionRecords;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class ServiceItemResult {
			public string ServiceID;
			public string ServiceItemID;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class ProvinceServiceItemUploadResult {
			public string SenderID;
			/// <summary>
			/// Holds one entry per uploaded item, each matched by its ServiceID and ServiceItemID
			/// pair, rather than one result for the whole upload.
			/// </summary>
			public ServiceItemResult[] ServiceItemResults;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class BelongToService {
			public string ServiceID;
			public string OperationType;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class ServiceItemRecord {
			public string SPID;
			public string OperationType;
			public string ServiceItemID;
			public string ItemName;
			public string ItemDesc;
			public string ItemURL;
			public string ItemProperty;
			public string StartTime;
			public string EndTime;
			/// <summary>
			/// The price is an int here, and Price and FeeUnit in ServiceRecord are ints too. Fee
			/// and the ledger totals further down are long.
			/// </summary>
			public int UnitPrice;
			/// <summary>
			/// Lets one item belong to several services, and each link carries its own
			/// OperationType apart from the item's own.
			/// </summary>
			public BelongToService[] BelongToServices;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class ServiceResult {
			public string ServiceID;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class ServiceCatalogUploadResult {
			public string SenderID;
			/// <summary>
			/// Per-service outcomes keyed by ServiceID, parallel to ProvinceServiceItemUploadResult
			/// for items.
			/// </summary>
			public ServiceResult[] ServiceResults;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class ServiceRecord {
			public string SPID;
			public string OperationType;
			public string ServiceID;
			public string ServiceName;
			public string ServiceDesc;
			public string ServiceType;
			public string ServiceURL;
			public string StartTime;
			public string EndTime;
			public string FeeType;
			public int FeeUnit;
			public int Price;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class ProvinceDetailLedgerAsyncResult {
			public string SenderID;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class DetailRecord {
			public string TransactionID;
			/// <summary>
			/// A long, so a fee isn't capped at the int range used by the catalog prices.
			/// </summary>
			public long Fee;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class ProvinceDetailBalance {
			public string SPID;
			public string ProvinceID;
			public string LedgerType;
			public string StartDate;
			public string EndDate;
			public string RoamType;
			/// <summary>
			/// Stored as received. Nothing here checks TotalCount against the length of
			/// DetailRecords or TotalFee against the sum of their Fee values.
			/// </summary>
			public long TotalCount;
			public long TotalFee;
			public DetailRecord[] DetailRecords;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class ProvinceGeneralLedgerAsyncResult {
			public string SenderID;
			public int Result;
			public string ErrorDescription;
		}

		/// <summary>
		/// Carries the same header fields as ProvinceDetailBalance but no DetailRecords array, so
		/// only the totals travel.
		/// </summary>
		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class ProvinceGeneralBalance {
			public string SPID;
			public string ProvinceID;
			public string LedgerType;
			public string StartDate;
			public string EndDate;
			public string RoamType;
			public long TotalCount;
			public long TotalFee;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class PreSettlementResult {
			public string SenderID;
			public string TimeStamp;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class SPBill {
			public string SPID;
			public string StartTime;
			public string EndTime;
			/// <summary>
			/// A single long total, with no per-record breakdown alongside it.
			/// </summary>
			public long LocalTotal;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamCancelSubscriptionResult {
			public string SenderID;
			public string TransactionID;
			public string TimeStamp;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamPaymentConfirmResult {
			public string SenderID;
			public string TransactionID;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamDurationUsageRecordResult {
			public string SenderID;
			public string TimeStamp;
			public string TransactionID;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamPayByDurationResult {
			public string SenderID;
			public string TransactionID;
			public string TimeStamp;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamPayByFluxResult {
			public string SenderID;
			public string TransactionID;
			public string TimeStamp;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamLockResult {
			public string SenderID;
			public string TimeStamp;
			public string TransactionID;
			/// <summary>
			/// SequenceID and LockedAmount appear only in this result among the payment responses.
			/// </summary>
			public int SequenceID;
			public int Result;
			public string ErrorDescription;
			public long LockedAmount;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamBatchUsageRecordResult {
			public string SenderID;
			public string TimeStamp;
			/// <summary>
			/// Named CurrentTransactionID, unlike the TransactionID field in the other payment
			/// results, so the element name differs in the XML.
			/// </summary>
			public string CurrentTransactionID;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamPayByBatchResult {
			public string SenderID;
			public string TransactionID;
			public string TimeStamp;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamExtendPayByPeriodResult {
			public string SenderID;
			public string TransactionID;
			public string TimeStamp;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamPayByPeriodResult {
			public string SenderID;
			public string TransactionID;
			public string TimeStamp;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamPayByItemResult {
			public string SenderID;
			public string TransactionID;
			public string TimeStamp;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamLogoutResult {
			public string SenderID;
			public string TimeStamp;
			public string UserID;
			public int Result;
			public string ErrorDescription;
		}

		[XmlTypeAttribute(Namespace="http://service.roaming.example/v1.0/")]
		public class RoamGetAuthorizationResult {
			public string SenderID;
			public string UserID;
			public string NickName;
			public int Result;
			public string ErrorDescription;
			public string UserProfile;
			public string TimeStamp;
		}
	}
}
