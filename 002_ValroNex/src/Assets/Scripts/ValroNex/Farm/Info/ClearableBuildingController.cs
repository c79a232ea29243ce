/*
 * A building that can be cleared; it exposes its clearable info and a Clear call.
 */
namespace ValroNex.Farm.Info
{
  public interface ClearableBuildingController
  {
    ClearableBuildingInfo ClearableInfo { get; }

    void Clear();
  }
}
