/*
 * A single Load call for the purchase system.
 */
namespace ValroNex.Common
{
  public interface PurchaseLoader
  {
    void Load();
  }
}
