using ValroNex.Wishes;

namespace ValroNex.UI
{
    public static class ResourceExtension
    {
        public static bool IsFood(this Resource resource)
        {
            return resource > Resource.Nothing && resource < Resource.Bone;
        }

        public static bool IsInteractionItem(this Resource resource)
        {
            return resource >= Resource.Bone && resource < Resource.Toolbox;
        }

        public static bool IsToolbox(this Resource resource)
        {
            return resource == Resource.Toolbox;
        }
    }
}
