/*
 * Converts a BoosterType to the BoosterPackType that has the same underlying integer value.
 */
using ValroNex.Match3.Boosters.BoostersPack;

namespace ValroNex.Match3.Boosters.Info
{
	public static class BoosterTypeExtension
	{
		public static BoosterPackType ToBoosterType(this BoosterType type)
		{
			// The mapping holds only while both enums keep matching numeric values for matching
			// members.
			int typeIndex = (int)type;
			return (BoosterPackType)typeIndex;
		}

		public static BoosterType ToBooster(this BoosterPackType type)
		{
			return (BoosterType)(int)type;
		}
	}
}
