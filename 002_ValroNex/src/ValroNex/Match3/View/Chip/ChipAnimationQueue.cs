/*
 * Translates a chip's game events into visuals. Most methods set a bool or trigger on every active
 * ChipAnimator under the chip and, when present, also call the IChipFX, ChipCustomFX or
 * BarrierComponent child, while the movement methods run DOTween tweens on the transform.
 * Initialize must run before any animator-driven call, because it fills the array ForeachAnimator
 * iterates. InitBarrier is a separate step that gives the barrier calls a target. Shake and wave
 * sequences are tracked so that returning the chip to the pool kills them, and the container child
 * is hidden to make the chip vanish without animation.
 */
using UnityDI;
using Discord;

using Object = UnityEngine.Object;

namespace ValroNex.Match3.View.Chip
{
	using AnimationQueue;
	using Settings;

	using UnityEngine;

	using System;
	using System.Collections.Generic;

	using DG.Tweening;

	[RequireComponent (typeof (ChipView))]
	public class ChipAnimationQueue : AbstractAnimationQueue
	{
		[Dependency]
		protected Reference<Settings.Graphics.ChipSettings> resources;

		[GetComponent(ComponentLocation.Self)]
		protected ChipView chipView;

		[SerializeField]
		protected Transform container;

		/// <summary>
		/// Live shake and wave sequences; each one removes itself on completion, and any still
		/// running are killed on return to the pool.
		/// </summary>
		private List<Tween> sequences = new List<Tween>();

		private ChipAnimator[] animators;
		private IChipFX chipFX;
		private ChipCustomFX customFX;
		private BarrierComponent barrier;

		public ChipView View { get { return chipView; } }

		public BarrierComponent Barrier { get { return barrier; } }

		private void Awake()
		{
			BuildUp();
		}

		public void Initialize (BaseChip chip, bool inWater)
		{
			// Looked up on each Initialize; the FX lookups may find nothing, which ChipFXAction
			// and CustomFXAction tolerate.
			animators = this.GetComponentsInChildren<ChipAnimator>();
			chipFX = this.GetComponentInChildren<IChipFX>();
			customFX = this.GetComponentInChildren<ChipCustomFX>();
			ChipFXAction(x => x.ColorizeDismiss(resources.Value.GetDismissFxColor(chip.Type)));
		}

		public void InitBarrier ()
		{
			barrier = this.GetComponentInChildren<BarrierComponent> ();
		}

		private void ChipFXAction (Action<IChipFX> action)
		{
			if (chipFX != null)
			{
				action(chipFX);
			}
		}

		private void CustomFXAction(Action<ChipCustomFX> action)
		{
			if (customFX != null)
			{
				action(customFX);
			}
		}

		private void BarrierAction(Action<BarrierComponent> action)
		{
			if (barrier != null)
			{
				action(barrier);
			}
		}
		
		public void SetPosition (Vector3 localPosition)
		{
			this.transform.localPosition = localPosition;
		}

		public void Move (Vector3 displacement, float duration)
		{
			// Blendable moves add a relative offset and can run alongside other blendable tweens
			// on the same transform, which JumpOutFromField relies on.
			this.transform.DOBlendableLocalMoveBy (displacement, duration)
				.SetEase (Ease.Linear);
		}

		public void MoveTo (Vector3 target, float duration)
		{
			this.transform.DOLocalMove (target, duration)
				.SetEase (Ease.Linear);
		}

		public void JumpOutFromField(Vector3 position, float duration)
		{
			// scale is an integer from 1 to 4; e.g. Random.value 0.4 gives Math.Round(1.2) = 1, so
			// scale is 2.
			var scale = 1 + (int)Math.Round(3 * UnityEngine.Random.value);
			var displacement1 = new Vector2(position.x * 5 * (0.5f + UnityEngine.Random.value) + (0.5f - UnityEngine.Random.value), 0);
			var displacement2 = new Vector2(0.0f, scale + 2 * (0.5f - UnityEngine.Random.value)) ;
			// The chip drifts sideways in the direction of position.x with a random spread.
			// displacement2 lifts it over half the duration, and the third tween, offset by
			// -displacement2, cancels that lift, so the net vertical move is -20 + 2 * scale,
			// which is -16 for scale 2.
			var displacement3 = new Vector2(0.0f, -20 + 2 * scale);

			this.CachedTransform.DOBlendableLocalMoveBy(displacement1, duration).SetEase(Ease.OutQuart);
			this.CachedTransform.DOBlendableLocalMoveBy(displacement2, duration / 2).SetEase(Ease.OutCubic);
			this.CachedTransform.DOBlendableLocalMoveBy(displacement3 - displacement2, duration).SetEase(Ease.InCubic);
			this.CachedTransform.DOScale(scale, duration / 2);

			// A sorting order of scale * 100 draws bigger flying chips over smaller ones.
			ForeachAnimator(x => x.SetOrderInLayer(scale * 100));
		}

		public void RadialShake (Vector3 force, float duration)
		{
			// Moves out by force and back by the same amount, each step taking half of duration,
			// ending where it started.
			var opposite = force * -1;
			var innerDuration = duration / 2;
			// Declared before assignment so the OnComplete lambda can remove this exact sequence
			// from the list.
			Sequence sequence = null;
			sequence = DOTween.Sequence()
				.Append(transform.DOBlendableLocalMoveBy(force, innerDuration).SetEase(Ease.Linear))
				.Append(transform.DOBlendableLocalMoveBy(opposite, innerDuration).SetEase(Ease.Linear))
				.OnComplete(() => sequences.Remove(sequence));
			sequences.Add(sequence);
		}

		public void ExplosionWave(Vector3 force, float duration)
		{
			var opposite = force * -1;
			var innerDuration = duration / 2;
			Sequence sequence = null;
			// The offsets +force, -1.5 force and +0.5 force sum to zero, and each takes duration /
			// 2, so the wave lasts 1.5 × duration; force (1, 0, 0) with duration 0.4 reaches x +1
			// at 0.2 s, -0.5 at 0.4 s and 0 at 0.6 s.
			sequence = DOTween.Sequence()
				.Append(transform.DOBlendableLocalMoveBy(force, innerDuration).SetEase(Ease.Linear))
				.Append(transform.DOBlendableLocalMoveBy(opposite * 1.5f, innerDuration).SetEase(Ease.Linear))
				.Append(transform.DOBlendableLocalMoveBy(force * 0.5f, innerDuration).SetEase(Ease.Linear))
				.OnComplete(() => sequences.Remove(sequence));
			sequences.Add(sequence);
		}

		private void ForeachAnimator (Action<ChipAnimator> action)
		{
			// ChipAnimator.Active decides which animators receive a call.
			foreach (var animator in animators)
				if (animator.Active)
					action (animator);
		}

		public void SwapForeground ()
		{
			// Raising the order in layer draws this chip above its neighbours until
			// SwapForegroundFinish restores it.
			ForeachAnimator (x => x.MoveUpOrderInLayer ());
			ForeachAnimator (x => x.Animator.SetBool ("SwapForeground", true));
		}

		public void SwapForegroundEnd (bool inWater)
		{
			ForeachAnimator (x => x.Animator.SetBool ("SwapForeground", false));
		}

		public void SwapForegroundFinish ()
		{
			ForeachAnimator (x => x.RestoreOrderInLayer ());
		}

		public void SwapBackground ()
		{
			ForeachAnimator (x => x.Animator.SetBool ("SwapBackground", true));
		}

		public void SwapBackgroundEnd (bool inWater)
		{
			ForeachAnimator (x => x.Animator.SetBool ("SwapBackground", false));
		}

		public void SwapBackgroundFinish ()
		{
			ForeachAnimator (x => x.RestoreOrderInLayer ());
		}

		public void Fall ()
		{
			ForeachAnimator (x => x.Animator.SetBool ("Fall", true));
			BarrierAction(x => x.StartFall());
		}

		public void FinishFall (bool inWater)
		{
			ForeachAnimator (x => x.Animator.SetBool ("Fall", false));
			BarrierAction(x => x.FinishFall());
		}

		public void FallIntoTeleport ()
		{
			this.HideContainer();
		}

		public void FallFromTeleport ()
		{
			this.RestoreContainer ();
		}

		internal void ShowHint ()
		{
			ForeachAnimator (x => x.Animator.SetBool ("Hint", true));
		}

		internal void HideHint ()
		{
			// Clears both hint flags, so a tutorial hint is dismissed too.
			ForeachAnimator (x => {
				var animator = x.Animator;
				animator.SetBool ("Hint", false);
				animator.SetBool ("HintTutorial", false);
			});
		}

		internal void ShowHintTutorial()
		{
			ForeachAnimator(x => x.Animator.SetBool("HintTutorial", true));
		}

		internal void HideHintTutorial()
		{
			ForeachAnimator(x => x.Animator.SetBool("HintTutorial", false));
		}

		internal void BonusPending ()
		{
			ForeachAnimator (x => x.Animator.SetBool ("BombActivate", true));
			ChipFXAction (x => x.PlayBonusPending ());
		}

		internal void ColorBombActivate ()
		{
			ForeachAnimator (x => x.Animator.SetBool ("BombActivate", true));
			ChipFXAction (x => x.PlayActivatedColorBomb ());
		}

		internal void AffectByColorBomb ()
		{
			ForeachAnimator (x => x.Animator.SetBool ("AffectByColorBomb", true));
			ChipFXAction (x => x.PlayAffectByColorBomb ());
			// Both the colour-bomb hit effect and the bonus-pending effect play.
			ChipFXAction (x => x.PlayBonusPending ());
		}

		public void ShuffleStart ()
		{
			ForeachAnimator (x => x.Animator.SetBool ("Shuffle", true));
		}

		public void ShuffleEnd ()
		{
			ForeachAnimator (x => x.Animator.SetBool ("Shuffle", false));
		}

		internal void PutTogether ()
		{
			ForeachAnimator (x => x.Animator.SetTrigger ("PutTogether"));
		}

		internal void UpdateChip ()
		{
			ForeachAnimator (x => x.Animator.SetTrigger ("CreateBonus"));
			ChipFXAction (x => x.PlayCreateBonus ());
		}

		public void Dismiss()
		{
			ForeachAnimator (x => x.Animator.SetTrigger ("Dismiss"));
			ChipFXAction (x => x.PlayDismiss ());
			CustomFXAction(x => x.Play("Dismiss"));
		}

		internal void DismissSilently()
		{
			// Hides the chip without any trigger or FX; FallFromTeleport, ShowChip or a pool get
			// shows the container again.
			this.HideContainer ();
		}

		internal void DismissGoal()
		{
			ForeachAnimator(x => x.Animator.SetTrigger("DismissGoal"));
		}

		internal void SeekerTarget()
		{
			ChipFXAction(x => x.PlaySeekerTarget());
		}

		private void HideContainer ()
		{
			this.container.gameObject.SetActive (false);
		}

		private void RestoreContainer ()
		{
			this.container.gameObject.SetActive(true);
		}

		public override void OnGetFromObjectPool ()
		{
			base.OnGetFromObjectPool ();
			// Undoes any hide left by DismissSilently, HideChip or FallIntoTeleport before the
			// chip is reused.
			this.RestoreContainer();
		}

		public override void OnPutIntoObjectPool ()
		{
			base.OnPutIntoObjectPool ();
			// DOTween's Kill does not complete a sequence by default, so its OnComplete removal
			// never runs, and the list is cleared explicitly.
			sequences.ForEach(x => x.Kill());
			sequences.Clear();
		}

		internal void CreatePassiveBooster ()
		{
			ForeachAnimator (x => x.Animator.SetTrigger ("CreateBonus"));
			ChipFXAction (x => x.PlayCreateBonus ());
		}

		public void ShowChip()
		{
			container.gameObject.SetActive(true);
		}

		public void HideChip()
		{
			container.gameObject.SetActive(false);
		}

		public void TeleportStart()
		{
			ForeachAnimator(x => x.Animator.SetTrigger("Teleport Start"));
		}

		public void TeleportEnd()
		{
			ForeachAnimator(x => x.Animator.SetTrigger("Teleport End"));
		}

		public void BreakBarrier(Barrier barrier)
		{
			// Reaches only a barrier found by InitBarrier; without one, the call does nothing.
			BarrierAction(x => x.Hit(barrier));
		}

		public void NegativeReaction()
		{
			ForeachAnimator(x => x.Animator.SetTrigger("Negative"));
		}
	}
}
