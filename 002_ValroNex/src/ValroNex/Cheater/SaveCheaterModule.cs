/*
 * Builds the "Save" tab with two cheats. One toggles the local storage's freeze flag, and its
 * label is redrawn each pass to show the current state. The other clears all save data and quits
 * the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityDI;
using Discord;
using ValroNex.Cheater;

namespace ValroNex.Cheater {
  public class SaveCheaterModule: CheaterModule {

    [Dependency]
    private LocalStorage storage;

    private readonly CheaterViewStylesGetter stylesGetter;
    private readonly ClearSave clearSave;

    public SaveCheaterModule(CheaterViewStylesGetter stylesGetter, ClearSave clearSave)
    {
      Core.BuildUp(this);

      this.clearSave = clearSave;
      this.stylesGetter = stylesGetter;

      Cheats = new[] {
        new Cheat {
          Name = "Freeze save",
          OnClicked = OnFreezeClicked,
          OnDraw = DrawFreezeSave
        },
        new Cheat {
          Name = "Clear save",
          OnClicked = ClearSave,
        }
      };

    }

    public override string Name => "Save";

    private void OnFreezeClicked() 
    {
      // Flips the flag, so each click alternates between frozen and unfrozen.
      this.storage.IsFreezed = !this.storage.IsFreezed;
    }

    private void DrawFreezeSave(Rect r)
    {
      // Draws the label from the current flag, so the button offers the opposite action.
      GUI.Label(r, this.storage.IsFreezed ? "Unfreeze save" : "Freeze save", stylesGetter.ButtonStyle);
    }

    private void ClearSave()
    {
      this.clearSave.ClearAll();
      // Quits right after clearing, so the cleared data is picked up on the next start. In the
      // Unity editor, Application.Quit does nothing.
      Application.Quit();
    }

  }
}
