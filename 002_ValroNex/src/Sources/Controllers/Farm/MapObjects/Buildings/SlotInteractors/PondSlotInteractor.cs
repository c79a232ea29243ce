/*
 * Pond slot that moves the animal onto the pool bone and plays the "Pool" animation, setting the
 * animator back to "Static" when the animal is freed. Its shadow and splash methods are called by
 * PoolBoneEventsHandler.
 */
using UnityEngine;
using ValroNex.FX;

namespace ValroNex.Farm.MapObjects.Buildings.SlotInteractors
{
	public class PondSlotInteractor : SlotInteractor
	{
		[SerializeField]
		Animator poolAnimator;

		[SerializeField]
		Transform poolBoneTransform;

		[SerializeField]
		WorldSpaceFX FX;

		public override void Init(){
			BuildUp ();
			FX.Init ();
		}

		public override void Interact()
		{
			base.Interact();
			// This runs after base.Interact, so the bone replaces the slot as parent, while the
			// parent saved earlier is still the one EndInteraction restores.
			Animal.transform.parent = poolBoneTransform;
			poolAnimator.Play(Animator.StringToHash("Pool"));
		}

		public override void FreeAnimal()
		{
			poolAnimator.Play(Animator.StringToHash("Static"));
			base.FreeAnimal();
		}

		public void ShowAnimalShadow()
		{
			Animal.SetShadowEnabled(true);
		}

		public void HideAnimalShadow()
		{
			Animal.SetShadowEnabled(false);
		}
		
		public void PlaySplash()
		{
			FX.Play("splash");
		}

		public void PlaySplashEnd()
		{
			FX.Play("splash_end");
		}
	}
}
