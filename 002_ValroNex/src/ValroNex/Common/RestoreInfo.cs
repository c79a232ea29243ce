/*
 * Result of a restore: whether it succeeded and how many purchases it counted.
 */
namespace ValroNex.Common
{
	public class RestoreInfo
	{
		public bool Succeed{get;set;}
		public int ProductsCount{get;set;}
	}
}
