/*
 * Holds a retry window and asks it to refresh its displayed heart count.
 */
using UnityEngine;

namespace ValroNex.Match3.UI
{
    public class LifeMinusPanel : MonoBehaviour
    {
        [SerializeField]
        private Match3RetryWindow retryWindow;

        private void SetActualHearts()
        {
            retryWindow.SetActualHeartsCount();
        }
    }
}
