/*
 * Adds placement checks: only Default placement can be counted, IgnoredByCounter is reported
 * separately, and any other value fails both.
 */
using Discord;

namespace ValroNex.Farm.Info
{
	public static class AnimalPlacementTypeExtension {

		public static bool CanBeCounted(this AnimalPlacementType type) {

			return type == AnimalPlacementType.Default;
		}

		public static bool IsIgnoredByCounter(this AnimalPlacementType type) {

			return type == AnimalPlacementType.IgnoredByCounter;
		}
	}
}
