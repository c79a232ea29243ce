/*
 * Purchase controller for non-iOS builds. It starts the lorvoza purchase service but reports that
 * no purchase can start, and Buy completes at once with a successful PurchaseInfo and no
 * transaction ID. Notification JSON is parsed the same way as on iOS, except that the short ID
 * strips a fixed prefix rather than one built from the application identifier.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using Discord;
using UnityEngine;
using ValroNex.Common.Lorvoza;
using Json = SimpleJSON.JSON;

namespace ValroNex.Common
{
	class NonIOSPurchaseController : AbstractPurchaseController
	{
		private const string LorvozaPurchaseUserInfoKey = "LORVOZA_PURCHASE_OBJECT_USER_INFO_KEY";
		
		private const string ProductInfoKey = "productInfo";
		private const string ProductInfoProductIdKey = "productID";
		
		private const string TransactionIdKey = "transactionId";
		
		protected override void InitializePurchaseService()
		{
			Log.Info("NONIosPurchase initializePurchaseService");
			lorvozaPurchase.startService();
		}

		protected override bool CanStartPurchase(string productId)
		{
			// Buy is overridden below and completes without consulting this check.
			return false;
		}
		
		protected override void PrintProductsInformationFromJson(string jsonDescription)
		{
		}
		
		static string GetShortProductId(string longProductId)
		{
			// Fixed prefix, unlike the iOS controller, which builds it from
			// Application.identifier; Replace removes it anywhere in the ID.
			string prefix = "com.ralmera.valronex.";
			return longProductId.Replace(prefix, string.Empty);
		}
		
		protected override PurchaseInfo GetPurchaseInfoFromJson(string jsonDescription)    
		{
			JSONNode node = Json.Parse(jsonDescription);
			
			string productId = node[LorvozaPurchaseUserInfoKey][ProductInfoKey][ProductInfoProductIdKey];
			
			if (string.IsNullOrEmpty(productId))
			{
				Log.Error("notification_purchase_succeeded: unable to retrieve product ID: " + jsonDescription);
				return null;
			}
			
			bool success = node[LorvozaPurchaseUserInfoKey]["success"].AsBool;
			bool canceled = node[LorvozaPurchaseUserInfoKey]["canceled"].AsBool;
			string transactionId = node[LorvozaPurchaseUserInfoKey][TransactionIdKey];
			
			PurchaseInfo purchaseInfo = new PurchaseInfo
			{
				ProductId = GetShortProductId(productId),
				LongProductId = productId,
				Succeed = success,
				Canceled = canceled,
				TransactionId = transactionId
			};
			
			return purchaseInfo;
		}

		#region IIAPController implementation

		public override void Buy (string productId)
		{	
			// The long ID comes from the base GetLongProductId and the fixed prefix is then
			// stripped, so ProductId equals the input only when both prefixes match.
			var longProductId = GetLongProductId(productId);
			var purchaseInfo = new PurchaseInfo {
				ProductId = GetShortProductId (longProductId),
				LongProductId = longProductId,
				Succeed = true,
				Canceled = false,
				TransactionId = string.Empty
			};

			InvokePurchaseComplete (purchaseInfo);
		}
		
		protected override void StartPurchase(string productId)
		{
		}
		
		public override List<ProductInfo> GetProductsInfo()
		{
			// Returns null rather than an empty list, so callers must check for null.
			return null;
		}

		#endregion
	}
}
