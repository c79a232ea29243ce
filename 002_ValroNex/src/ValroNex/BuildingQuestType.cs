/*
 * Kinds of building quest: clearing a blocker, or upgrading to level two or three.
 */
namespace ValroNex
{
    public enum BuildingQuestType
    {
        ClearBlocker = 0,
        UpgradeToLevel2 = 1,
        UpgradeToLevel3 = 2,
    }
}
