/*
 * Outcome of one purchase attempt with both ID forms; the failed variant sets both flags false and
 * an empty transaction ID.
 */
namespace ValroNex.Common
{
	public class PurchaseInfo
	{
		public bool Succeed{get;set;}
		public bool Canceled{get;set;}
		public string ProductId{get;set;}
		public string LongProductId{get;set;}
		public string TransactionId{get;set;}
	}
	
	public class FailedPurchaseInfo : PurchaseInfo
	{
		public FailedPurchaseInfo(string productId) : base()
		{
			ProductId = productId;
			TransactionId = string.Empty;
			Succeed = Canceled = false;
		}
	}
}
