/*
 * Lists booster types in two fixed groups, active and passive. Each method builds a new list on
 * every call, so a caller may change its copy without affecting anyone else.
 */
using System.Collections.Generic;
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.Boosters
{
	public class BoosterTypes
	{
		public static List<BoosterType> GetActiveBoosters()
		{
			return new List<BoosterType>
			{
				BoosterType.DeleteChip,
				BoosterType.ColorBomb,
				BoosterType.SwapChips
			};
		} 

		public static List<BoosterType> GetPassiveBoosters()
		{
			return new List<BoosterType>
			{
				BoosterType.PassiveLineBombs,
				BoosterType.PassiveAOEBombs,
				BoosterType.PassiveColorBombs
			};
		}
	}
}
