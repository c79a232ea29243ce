/*
 * Cascade sizes from Empty at zero to Large at three, so they compare in size order.
 */
namespace ValroNex.Match3
{
	public enum CascadeSize
	{
		Empty,
		Small,
		Medium,	
		Large,
	}
}
