/*
 * Removes a matched line. It plays a removal sound chosen by the current match count, then raises
 * that count by one, and notifies the animal when the line's first chip is a simple goal. Every
 * point is then sent to the mechanics with empty process info; the view only shakes the line.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications {

    public class DeleteMatchLine : FieldModification
    {
        protected Point[] line;

        public DeleteMatchLine(Point[] line)
        {
            this.line = line;
        }

        public override void UpdateField(PositionMechanicsBox mechanics, Field field)
        {
            UpdateMatchCount();
            CheckTargetChipsDestroy(field);

            foreach (var position in line)
            {
                mechanics.ProcessPosition(this, position, field, ProcessInfo.Empty);
            }
        }

        public override void Animate(ViewController view)
        {
            view.Shake(line);
        }

        protected void UpdateMatchCount()
        {
            // The sound is picked from the count read before the increment below, so the first
            // match in a chain uses the count from before it.
            PlayDestroySound();
            GameController.MatchCounter.IncreaseMatchCount(1);
        }

        protected void PlayDestroySound()
        {
            var chipCount = GameController.MatchCounter.GetCurrentMatchCount();
            audioManager.PlayPrefixSoundClampedBy("chip_remove", chipCount);
        }

        protected virtual void CheckTargetChipsDestroy(Field field)
        {
            // Only the chip at line[0] is checked. An empty line array throws here, before any
            // position is processed.
            var hasTargetChip = goalController.IsSimpleGoal(field.Chips[line[0]].Type);
            if (hasTargetChip)
            {
                Animal.OnDeleteMatchLine();
            }
        }

        protected override string GetNotifyMessage()
        {
            return GetManyPointsInfo(line);
        }
    }
}
