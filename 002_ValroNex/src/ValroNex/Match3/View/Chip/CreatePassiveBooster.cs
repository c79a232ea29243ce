/*
 * Animation step that re-initializes the chip view as the new booster at the stored position with
 * inWater false, then calls the queue's CreatePassiveBooster and yields phase 0.
 */
using System.Collections;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public class CreatePassiveBooster : ChipAnimation
    {
        protected BaseChip newChip;

        protected Point position;

        public CreatePassiveBooster(ChipAnimationQueue queue, Point position, BaseChip newChip, Duration time)
            : base(queue, time)
        {
            this.position = position;
            this.newChip = newChip;
        }

        protected override IEnumerable DuringCoroutine()
        {
            Queue.View.Init(newChip, position, false);
            Queue.CreatePassiveBooster();

            yield return 0;
        }
    }
}
