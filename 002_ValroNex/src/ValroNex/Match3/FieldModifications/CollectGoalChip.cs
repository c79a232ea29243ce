/*
 * Asks the goal controller which goal the chip counts toward, animates the chip being collected at
 * its position, and applies that goal only once the animation finishes.
 */
using UnityEngine;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
  public class CollectGoalChip : FieldModification
  {
    private Point position;
    private BaseChip chip;

    public CollectGoalChip(Point position, BaseChip chip)
    {
      this.position = position;
      this.chip = chip;
    }

    public override void Animate(ViewController view)
    {
      Collect (goalController.CheckChipGoal (chip));
    }

    protected void Collect(GoalViewData goal)
    {
      viewController.AnimateChipGoalCollected (position, chip, goal, AddDelays)
       .OnFinish (goal.Apply);
    }
  }
}
