/*
 * Returns a count as an int.
 */
using ValroNex.Wishes;

namespace ValroNex.Email
{
  public interface EmailInfo
  {
    int GetCount();
  }
}
