/*
 * Passes shadow and splash calls on to the PondSlotInteractor set in the inspector, and does
 * nothing when none is set.
 */
using UnityEngine;
using ValroNex.FX;

namespace ValroNex.Farm.MapObjects.Buildings.SlotInteractors.PoolSlot
{
	public class PoolBoneEventsHandler : MonoBehaviour
	{
		[SerializeField]
		private PondSlotInteractor poolSlot;

		public void OnHideShadow()
		{
			if (poolSlot != null)
			{
				poolSlot.HideAnimalShadow();
			}
		}

		public void OnShowShadow()
		{
			if (poolSlot != null)
			{
				poolSlot.ShowAnimalShadow();
			}
		}

		public void OnEnterToWater()
		{
			if (poolSlot != null)
			{
				poolSlot.PlaySplash();
			}
		}

		public void OnExitFromWater()
		{
			if (poolSlot != null)
			{
				poolSlot.PlaySplashEnd();
			}
		}
	}
}
