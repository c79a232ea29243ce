/*
 * Builds cell animations with durations from the inherited settings and queues them on a cell's
 * CellAnimationQueue. Every method except LightOut returns the new animation's Events for callers
 * to hook into. Triggers and moves go in through queue.Add, while tile, blocker, container and
 * spawn changes use PushTrought, with durations first passed through the caller's AddDelays.
 */
using ValroNex.AnimationQueue;
using ValroNex.GameObjectPooling;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.View.Cell
{
    public class CellAnimationsFactory : AnimationsFactory
    {
        private FieldGrid grid;

        public CellAnimationsFactory(FieldGrid grid)
        {
            this.grid = grid;
        }

        public void LightOut(CellAnimationQueue queue)
        {
            // Queued with PushNotCount and returns no events.
            queue.PushNotCount(new CellTrigger(queue, "LightOut", settings.LightOut));
        }

        public AnimationQueueEvents FallChip(CellAnimationQueue queue)
        {
            return Add(queue, new CellTrigger(queue, "FallChip", settings.FallChipOnLily));
        }

        public AnimationQueueEvents Move(CellAnimationQueue queue, Point from, Point to)
        {
            // The offset is target minus start in the grid's local space: moving from (2,3) to
            // (3,3), one row down, gives (0, -0.6).
            return Add(queue, new MoveCell(queue, grid.FieldToLocal(to) - grid.FieldToLocal(from), settings.MoveOnRoad));
        }

        public AnimationQueueEvents MoveTornEdge(CellAnimationQueue queue, Point from, Point to)
        {
            return Add(queue, new MoveCellTornEdge(queue, grid.FieldToLocal(to) - grid.FieldToLocal(from), settings.MoveTornEdge));
        }

        public AnimationQueueEvents CrashTile(CellAnimationQueue queue, Match3.Cell newCell, AddDelays addDelays)
        {
            return Push(queue, new BreakCrashTile(queue, newCell, addDelays(settings.BreakCrashTile)));
        }

        public AnimationQueueEvents Blocker(CellAnimationQueue queue, Match3.Cell newCell, AddDelays addDelays)
        {
            return Push(queue, new BreakBlocker(queue, newCell, addDelays(settings.BreakBlocker)));
        }

        public AnimationQueueEvents Container(CellAnimationQueue queue, Match3.Cell newCell, AddDelays addDelays)
        {
            return Push(queue, new UpdateContainer(queue, newCell, addDelays(settings.UpdateContainer)));
        }

        public AnimationQueueEvents BlockerSpawn(CellView cellView, Match3.Cell cell, CellSettings cellSettings, bool showSpawnAnim,
            GameObjectPool objectPool, AddDelays addDelays)
        {
            var queue = cellView.AnimationQueue;
            // The animation goes on the cell view's own CellAnimationQueue.
            return Push(queue, new SpawnBlocker(queue, cell, showSpawnAnim, addDelays(settings.BlockerSpawn)));
        }

        /// <summary>
        /// Add and Push differ only in the queue call; both return the events of the animation just
        /// queued.
        /// </summary>
        private static AnimationQueueEvents Add(CellAnimationQueue queue, CellAnimation animation)
        {
            queue.Add(animation);
            return animation.Events;
        }

        private static AnimationQueueEvents Push(CellAnimationQueue queue, CellAnimation animation)
        {
            queue.PushTrought(animation);
            return animation.Events;
        }
    }
}
