/*
 * Shows a diamond amount as a reward-box item. Initialize unboxes an int, passes it to the count
 * text and fills it in; visibility is only the CanvasGroup alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Rewards.UI
{
	public class DiamondsReward : BaseMonoBehaviour, RewardItem
	{
		[GetComponent(ComponentLocation.Self)]
		private CanvasGroup group;

		[GetComponentInChildren(ChildName = "Count")]
		private StringsComponent countText;

		void Awake()
		{
			BuildUp();
		}

		public void Initialize(object data)
		{
			countText.SetParameters((int)data);
			countText.Fill();
		}

		public void Apply(Vector3 position)
		{
		}

		public void Show()
		{
			group.alpha = 1;
		}

		public void Hide()
		{
			group.alpha = 0;
		}

		public void Destroy()
		{
			Destroy(gameObject);
		}
	}
}
