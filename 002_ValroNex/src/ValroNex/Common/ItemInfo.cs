namespace ValroNex.Common
{
    /// <summary>
    /// An item and its count as analytics parameters.
    /// </summary>
    public class ItemInfo
    {
        public string name;
        public int count;
        public bool isPremium;

        public ItemInfo(string name, int count, bool isPremium)
        {
            this.name = name;
            this.count = count;
            this.isPremium = isPremium;
        }
    }
}
