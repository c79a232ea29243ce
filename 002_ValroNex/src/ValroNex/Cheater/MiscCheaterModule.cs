/*
 * Builds the "Other" tab of the debug cheat menu. Most cheats are one-click buttons: show the
 * debug console, send the debug log, force a garbage collection, throw an exception, show a system
 * window or dump the save. Two rows are custom-drawn panels, one for the game time scale and one
 * for resetting the save to a chosen level. The [Dependency] fields are filled by Core.BuildUp,
 * which runs in Activate and again lazily in some click handlers when a field is still null. The
 * draw methods run every GUI pass, so selections live in fields such as sagaLevel or in
 * Time.timeScale rather than in the widgets.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using ValroNex.Cheater;
using ValroNex.Common;
using ValroNex.Extensions;
using UnityDI;
using Discord;
using Opencoding.Console;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValroNex.UI;

namespace ValroNex.Cheater {
                                                      
  public class MiscCheaterModule: CheaterModule {

    /// <summary>
    /// Injected by Core.BuildUp rather than by the constructor, so these fields stay null until
    /// Activate or one of the lazy BuildUp calls has run.
    /// </summary>
    [Dependency]
    private LogSender logSender;

    [Dependency]
    private Core core;

    [Dependency]
    private UiManager uiManager;

    [Dependency]
    private DebugStorageController debugStorage;

    /// <summary>
    /// Supplies the shared button style that the custom-drawn panels use to paint their background.
    /// </summary>
    private readonly CheaterViewStylesGetter stylesGetter;

    private readonly GUIStyle buttonStyle;
    private readonly GUIStyle headerStyle;
    private readonly GUIStyle inputStyle;
    /// <summary>
    /// Same look as inputStyle but with red text, used to show a level that has no stored save.
    /// </summary>
    private readonly GUIStyle inputStyleWrong;

    /// <summary>
    /// Only the debug console cheat uses cheaterView, and only inside its click handler.
    /// </summary>
    public MiscCheaterModule(CheaterViewStylesGetter stylesGetter, CheaterView cheaterView)
    {
      this.stylesGetter = stylesGetter;

      this.Cheats = new List<Cheat> {
        new Cheat {
          Name = "Show Debug Console",
          OnClicked = () => {
            DebugConsole.IsVisible = true;
            // Hides the cheat view without changing input state, so the console can take input.
            cheaterView.SetShown(false, changeInputState: false);
            // This is a plain assignment, so it replaces any earlier handler and repeated clicks
            // do not stack callbacks.
            DebugConsole.ConsoleAboutToClose = () => {
              // Turns the cheat view's event system back on when the console is about to close.
              cheaterView.SetEventSystemActive(true);
              return true;
            };
          }
        },
        new Cheat {
          Name = "Speed",
          OnDraw = DrawSpeedCheat,
          Height = 200,
          DrawClickOverlay = false,
        },
        new Cheat {
          Name = "Send debug log",
          OnClicked = () => this.SendDebugLog(),
        },
        new Cheat {
          Name = "GC collect",
          OnClicked = () => GC.Collect(0, GCCollectionMode.Forced)
        },
        new Cheat {
          Name = "Throw exception",
          OnClicked = () => { throw new NotImplementedException(); }
        },
        new Cheat {
          Name = "Show system window",
          OnClicked = () => {
            // Injects dependencies here if Activate has not run yet, because uiManager is used
            // right away.
            if(this.uiManager == null) {
              Core.BuildUp(this);
            }
            // Shows a "session_conflict" system window, and closing it restarts the game.
            uiManager.ShowSystemWindow(new WindowOptions {
              Data = new SystemWindow.Data {
                type = "session_conflict",
                OnClose = () => GameBehaviourController.Restart(),
              }
            });
          }
        },
        new Cheat {
          Name = "Dump game state",
          OnClicked = () => DumpGameState()
        },
        new Cheat {
          Name = "Reset game state",
          OnDraw = DrawResetGameStateCheat,
          DrawClickOverlay = false,
          Height = 70
        }

      }.ToArray();


      this.buttonStyle = new GUIStyle();
      this.inputStyle = new GUIStyle();
      this.inputStyleWrong = new GUIStyle();
      this.headerStyle = new GUIStyle();

      this.inputStyle.normal.textColor = Color.black;
      this.inputStyle.hover.textColor = Color.black;
      this.inputStyle.active.textColor = Color.black;
      this.inputStyle.alignment = TextAnchor.MiddleCenter;
      this.inputStyle.fontSize = 20;

      // Each background is a generated 2x2 solid-colour texture, and hover and active share the
      // darker shade.
      this.inputStyle.normal.background = Tools.GenerateTexture(new Color(0.8f, 0.8f, 0.8f, 1f), 2, 2);
      this.inputStyle.hover.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 0.6f, 1f), 2, 2);
      this.inputStyle.active.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 0.6f, 1f), 2, 2);

      this.inputStyleWrong.normal.textColor = Color.red;
      this.inputStyleWrong.hover.textColor = Color.red;
      this.inputStyleWrong.active.textColor = Color.red;
      this.inputStyleWrong.alignment = TextAnchor.MiddleCenter;
      this.inputStyleWrong.fontSize = 20;

      this.inputStyleWrong.normal.background = Tools.GenerateTexture(new Color(0.8f, 0.8f, 0.8f, 1f), 2, 2);
      this.inputStyleWrong.hover.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 0.6f, 1f), 2, 2);
      this.inputStyleWrong.active.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 0.6f, 1f), 2, 2);

      this.buttonStyle = new GUIStyle();
      this.buttonStyle.alignment = TextAnchor.MiddleCenter;
      this.buttonStyle.fontSize = 20;

      this.buttonStyle.normal.textColor = Color.black;
      this.buttonStyle.hover.textColor = Color.black;
      this.buttonStyle.active.textColor = Color.black;

      this.buttonStyle.normal.background = Tools.GenerateTexture(new Color(0.8f, 0.8f, 1f, 1f), 2, 2);
      this.buttonStyle.hover.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 1f, 1f), 2, 2);
      this.buttonStyle.active.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 1f, 1f), 2, 2);

      this.headerStyle = new GUIStyle();
      this.headerStyle.alignment = TextAnchor.MiddleCenter;
      this.headerStyle.fontSize = 24;
      this.headerStyle.fontStyle = FontStyle.Bold;


      this.headerStyle.normal.textColor = Color.black;
      this.headerStyle.hover.textColor = Color.black;
      this.headerStyle.active.textColor = Color.black;

      this.headerStyle.normal.background = Tools.GenerateTexture(new Color(0.8f, 0.8f, 1f, 1f), 2, 2);
      this.headerStyle.hover.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 1f, 1f), 2, 2);
      this.headerStyle.active.background = Tools.GenerateTexture(new Color(0.6f, 0.6f, 1f, 1f), 2, 2);
    }

    /// <summary>
    /// The level chosen in the reset panel. The arrows keep it at 1 or above, and no upper limit is
    /// applied here.
    /// </summary>
    private int sagaLevel = 1;
    
    public override string Name => "Other";

    /// <summary>
    /// SplitVertically's result is used as header, selector row and action button. The selector row
    /// is split by weights {1, 4, 1} into a left arrow, a value label and a right arrow.
    /// </summary>
    private void DrawResetGameStateCheat(Rect rect)
    {
      var rects = rect.SplitVertically(3, 2);
      var header = rects[0];
      var panel = rects[1];
      var button = rects[2];

      var parts = panel.SplitHorizontally(new[] { 1, 4, 1 }, 2);

      // Draws the background across the whole rect first, so the controls drawn after it paint on
      // top.
      GUI.Label(rect, string.Empty, stylesGetter.ButtonStyle);

      GUI.Label(header.CutBorder(2), "Reset game state", headerStyle);

      if(GUI.Button(parts[0], "<", buttonStyle)) {
        sagaLevel = Mathf.Max(sagaLevel - 1, 1);
      }
      
      // Checked on every GUI pass: for example, if level 5 has no save, "5" is drawn in red, and
      // the reset button can still be pressed.
      var style = debugStorage.HasSaveForLevel(sagaLevel) ? inputStyle : inputStyleWrong;

      GUI.Label(parts[1], string.Format("{0}", sagaLevel), style);

      if(GUI.Button(parts[2], ">", buttonStyle)) {
        sagaLevel = Mathf.Max(sagaLevel + 1, 1);
      }

      if(GUI.Button(button.CutBorder(4), "Reset game state", buttonStyle)) {
        // Resets the stored save to whatever level is currently selected.
        debugStorage.ResetSaveToLevel(sagaLevel);
      }
    }

    /// <summary>
    /// Fills every [Dependency] field before the module is used.
    /// </summary>
    public override void Activate() 
    {
      Core.BuildUp(this);
    }

    private void DumpGameState()
    {
      // Builds up only if needed, because the dump may be clicked before Activate.
      if(this.debugStorage == null) {
        Core.BuildUp(this);
      }

      this.debugStorage.DumpSave();
    }

    private void SendDebugLog() 
    {
      // BuildUp fills every dependency field, including core, which the next line needs.
      if(this.logSender == null) {
        Core.BuildUp(this);
      }

      // Runs the export as a coroutine on core so that the wait step can span several frames.
      this.core.StartCoroutine(this.ExportLogAndSend());
    }

    /// <summary>
    /// Deletes any old temp file so that stale content is not read, asks the console to export its
    /// log there, waits, then reads the whole file and sends it. The result is only logged through
    /// the callback.
    /// </summary>
    private IEnumerator ExportLogAndSend()
    {
      var tempLogPath = Application.persistentDataPath + "/tmplog.html";
      if(File.Exists(tempLogPath)) {
        File.Delete(tempLogPath);
      }
      DebugConsole.Instance.ExportLog(tempLogPath);

      // WaitForSeconds uses scaled time, so at a time scale of 0.2 this wait lasts about 5 real
      // seconds.
      yield return new WaitForSeconds(1f);

      var log = File.ReadAllText(tempLogPath);

      this.logSender.SendLog(log, success => {
        Log.Info("Sending log {0}", success ? "successful" : "failed");
      });
    }

    /// <summary>
    /// Uses the same three-row layout as the reset panel, with the middle label showing the current
    /// time scale, for example "1.3x".
    /// </summary>
    private void DrawSpeedCheat(Rect rect) 
    {
      var rects = rect.SplitVertically(3, 2);
      var header = rects[0];
      var panel = rects[1];
      var button = rects[2];

      var parts = panel.SplitHorizontally(new[] { 1, 4, 1 }, 2);

      GUI.Label(rect, string.Empty, stylesGetter.ButtonStyle);

      GUI.Label(header.CutBorder(2), "Time", headerStyle);

      if(GUI.Button(parts[0], "<", buttonStyle)) {
        this.SpeedDown();
      }

      GUI.Label(parts[1], string.Format("{0}x", UnityEngine.Time.timeScale), inputStyle);

      if(GUI.Button(parts[2], ">", buttonStyle)) {
        this.SpeedUp();
      }

      if(GUI.Button(button.CutBorder(4), "Reset", buttonStyle)) {
        this.ResetSpeed();
      }
      
    }

    /// <summary>
    /// Each arrow click moves the scale by 0.3, and ClampTimeScale then trims the result.
    /// </summary>
    private void SpeedUp()
    {
      UnityEngine.Time.timeScale = this.ClampTimeScale(UnityEngine.Time.timeScale + 0.3f);
    }

    private void SpeedDown()
    {
      UnityEngine.Time.timeScale = this.ClampTimeScale(UnityEngine.Time.timeScale - 0.3f);
    }

    /// <summary>
    /// Sets normal speed directly, without clamping.
    /// </summary>
    private void ResetSpeed()
    {
      UnityEngine.Time.timeScale = 1f;
    }

    /// <summary>
    /// Rounds down to one decimal place and then clamps to [0.2, 3]. For example, 2.9 + 0.3 gives
    /// 3.2, which becomes 3, and 0.4 - 0.3 gives 0.1, which becomes 0.2.
    /// </summary>
    private float ClampTimeScale(float v)
    {
      return Mathf.Clamp(Mathf.Floor(v * 10) / 10, 0.2f, 3f);
    }

  }
}
