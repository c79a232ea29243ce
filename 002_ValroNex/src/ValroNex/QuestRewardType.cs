/*
 * Kinds of quest reward; diamonds is the only kind.
 */
namespace ValroNex
{
    public enum QuestRewardType
    {
        Diamonds = 0,
    }
}
