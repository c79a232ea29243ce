/*
 * Shows a short notice when the board is shuffled. Show turns the root object on, makes it opaque,
 * sets the animator's IsShown bool and plays the leaves particles. The animator reports state
 * entries: entering ShufflePhraseStart starts a timer of the configured ShufflePhraseShow length
 * that clears IsShown, and entering Idle makes the panel transparent and turns the root off again.
 */
using ValroNex.Match3.Settings.Graphics;
using ValroNex.UI;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.UI
{
	public class ShufflePhrase : PanelBehaviour, StateReporter.IStateEnterHandler
	{
		public Animator Anim { get { return anim; } }

		[Dependency]
		private Discord.Reference<AnimationDurationSettings> animSettings;

		[GetComponentInChildren]
		private Animator anim;

		[GetComponent(ComponentLocation.Self)]
		private CanvasGroup canvasGroup;
		
		[GetComponentInChildren]
		private ParticleSystem leaves;

		Coroutine disappearDelay;
		private GameObject root;

		private int idleStateHash;
		private int shufflePhraseStartStateHash;
		/// <summary>
		/// The hashes are computed once in Awake and compared against the hashes reported on state
		/// entry.
		/// </summary>
		private int isShownBoolhash;

		protected override void Awake()
		{
			base.Awake();
			Init();
			// The panel starts hidden until the first Show.
			ShowRoot(false);
		}

		private void Init()
		{
			InitAnimHashes();
			root = gameObject;
		}

		private void InitAnimHashes()
		{
			idleStateHash = Animator.StringToHash("Idle");
			shufflePhraseStartStateHash = Animator.StringToHash("ShufflePhraseStart");
			isShownBoolhash = Animator.StringToHash("IsShown");
		}

		public void Show()
		{
			ShowPanel();
		}

		private void ShowPanel()
		{
			ShowRoot(true);
			canvasGroup.alpha = 1;
			Anim.SetBool(isShownBoolhash, true);
			leaves.Play();
		}

		private void HidePanel()
		{
			Anim.SetBool(isShownBoolhash, false);
		}

		public void OnStateEntered(int nameHash)
		{
			if (nameHash == idleStateHash)
			{
				canvasGroup.alpha = 0;
				// Turning the root off also stops any coroutine still running on this object.
				ShowRoot(false);
			}

			if (nameHash == shufflePhraseStartStateHash)
			{
				TriggerDelay();
			}
		}

		private void TriggerDelay()
		{
			// Each new start restarts the timer, so a timer from an earlier show cannot hide a
			// newer one early.
			if(disappearDelay != null)
				StopCoroutine(disappearDelay);

			disappearDelay = DoAfterDelay(animSettings.Value.ShufflePhraseShow, HidePanel);
		}
		private void ShowRoot(bool newShow)
		{
			root.SetActive(newShow);
		}
	}
}
