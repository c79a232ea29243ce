/*
 * Drops the chip at from into a collection spot and marks it PutIntoSpawn; the drop sound plays
 * when the animation starts. When the animation finishes, the chip is marked PutIntoSpawnEnd and
 * an extra goal is checked. The collected item is animated and the goal applied only when that
 * check returns a non-default result.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{

    public class DropIntoSpot : FieldModification
    {
        private Point from;
        private Point spotPosition;

        public DropIntoSpot(Point from, Point spotPosition)
        {
            this.from = from;
            this.spotPosition = spotPosition;
        }

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            field.Chips[from].State = ChipState.PutIntoSpawn;
            viewController.DropIntoSpot(from, spotPosition)
                .OnStart(PlayDropSound)
                .OnFinish(() =>
                {
                    field.Chips[from].State = ChipState.PutIntoSpawnEnd;
                    // The goal check runs when the drop finishes, not when it starts.
                    GoalViewData data = goalController.CheckExtraGoal();
                    if (!data.IsDefault)
                    {
                        viewController.AnimateDropItemCollected(
                            spotPosition,
                            data.Spot,
                            IgnoreDelays
                            ).OnFinish(data.Apply);
                    }
                });
        }

        private void PlayDropSound()
        {
            audioManager.PlaySound("drop_item_fall");
        }

    }
}
