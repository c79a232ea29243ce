/*
 * Reports whether a clearable building has been cleared.
 */
namespace ValroNex.Farm.Info
{
  public interface ClearableBuildingInfo
  {
    bool IsCleared { get; }
  }
}
