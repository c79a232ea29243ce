/*
 * Holds one flag recording whether a clearable building has been cleared.
 */
namespace ValroNex.Farm.Info
{
    public class ClearableBuildingState : ClearableBuildingInfo
    {
        public bool IsCleared { get; set; }

        public ClearableBuildingState()
        {
        }
    }
}
