/*
 * Pairs a Resource with an int count.
 */
using ValroNex.Wishes;

namespace ValroNex.Farm.Barn
{
	public interface ResourceItem
	{
		Resource Resource { get; }
		int Count { get; }
	}
}
