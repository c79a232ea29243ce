using ValroNex.Farm.Info;

namespace ValroNex.Wishes
{
    /// <summary>The wish chosen as the goal of the next match-3 level.</summary>
    public class ActiveWishData : ActiveWishInfo
    {
        public AnimalType AnimalType { get; set; }
        public Resource ResourceType { get; set; }
        public int Number { get; set; }
    }
}
