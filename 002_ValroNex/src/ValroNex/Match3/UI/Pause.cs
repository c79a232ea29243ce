/*
 * Runs the level's pause toggle and the buttons beside it. The single flag isPauseActive is the
 * shared state: OnPause flips it, shows or hides the overlay pieces, swaps the play/pause sprite,
 * sets the global Time.timeScale and raises OnPauseClick, while UnPause and the Escape key both
 * route through that same method. The Exit button and Escape raise OnExitClick for outside
 * listeners, and Options and Help open other screens. BuildFrom copies the pause flag, overlay
 * visibility and event subscribers from the Pause on another GameObject, so that object's pause
 * state continues on this one.
 */
using ValroNex.UI;
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
	public class Pause : BaseMonoBehaviour, OrientationChangedListener
	{
		public event Action OnExitClick;
		public event Action OnPauseClick;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "ButtonPlay")]
		private Button buttonPlay;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "UnderButton")]
		private Transform underButton;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "TextPause")]
		private Transform textPause;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Back")]
		private Transform back;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "ButtonExit")]
		private Button buttonExit = null;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "ButtonOption")]
		private Button buttonOptions = null;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "ButtonHelp")]
		private Button buttonHelp = null;

		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "ImagePause")]
		private Image imagePause = null;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "ImagePlay")]
		private Image imagePlay = null;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "ButtonPlay")]
		private Image imageButtonPlay = null;

		[Dependency]
		private Discord.Reference<Match3GameController> match3GameController;

		[Dependency]
		private ValroNex.UI.UiManager uiManager;

		[Dependency]
		private ValroNex.Common.Lorvoza.LorvozaGeneral lorvoza;

		/// <summary>
		/// True while paused. Every change goes through OnPause, so the overlay, the button sprite
		/// and Time.timeScale never disagree with it.
		/// </summary>
		private bool isPauseActive;

		void Awake()
		{
			BuildUp();

			// The Play button is the pause toggle itself: one click pauses, the next resumes.
			buttonPlay.onClick.AddListener(OnPause);
			buttonExit.onClick.AddListener(ExitClick);
			buttonOptions.onClick.AddListener(ShowOptions);
			buttonHelp.onClick.AddListener(ShowHelp);
			// The component starts unpaused, with the overlay hidden and the button showing the
			// pause sprite.
			underButton.gameObject.SetActive(false);
			textPause.gameObject.SetActive(false);
			back.gameObject.SetActive(false);
			imageButtonPlay.sprite = imagePause.sprite;
			// Time.timeScale is static and outlives this object, so it is reset here in case an
			// earlier pause left the game frozen.
			ResetPauseTime();
			// Paired with the removal in OnDestroy, so the Escape list never keeps a handler of a
			// destroyed panel.
			UnityMessageHandler.EscapeActions.Add(OnEscape);
		}

		private void ExitClick()
		{
			if (OnExitClick != null)
			{
				OnExitClick();
			}
		}

		private void ShowOptions()
		{
			uiManager.ShowDialogWindow("Options", WindowOptions.Default);
		}

		private void ShowHelp()
		{
			lorvoza.ShowSupport();
		}

		/// <summary>
		/// Resumes only when paused. Calling OnPause unconditionally would pause a running game
		/// instead.
		/// </summary>
		public void UnPause()
		{
			if (isPauseActive)
			{
				OnPause();
			}
		}

		private void OnPause()
		{
			// Example: from unpaused, the flag becomes true, the overlay is shown, the button gets
			// the play sprite and timeScale drops to 0.
			isPauseActive = !isPauseActive;
			underButton.gameObject.SetActive(isPauseActive);
			textPause.gameObject.SetActive(isPauseActive);
			back.gameObject.SetActive(isPauseActive);

			imageButtonPlay.sprite = isPauseActive ? imagePlay.sprite : imagePause.sprite;

			// At timeScale 0, scaled time such as Time.deltaTime stops advancing, which freezes
			// gameplay driven by it.
			Time.timeScale = isPauseActive ? 0f : 1f;

			OnPauseClick();
		}

		public static void ResetPauseTime()
		{
			Time.timeScale = 1.0f;
		}

		/// <summary>
		/// While paused, Escape resumes; otherwise it acts as Exit. Once the final cascade has
		/// started, Escape does nothing.
		/// </summary>
		private void OnEscape()
		{
			if (!match3GameController.Value.FinalCascadeLaunched)
			{
				((Action)(isPauseActive ? OnPause : (Action)ExitClick))();
			}
		}

		void OnDestroy()
		{
			UnityMessageHandler.EscapeActions.Remove(OnEscape);
		}

		/// <summary>
		/// Sets Time.timeScale directly nowhere here, so the global value already set by the other
		/// instance keeps applying. Button listeners added in Awake stay as they are.
		/// </summary>
		public void BuildFrom(GameObject other)
		{
			var another = other.GetComponent<Pause>();
			OnExitClick = another.OnExitClick;
			OnPauseClick = another.OnPauseClick;
			isPauseActive = another.isPauseActive;
			underButton.gameObject.SetActive(another.underButton.gameObject.activeSelf);
			textPause.gameObject.SetActive(another.textPause.gameObject.activeSelf);
			back.gameObject.SetActive(another.back.gameObject.activeSelf);
			imageButtonPlay.sprite = another.imageButtonPlay.sprite;
		}
	}
}
