namespace ValroNex
{
    /// <summary>Random rolls for game decisions.</summary>
    public static class Dice
    {
        /// <summary>A number from 0 to 99.</summary>
        public static int RollD100()
        {
            return UnityEngine.Random.Range(0, 100);
        }
    }
}
