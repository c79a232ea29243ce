/*
 * Drives the little animal's Animator by swapping whole RuntimeAnimatorController assets, looked
 * up by key in LittleAnimalSettings. Shovel, SwapChips and DropColorBomb apply their controller,
 * set "Is Right" and then fire "Action". Dig, DropPassiveBooster and Interaction only set
 * parameters on the controller already applied, so an earlier call must have installed one that
 * defines them.
 */
using Discord;

using UnityDI;

using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public class LittleAnimalAnimator : BaseMonoBehaviour
	{
		[Dependency]
		private Reference<LittleAnimalSettings> settingsRef;
		[GetComponentInChildren]
		private Animator animator;

		private LittleAnimalSettings settings => settingsRef.Value;
		
		private void Awake()
		{
			BuildUp();
		}

		/// <summary>
		/// Rebind resets the Animator's bindings and state to the newly assigned controller, which
		/// is why callers set the side flag and trigger only after this call.
		/// </summary>
		private void ApplyNewAnimator(RuntimeAnimatorController asset)
		{
			Check.NotNull(asset, "Trying apply null Runtime Animator Controller");
			
			animator.runtimeAnimatorController = asset;
			animator.Rebind();
		}
		
		public void Shovel(bool isRight)
		{
			var controller = settings.GetAnimController("shovel");
			
			ApplyNewAnimator(controller);
			SetSide(isRight);
			Action();
		}
		
		public void SwapChips(bool isRight)
		{
			var controller = settings.GetAnimController("swapChips");

			ApplyNewAnimator(controller);
			SetSide(isRight);
			Action();
		}
		
		public void Dig()
		{
			animator.SetTrigger("Dig");
		}
		
		public void DropColorBomb(bool isRight)
		{
			var controller = settings.GetAnimController("dropColorBomb");

			ApplyNewAnimator(controller);
			SetSide(isRight);
			Action();
		}
		
		public void SpawnPassiveBooster()
		{
			var controller = settings.GetAnimController("passiveBooster");
			ApplyNewAnimator(controller);

			// The normalized start time is drawn from the settings range. For example, min 0.2 and
			// max 0.6 begin RunLoop 20% to 60% of the way through, so animals spawned together are
			// out of step. Layer -1 plays the first state named RunLoop.
			var startTime = GetPassiveBoosterStartTime();
			animator.Play("RunLoop", -1, startTime);
		}
		
		private float GetPassiveBoosterStartTime()
		{
			 return Random.Range(settings.PassiveBoosterMinTime, settings.PassiveBoosterMaxTime);
		}

		public void DropPassiveBooster()
		{
			animator.SetTrigger("Drop");
		}

		private void SetSide(bool isRight)
		{
			animator.SetBool("Is Right", isRight);
		}
		
		private void Action()
		{
			animator.SetTrigger("Action");
		}
		
		public void Interaction(int index)
		{
			animator.SetInteger("Interaction", index);
			animator.SetTrigger("Action");
		}
	}
}
