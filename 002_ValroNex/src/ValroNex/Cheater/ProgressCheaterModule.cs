/*
 * Builds the "Progress" tab, a single panel for picking a match-3 level and jumping to it without
 * saving state. The tab is active only while the scene named "Farm" is loaded. The constructor
 * injects dependencies first, because the starting selection is read from the saga loader's
 * ProceedLevel. The level is held both as an int and as the text in the input field. The arrows
 * update both values, and the typed text is parsed back into the int on every GUI pass.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Discord;
using UnityDI;
using ValroNex.Saga;
using ValroNex.Cheater;
using ValroNex.Extensions;
using ValroNex.Match3.Settings;

namespace ValroNex.Cheater {
  
  public class ProgressCheaterModule: CheaterModule {
    [Dependency]
    private SagaLevelEditorLoader saga;

    [Dependency]
    private Match3Settings match3Settings;

    /// <summary>
    /// Kept in step with selectedLevelStr: the arrows write both values, and typed text writes this
    /// one only when it parses.
    /// </summary>
    private int selectedLevel;

    private GUIStyle backStyle;
    private GUIStyle buttonStyle;
    private GUIStyle inputStyle;

    private string selectedLevelStr;

    public ProgressCheaterModule()
    {
      // This placeholder is replaced a few lines below, once saga has been injected.
      this.selectedLevel = -1;

      // Must run before saga.ProceedLevel is read, or saga is still null.
      Core.BuildUp(this);

      this.InitStyles();

      this.selectedLevel = this.saga.ProceedLevel;
      this.selectedLevelStr = this.selectedLevel.ToString();

      this.Cheats = new List<Cheat> {
        new Cheat {
          Name = "",
          OnClicked = () => {},
          OnDraw = DrawSetProgress,
          Height = 150,
          DrawClickOverlay = false
        }
      }.ToArray();
    }

    /// <summary>
    /// This module is offered only while the active scene's name is exactly "Farm".
    /// </summary>
    public override bool IsActive => SceneManager.GetActiveScene().name.Equals("Farm");

    public override string Name => "Progress";

    private void InitStyles()
    {
      this.inputStyle = new GUIStyle();
      
      this.inputStyle.alignment = TextAnchor.MiddleCenter;
      this.inputStyle.fontSize = 20;

      this.inputStyle.normal.textColor = Color.black;
      this.inputStyle.hover.textColor = Color.black;
      this.inputStyle.active.textColor = Color.black;

      this.inputStyle.normal.background = Tools.GenerateTexture(new Color(0.8f, 0.8f, 0.8f, 1f), 2, 2);
      this.inputStyle.hover.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 0.6f, 1f), 2, 2);
      this.inputStyle.active.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 0.6f, 1f), 2, 2);
      
      this.backStyle = new GUIStyle();
      this.backStyle.alignment = TextAnchor.MiddleCenter;
      this.backStyle.fontSize = 20;

      this.backStyle.normal.textColor = Color.black;
      this.backStyle.hover.textColor = Color.black;
      this.backStyle.active.textColor = Color.black;

      this.backStyle.normal.background = Tools.GenerateTexture(new Color(1f, 1f, 1f, 1f), 2, 2);
      this.backStyle.hover.background = Tools.GenerateTexture(new Color(0.8f, 0.8f, 0.8f, 1f), 2, 2);
      this.backStyle.active.background = Tools.GenerateTexture(new Color(0.4f, 0.4f, 0.4f, 1f), 2, 2);

      this.buttonStyle = new GUIStyle();
      this.buttonStyle.alignment = TextAnchor.MiddleCenter;
      this.buttonStyle.fontSize = 20;

      this.buttonStyle.normal.textColor = Color.black;
      this.buttonStyle.hover.textColor = Color.black;
      this.buttonStyle.active.textColor = Color.black;

      this.buttonStyle.normal.background = Tools.GenerateTexture(new Color(0.8f, 0.8f, 1f, 1f), 2, 2);
      this.buttonStyle.hover.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 1f, 1f), 2, 2);
      this.buttonStyle.active.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 1f, 1f), 2, 2);
    }

    /// <summary>
    /// Uses the first part of the split as the arrow/text row and the second as the action button.
    /// The row is split by weights {1, 3, 1}.
    /// </summary>
    private void DrawSetProgress(Rect r)
    {
      var rects = r.SplitVertically(2, 5);
      var panel = rects[0];
      var button = rects[1];

      // Paints the background first so that the controls drawn after it appear on top.
      GUI.Label(r, string.Empty, backStyle);

      var parts = panel.SplitHorizontally(new[] { 1, 3, 1 }, 2);

      if(GUI.Button(parts[0], "<", buttonStyle)) {
        // The arrows clamp to the range 1 through maxProceedLevel - 1. For example, with a max of
        // 100, pressing ">" at 99 stays at 99.
        this.selectedLevel = this.ClampSelectedLevel(this.selectedLevel - 1);
        this.selectedLevelStr = this.selectedLevel.ToString();
      }

      if(GUI.Button(parts[2], ">", buttonStyle)) {
        this.selectedLevel = this.ClampSelectedLevel(this.selectedLevel + 1);
        this.selectedLevelStr = this.selectedLevel.ToString();
      }

      // Typed values are not clamped: "0" or "500" is taken as is. Text that does not parse leaves
      // selectedLevel at its last valid value.
      this.selectedLevelStr = GUI.TextField(parts[1], this.selectedLevelStr, this.inputStyle);
      var newValue = 0;
      if(int.TryParse(this.selectedLevelStr, out newValue)) {
        this.selectedLevel = newValue;
      }


      if(GUI.Button(button.CutBorder(3), "Set level", buttonStyle)) {
        // Jumps to the selected level through the saga loader without saving the current state.
        this.saga.GoToMatch3LevelWithoutSavingState(this.selectedLevel);
      }
    }

    private int ClampSelectedLevel(int newLevel)
    {
      return Mathf.Clamp(newLevel, 1, match3Settings.maxProceedLevel - 1);
    }

  }
}
