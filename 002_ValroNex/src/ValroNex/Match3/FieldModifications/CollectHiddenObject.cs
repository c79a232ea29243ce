/*
 * Marks every hidden object at the given settings' corner as collected. It then flies it to the
 * extra-goal spot and applies the goal when the flight ends.
 */
using UnityEngine;
using Discord;
using Hidden = ValroNex.Match3.PositionMechanics.HiddenObjects;
using AddDelays = ValroNex.AnimationQueue.AddDelays;

namespace ValroNex.Match3.FieldModifications
{
	public class CollectHiddenObject : FieldModification
	{
		public CollectHiddenObject(Hidden.HiddenObjectSettings settings, Point position)
		{
			this.settings = settings;
			this.position = position;
		}

		public override void Modify(Field field, PositionMechanics.PositionMechanicsBox mechanic)
		{
			// Переводим объект в состояние Collect
			foreach (var hiddenObject in field.HiddenObjects)
			{
				// Objects are matched by their top-left corner, so each one that shares this
				// corner is collected.
				if (hiddenObject.Settings.LeftTopAngle == settings.LeftTopAngle)
				{
					hiddenObject.Collect();
				}
			}

			// Запускает анимацию перелета
			{
				var ripeButton = goalController.CheckExtraGoal();
				// A hidden object can only be collected while an extra goal exists. Otherwise the
				// check fails with this message.
				Check.False(ripeButton.IsDefault, "Hidden Object is found but there is no extra goal.");

				viewController.CollectHiddenObject(settings, ripeButton.Spot, AddDelays)
					.OnStart(PlayCollectSound)
					.OnFinish(ripeButton.Apply);
			}
		}

		private void PlayCollectSound()
		{
			audioManager.PlaySound("open_door");
		}

		private Hidden.HiddenObjectSettings settings;
		private Point position;
	}
}
