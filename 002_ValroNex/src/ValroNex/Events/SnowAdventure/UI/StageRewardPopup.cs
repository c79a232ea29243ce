/*
 * Shows the reward popup for a stage given by its index.
 */
namespace ValroNex.Events.SnowAdventure.UI
{
  public interface StageRewardPopup
  {
    void ShowRewardForStage( int i );
  }
}
