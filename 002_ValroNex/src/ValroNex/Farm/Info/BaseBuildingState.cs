/*
 * Holds a building's id, position, skin, level and type, with ids drawn from one static counter
 * shared by all instances.
 */
using Point = ValroNex.Match3.Point;
namespace ValroNex.Farm.Info
{
    public class BaseBuildingState : DictComponentContainer, BuildingInfo, ComponentContainer
    {
        public static int staticNextBuildingId = 1;

        public int Id { get; set; }

        public Point Position { get; set; }

        public string Skin { get; set; }

        public int Level { get; set; }

        public BuildingType Type { get; set; }

        /// <summary>
        /// Leaves every property at its default, e.g. Id 0, Skin null and Level 0.
        /// </summary>
        public BaseBuildingState()
        {
        }

        public BaseBuildingState(BuildingType type, Point position)
        {
            Id = GetNextBuildingId();
            Type = type;
            Position = position;
            Skin = "Default";
            Level = 0;
        }

        public static int GetNextBuildingId()
        {
            // Post-increment returns the current value and then advances it, so the first ids are
            // 1, 2 and 3.
            return staticNextBuildingId++;
        }
    }
}
