/*
 * Chip kinds with fixed values: Random is -1, None is 0, the six colors take 1 to 6, and special
 * items follow.
 */
namespace ValroNex.Match3
{
	public enum ChipType
	{
		Random = -1,
		
		None = 0,
		
		Orange = 1,
		Pink = 2,

        Blue = 3,
        Green = 4,

		Red = 5,
		Purple = 6,

		DropItem = 7,

		ColorBomb = 9,
		MovingBox = 10,
		SimpleGoal = 11,
		ExtraGoal = 12,
		Move1 = 13,
		Move2 = 14,
		Move3 = 15,
		Move5 = 16,
		
		CheapCoin = 17,
		ExpensiveCoin = 18,
		
		/// <summary>
		/// Values skip 8 and 19, and HorseShoe at 30 comes before MovingBox2 at 21, so member order
		/// does not follow numeric order.
		/// </summary>
		Secateurs = 20,
		HorseShoe = 30,

		MovingBox2 = 21,

		Trigger = 22,
	}
}
