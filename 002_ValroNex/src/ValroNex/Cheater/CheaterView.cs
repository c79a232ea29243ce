/*
 * Draws a developer menu with Unity's immediate-mode GUI. A corner button switches between a
 * closed state and an open menu that lists the active modules, with the selected module's cheats
 * in a second column to its left. Init sizes the rectangles and keeps the view alive across
 * scenes. CreateModules builds the module list and turns drawing on from the config flag, and
 * OnGUI builds the styles lazily before drawing. Selection changes go through SelectModule, which
 * calls OnDeselect on the old module before OnSelect on the new one, and opening the menu disables
 * the scene's EventSystem.
 */
using System;
using System.Collections.Generic;
using ValroNex.Extensions;
using ValroNex.App;
using UnityEngine.UI;
using Discord;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace ValroNex.Cheater
{
	public class CheaterView : MonoBehaviour, CheaterViewStylesGetter 
	{
		public GUIStyle ButtonStyle { get { return buttonStyle; } }
		public GUIStyle SelectedButtonStyle { get { return selectedButtonStyle; } }
		
		private List<CheaterModule> cheaterModules = new List<CheaterModule> ();
		private List<CheaterModule> activeModules = new List<CheaterModule> ();
		
		private bool shown;
		private bool isInitialized;
		
		private Rect buttonRect;
		private Rect menuScrollRect;
		private Rect moduleScrollRect;
		
		private Vector2 size;

		private GUIStyle cheaterButtonStyle;
		private GUIStyle buttonStyle;
		private GUIStyle selectedButtonStyle;
		private GUIStyle transparentButtonStyle;

		private Vector2 scrollPosition;
		private Vector2 moduleScrollPosition;

		private CheaterModule selectedModule;

		private bool isLoaded;

		const int MODULE_HEIGHT = 75;
		
		/// <summary>
		/// Stays false until CreateModules copies config.developerMode, so OnGUI draws nothing
		/// before then.
		/// </summary>
		bool isCheaterEnabled;

		void OnGUI ()
		{
			if (!isCheaterEnabled) {
				return;
			}

			// Styles are built here rather than in Init because GUI.skin can only be read inside
			// OnGUI; a null buttonStyle marks that they are not built yet.
			if (buttonStyle == null) {
				InitStyles ();
			}
			
			if (shown) {
				DrawMenu ();
			} else {
				DrawButton ();
			}
		}

		public void Init ()
		{
			// Keeps the view across scene loads; the scene-change handler below then closes the
			// menu on each switch.
			DontDestroyOnLoad (this.gameObject);
			
			size = CameraUtils.GetGameSize ();

			// Layout example for a 1000x600 game size: buttonSize is 100 and menuWidth is 400. The
			// toggle button sits at x 900, y 120. The menu column starts at x 500 and the module
			// column at x 100, both 400 wide and 600 tall from y 120.
			float buttonSize = size.x * 0.1f;
			float menuWidth = size.x * 0.4f;

			buttonRect = new Rect (size.x - buttonSize, size.y * 0.2f, buttonSize, buttonSize);
			menuScrollRect = new Rect (size.x - buttonSize - menuWidth, size.y * 0.2f, menuWidth, size.y);
			moduleScrollRect = new Rect (size.x - buttonSize - menuWidth * 2, size.y * 0.2f, menuWidth, size.y);
			
			SceneManager.activeSceneChanged += (a, b) => {
				SetShown (false);
			};

			// Placeholder entry; CreateModules clears the list before adding the real modules.
			cheaterModules.Add (new StartCheaterModule());
		}
		
		private void InitStyles ()
		{	
			cheaterButtonStyle = new GUIStyle (GUI.skin.label);
			cheaterButtonStyle.normal.background = Tools.GenerateTexture (new Color (1.0f, 0, 1.0f, 0.4f), 2, 2);
			cheaterButtonStyle.margin = new RectOffset (5, 5, 5, 5);
			cheaterButtonStyle.alignment = TextAnchor.MiddleCenter;
			transparentButtonStyle = new GUIStyle (GUI.skin.label);
			transparentButtonStyle.margin = new RectOffset (5, 5, 5, 5);
			transparentButtonStyle.alignment = TextAnchor.MiddleCenter;
			transparentButtonStyle.normal.background = Tools.GenerateTexture (new Color (0.5f, 0.5f, 0.5f, 0f), 2, 2);
			transparentButtonStyle.hover.background = Tools.GenerateTexture (new Color (0.5f, 0.5f, 0.5f, 0.2f), 2, 2);
			transparentButtonStyle.active.background = Tools.GenerateTexture (new Color (0.5f, 0.5f, 0.5f, 0.4f), 2, 2);

			buttonStyle = new GUIStyle (GUI.skin.button);
			buttonStyle.margin = new RectOffset (5, 5, 5, 5);
			buttonStyle.alignment = TextAnchor.MiddleCenter;
			buttonStyle.fontSize = 20;
			
			buttonStyle.normal.textColor = Color.black;
			buttonStyle.hover.textColor = Color.black;
			buttonStyle.active.textColor = Color.black;
			
			buttonStyle.normal.background = Tools.GenerateTexture (new Color (1.0f, 1.0f, 1.0f, 1.0f), 2, 2);
			buttonStyle.hover.background = Tools.GenerateTexture (new Color (0.8f, 0.8f, 0.8f, 1.0f), 2, 2);
			buttonStyle.active.background = Tools.GenerateTexture (new Color (0.4f, 0.4f, 0.4f, 1.0f), 2, 2);
			
			selectedButtonStyle = new GUIStyle (GUI.skin.button);
			selectedButtonStyle.margin = new RectOffset (5, 5, 5, 5);
			selectedButtonStyle.alignment = TextAnchor.MiddleCenter;
			selectedButtonStyle.fontSize = 20;
			
			selectedButtonStyle.normal.textColor = Color.black;
			selectedButtonStyle.hover.textColor = Color.black;
			selectedButtonStyle.active.textColor = Color.black;
			
			selectedButtonStyle.normal.background = Tools.GenerateTexture (new Color (0.6f, 0.6f, 0.6f, 1.0f), 2, 2);
			selectedButtonStyle.hover.background = Tools.GenerateTexture (new Color (0.6f, 0.6f, 0.6f, 1.0f), 2, 2);
			selectedButtonStyle.active.background = Tools.GenerateTexture (new Color (0.6f, 0.6f, 0.6f, 1.0f), 2, 2);
		}

		public void CreateModules (ValroNex.App.Config config, ClearSave clearSaveForCheats)
		{
			// When developerMode is false every OnGUI call returns early, though the modules are
			// still built and activated.
			isCheaterEnabled = config.developerMode;
			cheaterModules.Clear ();

			// Insertion order here is the order of the buttons in the menu.
			cheaterModules.Add (new Match3CheaterModule());
			cheaterModules.Add (new ProgressCheaterModule());
			cheaterModules.Add (new ResourcesCheaterModule());
			cheaterModules.Add (new CurrencyCheaterModule ());
			cheaterModules.Add (new HeartsCheaterModule (this));
			cheaterModules.Add (new DailyQuestsModule ());
			cheaterModules.Add (new ValroNex.FarmQuests.FarmQuestsCheaterModule ());
			cheaterModules.Add (new MiscCheaterModule (this, this));
			cheaterModules.Add (new SceneCheaterModule());
			cheaterModules.Add (new SaveCheaterModule(
                this, clearSaveForCheats));
			cheaterModules.Add(new FeedbackCheaterModule());
			cheaterModules.Add(new SnowAdventureLivesModule());
			cheaterModules.Add(new SnowAdventureProgressModule());
			cheaterModules.Add(new SnowAdventureMoneyModule());

			// Activate runs only after every module is constructed, and isInitialized is set last,
			// so the close button starts working only after this.
			foreach (var cheaterModule in cheaterModules) {
				cheaterModule.Activate ();
			}

			isInitialized = true;
		}
		
		private void DrawButton ()
		{
			if (GUI.Button (buttonRect, string.Empty, cheaterButtonStyle)) {
				SetShown (true);
			}
		}
		
		private void DrawMenu ()
		{
			if (GUI.Button (buttonRect, "X", cheaterButtonStyle)) {
				OnCloseButtonPress ();
			}

			DrawCheater ();
		}
		
		private void OnCloseButtonPress ()
		{
			// Before CreateModules has finished, the X button does nothing and the menu stays
			// open.
			if (!isInitialized) {
				return;
			}

			// With a custom module open, X closes only that module and returns to the list;
			// otherwise it hides the whole menu.
			if (selectedModule == null || selectedModule.Type != CheaterModuleType.Custom) {
				SetShown (false);
			} else {
				SelectModule (null);
			}
		}

		private void DrawCheater ()
		{
            bool needDrawCheaterMenu = true;
			// Runs at most once and only when a module is selected, so it acts as an if. A custom
			// module replaces the module list, while an ordinary module draws its cheats beside
			// the list.
			for (int i = 0; (selectedModule != null) && (i < 1); ++i) {
				switch (selectedModule.Type) {
				case CheaterModuleType.Custom:
                    needDrawCheaterMenu = false;
					DrawCustomCheaterModule ();
					break;
				default:
					DrawCheaterModule ();
					break;
				}
            }

			if (needDrawCheaterMenu) {
				DrawCheaterMenu ();
			}
		}

		private void DrawCheaterModule ()
		{	
			int cheatsCount = selectedModule.Cheats.Length;
			// Scroll content height is the sum of the row heights, so rows of any size fit; for
			// example, rows of 75, 75 and 120 give 270.
			int scrollWindowHeight = 0;
			
			foreach (var item in selectedModule.Cheats) {
				scrollWindowHeight += item.Height;
			}

			Rect scrollWindowRect = new Rect (moduleScrollRect.position, new Vector2 (moduleScrollRect.width - 20.0f, scrollWindowHeight));
			moduleScrollPosition = GUI.BeginScrollView (moduleScrollRect, moduleScrollPosition, scrollWindowRect);
			
			int drawHeight = 0;
			
			for (int i = 0; i != cheatsCount; ++i) {
				var cheat = selectedModule.Cheats [i];
				// Each row starts at the running drawHeight total and is inset by a 1-pixel border
				// before drawing.
				Rect buttonRect = new Rect (moduleScrollRect.position + new Vector2 (0, drawHeight), new Vector2 (moduleScrollRect.width, cheat.Height));
				drawHeight += cheat.Height;
				Rect buttonRectWithBorder = buttonRect.CutBorder (1f);
				// Without OnDraw the cheat is a plain button showing its name. With OnDraw, the
				// callback draws the row, and if DrawClickOverlay is set, a transparent button on
				// top catches clicks.
				if (cheat.OnDraw == null) {
					if (GUI.Button (buttonRectWithBorder, selectedModule.Cheats [i].Name, buttonStyle)) {
						selectedModule.Cheats [i].OnClicked ();
					}
				} else {
					cheat.OnDraw (buttonRectWithBorder);
					if (cheat.DrawClickOverlay && GUI.Button (buttonRectWithBorder, string.Empty, transparentButtonStyle)) {
						selectedModule.Cheats [i].OnClicked ();
					}
				}
			}
			
			GUI.EndScrollView ();
		}

		private void DrawCustomCheaterModule ()
		{
			// A custom module gets a rectangle at the menu column's position, MODULE_HEIGHT tall.
			Rect windowRect = new Rect (menuScrollRect.position, new Vector2 (menuScrollRect.width, MODULE_HEIGHT));
			selectedModule.DrawCustomModule (windowRect);			
		}

		private void DrawCheaterMenu ()
		{
			int cheatsCount = activeModules.Count;
			// Each module row is MODULE_HEIGHT tall, so ten active modules give 750 pixels of
			// scroll content.
			Rect scrollWindowRect = new Rect (menuScrollRect.position, new Vector2(menuScrollRect.width - 20.0f, MODULE_HEIGHT * cheatsCount));
			scrollPosition = GUI.BeginScrollView (menuScrollRect, scrollPosition, scrollWindowRect);

			for (int i = 0; i != cheatsCount; ++i) {
				Rect buttonRect = new Rect (menuScrollRect.position + new Vector2(0, MODULE_HEIGHT) * i, new Vector2 (menuScrollRect.width, MODULE_HEIGHT));
				// The selected module's button is drawn in the grey selected style.
				GUIStyle buttonStyle = (activeModules[i] == selectedModule) ? this.selectedButtonStyle : this.buttonStyle;
				if (GUI.Button (buttonRect, activeModules[i].Name, buttonStyle)) {
					SelectModule (activeModules[i]);
				}
			}

			GUI.EndScrollView ();
		}

		public void SetShown (bool value, bool changeInputState = true)
		{
			shown = value;
			
			// The EventSystem is off while the menu is shown, so uGUI beneath it stops taking
			// input, and it is turned back on when the menu hides.
			if (changeInputState)
				SetEventSystemActive (!value);

			// Opening always starts with no selection and re-reads IsActive, so a module's
			// visibility can change between openings.
			if (shown) {
				SelectModule (null);
				UpdateActiveModules ();
			}
		}

		public void SetEventSystemActive (bool active)
		{
			// Looks up the EventSystem on every call; if none exists, the call does nothing.
			EventSystem eventSystem = FindObjectOfType<EventSystem> ();
			
			if (eventSystem != null) {
				eventSystem.enabled = active;
			}
		}

		private void UpdateActiveModules ()
		{
			activeModules.Clear ();
			foreach (var cheaterModule in cheaterModules) {
				if (cheaterModule.IsActive) {
					activeModules.Add (cheaterModule);
				}
			}
		}

		private void SelectModule (CheaterModule newSelect)
		{
			// OnDeselect on the old module comes before OnSelect on the new one, even when the
			// same module is picked again.
			if (selectedModule != null) {
				selectedModule.OnDeselect ();
			}
			if (newSelect != null) {
				newSelect.OnSelect ();
			}
			selectedModule = newSelect;
		}
	}
}
