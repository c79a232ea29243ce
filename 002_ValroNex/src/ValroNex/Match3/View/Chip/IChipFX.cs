/*
 * Chip effects for dismissal, bonus creation and pending, color bomb activation and impact, seeker
 * targeting, passive booster creation, and a colored dismissal.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
	public interface IChipFX
	{
		void PlayDismiss();
		void PlayCreateBonus();
		void PlayBonusPending();
		void PlayActivatedColorBomb();
		void PlayAffectByColorBomb();
		void PlaySeekerTarget();
		void PlayCreatePassiveBooster();
		void ColorizeDismiss(Color color);	
	}
}
