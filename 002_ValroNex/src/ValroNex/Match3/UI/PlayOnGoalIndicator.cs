/*
 * Shows one goal slot in the play-on window. SetGoal stores the goal, enables the slot and draws
 * it. While the goal is unmet, a "done/total" counter is shown; once goal.Achieved is true, the
 * counter is hidden and the animator's "Execute" bool is set. UpdateIndicator redraws from the
 * stored goal, so it needs SetGoal first.
 */
using ValroNex.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
	public class PlayOnGoalIndicator : BaseMonoBehaviour
	{
		[SerializeField]
		private Image box = null;
		[SerializeField]
		private Image fill = null;
		[SerializeField]
		private Text counter = null;
		[SerializeField]
		private Animator doneIndicator;

		private bool complete;

		/// <summary>
		/// Example: 3 done of 10 reads "3/10".
		/// </summary>
		private const string goalFortat = "{0}/{1}";

		private ResourceGoal goal;

		public void SetGoal(ResourceGoal goal)
		{
			this.goal = goal;
			SetEnabled();
			UpdateCounter();
		}

		public void SetEnabled(bool newEnabled = true)
		{
			gameObject.SetActive(newEnabled);
		}

		public void UpdateIndicator()
		{
			UpdateCounter();
		}

		private void UpdateCounter()
		{
			UpdateCounterText();
			CheckGoal();
		}

		private void UpdateCounterText()
		{
			counter.text = string.Format(goalFortat, goal.DoneCount, goal.TotalCount);
		}

		private void CheckGoal()
		{
			complete = goal.Achieved;
			SetCounterEnabled(!complete);
			SetDoneIndicator(complete);
		}

		private void SetCounterEnabled(bool newEnable)
		{
			counter.gameObject.SetActive(newEnable);
		}

		private void SetDoneIndicator(bool value)
		{
			doneIndicator.SetBool("Execute", value);
		}

		public void SetupImages(ResourceIcons.Item itemData)
		{
			box.sprite = itemData.boxIcon;
			box.transform.localPosition = itemData.boxOffset;
			// The size is reset after each sprite and offset change, so the image matches the new
			// sprite's own size.
			box.SetNativeSize();
			fill.sprite = itemData.fillingIcon;
			fill.transform.localPosition = itemData.fillingOffset;
			fill.SetNativeSize();
		}
	}
}
