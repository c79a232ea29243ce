using System.Collections;
using ValroNex.Farm.QueueActions;

namespace ValroNex.Farm
{
  public interface FarmViewEvent
  {
    int Priority { get; }
    IEnumerator Perform();
  }
}
