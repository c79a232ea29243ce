/*
 * Loads a friend's farm, given that user's id string.
 */
namespace ValroNex.Farm
{
  public interface FriendFarmLoader
  {
    void LoadFriendFarm( string userId );
  }
}
