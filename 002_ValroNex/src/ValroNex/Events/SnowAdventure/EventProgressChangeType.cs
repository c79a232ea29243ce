/*
 * The direction of a progress change, stored in a byte: None 0, Downgrade 1, Upgrade 2.
 */
namespace ValroNex.Events.SnowAdventure
{
  public enum EventProgressChangeType : byte
  {
    None,
    Downgrade,
    Upgrade
  }
}
