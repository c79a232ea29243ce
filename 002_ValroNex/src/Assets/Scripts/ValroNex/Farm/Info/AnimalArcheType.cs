/*
 * Bit flags for each archetype. Dog sits at bit 12, so Dog = 4096 and Sheep | Dog = 4097.
 */
using System;

namespace ValroNex.Farm.Info
{
	[Flags]
	public enum AnimalArcheType
	{
		None = 0,
		Sheep = 1 << 0,
		Horse = 1 << 1,
		Chicken = 1 << 2,
		Pig = 1 << 3,
		Cow = 1 << 4,

		Dog = 1 << 12
	}
}
