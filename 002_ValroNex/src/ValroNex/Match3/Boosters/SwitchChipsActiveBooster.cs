/*
 * Swaps the chips of two cells. Process validates both points, then applies a
 * SwitchChipsBoosterApplied modification, charges the booster, notifies the UI and queues a
 * delayed SwapBase between the same points.
 */
using ValroNex.Match3.FieldModifications;
using ValroNex.Match3.Settings.Graphics;
using UnityDI;

namespace ValroNex.Match3.Boosters
{
    public class SwitchChipsActiveBooster : ActiveBooster
    {
        public SwitchChipsActiveBooster(BoosterController controller) : base(controller)
        {
            
        }

        protected float Delay
        {
            get
            {
                ValroNex.AnimationQueue.Duration duration = settings.Value.DiggingSwapChipsBooster;
                // Adds the lead-in to the first three durations, so this setting needs at least
                // three entries.
                return duration.Before + duration.Durations[0] + duration.Durations[1] + duration.Durations[2];
            }
        }

        public bool Process(Field field, Point from, Point to)
        {
            // The points must differ, both must allow boosters, and neither cell may hold a
            // blocker.
            bool needApply = from != to && field.AllowApplyBooster(from) && field.AllowApplyBooster(to) && !field.Cells[from].HasBlocker && !field.Cells[to].HasBlocker;
            if (needApply)
            {
                ApplyBooster(field, from, to);
            }

            return needApply;
        }

        void ApplyBooster(Field field, Point from, Point to)
        {
            var switchChip = new SwitchChipsBoosterApplied(from, to);
            modifications.Modify(switchChip, field);

            UseBooster(Info.BoosterType.SwapChips);

            uiController.Value.ApplyBooster();

            // Delayed by Delay, so it is queued behind the booster's animation timings.
            FieldModification tweener = new SwapBase(from, to).AddDelayBefore(this.Delay);
            modifications.Modify(tweener, field);
        }
    }
}
