/*
 * Plays a coin trail from one position; as the trail starts, it takes one move from the game state
 * and refreshes the moves display.
 */
using UnityEngine;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
  public class CoinTrail : FieldModification
  {
    private Point position;

    public CoinTrail(Point position)
    {
      this.position = position;
    }

    public override void Animate(ViewController view)
    {
      view.CoinTrail (position, AddDelays)
          .OnStart(DecreateMoves);
    }

    void DecreateMoves()
    {
      // This runs from OnStart, so the counter drops when the animation begins, not when it ends.
      GameState.Moves -= 1;
      uiController.MovesUpdate (GameState.Moves, false);
    }
  }
}
