/*
 * Moves a chip between two points. UpdateField swaps the chips when needModificate is set; when
 * animating too, it marks both as moving and queues a callback that marks them MoveEnd. Animate
 * uses a road move for neighbouring cells and a torn-edge move otherwise, and runs that callback
 * on finish.
 */
using UnityEngine;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
  public class WindMove : FieldModification
  {
    Point from;
    Point to;
    bool straight;
    bool needModificate;
    System.Action onFinishCallback;
    bool needAnimate;

    public WindMove(Point from, Point to, bool needModificate = true, bool needAnimate = true)
    {
      this.from = from;
      this.to = to;
      straight = IsStraightMove;
      this.needModificate = needModificate;
      this.needAnimate = needAnimate;
    }

    /// <summary>
    /// Neighbours, diagonals included, count as straight. For example, (2,3)→(3,4) has delta (1,1)
    /// and is straight, while (2,3)→(2,5) has delta (0,2) and is not.
    /// </summary>
    bool IsStraightMove
    {
      get
      {
        Point delta = to - from;
        delta.x = System.Math.Abs(delta.x);
        delta.y = System.Math.Abs(delta.y);
        return delta.x <= 1 && delta.y <= 1;
      }
    }

    public override void UpdateField (PositionMechanics.PositionMechanicsBox mechanic, Field field)
    {
      if (needModificate) {
        var chips = field.Chips;
        chips.Swap (from, to);
        if (needAnimate) {
          chips [from].State = ChipState.Move;
          chips [to].State = ChipState.Move;
          onFinishCallback += () => {
            chips [from].State = ChipState.MoveEnd;
            chips [to].State = ChipState.MoveEnd;
          };
        }
      }
    }

    public override void Animate(ViewController view)
    {
      if(needAnimate) {
        if (straight) {
          view.MoveChipOnRoad (from, to)
            .OnFinish (onFinishCallback);
        } else {
          view.MoveChipTornEdge (from, to)
            .OnFinish (onFinishCallback);
        }
      }
    }
  }
}
