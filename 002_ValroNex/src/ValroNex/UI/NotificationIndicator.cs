/*
 * Badge that hides itself for zero or negative numbers and, when changeText is set, shows the
 * number in its text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class NotificationIndicator : MonoBehaviour
    {
        [SerializeField] Text text;
        [SerializeField] bool changeText = true;

        public void SetNumber(int number)
        {
            Show(number > 0);
            if (changeText)
                text.text = number.ToString();
        }

        public void Show(bool newShow)
        {
            gameObject.SetActive(newShow);
        }
    }
}
