/*
 * Shows one goal as an icon plus "count/max" text. The done indicator appears only when the count
 * equals the maximum, so 5 and 5 show it while 4 and 5 hide it. SetActive toggles the whole
 * object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
    public class OneGoalPanel : BaseMonoBehaviour
    {
        [GetComponentInChildren(ChildName = "GoalIcon")]
        protected Image goalIcon;
        [GetComponentInChildren(ChildName = "TargetCount")]
        protected Text targetCount;
        [GetComponentInChildren(ChildName = "IndicatorDone")]
        protected RectTransform indicatorDone;

        protected virtual void Awake()
        {
            BuildUp();
        }

        public void SetData(int count, int count_max, Sprite icon)
        {
            targetCount.text = count + "/" + count_max;
            goalIcon.sprite = icon;

            if (count == count_max)
            {
                indicatorDone.gameObject.SetActive(true);
            }
            else
            {
                indicatorDone.gameObject.SetActive(false);
            }
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
