/*
 * Bush slot that sets up its effect on Init and plays the "butterfly" effect on every interaction.
 */
using ValroNex.FX;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings.SlotInteractors
{
	public class BushSlotInteractor : SlotInteractor
	{
		[SerializeField]
		WorldSpaceFX FX;

		public override void Init(){
			BuildUp();
			FX.Init ();
		}

		public override void Interact()
		{
			base.Interact();
			FX.Play("butterfly", 5);
		}
	}
}
