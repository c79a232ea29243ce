/*
 * Bonus chip states: inactive as the zero default, activated, or waiting.
 */
namespace ValroNex.Match3
{
	public enum ChipBonusState
	{
		Inactive,
		Activated,
		Waiting
	}
}
