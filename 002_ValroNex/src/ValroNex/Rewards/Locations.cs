namespace ValroNex.Wishes.Rewards
{
    /// <summary>Names of the places that give the player diamonds or boosters, for the economy reports.</summary>
    public static class Locations
    {
        public const string RewardBox = "rewardbox";
    }
}
