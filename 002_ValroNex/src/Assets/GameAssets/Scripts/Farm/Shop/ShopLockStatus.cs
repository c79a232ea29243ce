/*
 * Bit flags for each reason a shop item is locked; Unlocked is zero, so several reasons can sit in
 * one value at once.
 */
using System;

namespace ValroNex.Farm.Shop
{
	[Flags]
	public enum ShopLockStatus
	{
		Unlocked = 0,
		
		NotEnoughMoney = 1 << 0,
		NotEnoughPlace = 1 << 1,
		AlreadyBought = 1 << 2,
		NotEnoughXp = 1 << 3,
		PreviousLevelWasNotBought = 1 << 4,
		BlockerWasNotUnlocked = 1 << 5,
		
		SoftLocked = NotEnoughMoney | NotEnoughPlace,
		/// <summary>
		/// HardLocked is 60 and SoftLocked is 3, so masking a status with either shows which group
		/// its reasons fall into.
		/// </summary>
		HardLocked = AlreadyBought | NotEnoughXp | PreviousLevelWasNotBought |
			BlockerWasNotUnlocked,
	}
}
