/*
 * Kinds of farm hint, with Empty as the default value 0.
 */
namespace ValroNex.Farm.Hint
{
	public enum HintType
	{
    Empty,
    UnlockArea,
    UpgradeArea,
    InteractAnimals,
    Toolbox
	}
}
