/*
 * Shows a booster as a reward-box item. Initialize casts its data to BoosterPack and picks the
 * icon by pack type. Show and Hide only change the CanvasGroup alpha, and Apply does nothing for
 * boosters.
 */
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.Settings;
using ValroNex.Match3.Settings;
using ValroNex.User;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Rewards.UI
{
	public class BoosterReward : BaseMonoBehaviour, RewardItem
	{
		[Dependency]
		protected BoosterGraphicSettings settings;
		
		[GetComponent(ComponentLocation.Self)]
		private CanvasGroup group;

		[GetComponentInChildren(ChildName = "Icon")]
		private Image icon;

		void Awake()
		{
			BuildUp();
		}

		public void Initialize(object data)
		{
			// The cast throws if the data is not a BoosterPack.
			var boosterPack = (BoosterPack)data;
			icon.sprite = settings.GetBoosterPackSprite(boosterPack.Type);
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
