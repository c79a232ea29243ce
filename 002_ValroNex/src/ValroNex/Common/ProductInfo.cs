/*
 * Store product details: short ID, currency, numeric price and display price text.
 */
namespace ValroNex.Common
{
	public class ProductInfo
	{
		public string ProductId{get;set;}
		public string Currency{get;set;}
		public float Price{get;set;}
		public string PriceString{get;set;}
	}
}
