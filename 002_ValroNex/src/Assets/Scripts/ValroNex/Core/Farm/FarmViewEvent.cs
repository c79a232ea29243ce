/*
 * A farm view step with an int priority, run as an IEnumerator, which is the form that Unity
 * coroutines use.
 */
using System.Collections;

namespace ValroNex.Farm
{
  public interface FarmViewEvent
  {
    int Priority { get; }
    IEnumerator Perform();
  }
}
