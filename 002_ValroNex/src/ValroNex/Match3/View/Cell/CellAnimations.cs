/*
 * Defines the animation steps a CellAnimationQueue plays for one board cell. Each class stores
 * what it needs at construction and acts when the base Animation runs it: During for a single
 * action, DuringCoroutine for steps marked by yields. Every action goes through the queue or its
 * CellView, so BreakCrashTile and BreakBlocker need the view's crash tile or blocker to be present
 * when they run.
 */
using System.Collections;
using UnityEngine;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Cell
{
    /// <summary>
    /// Only fixes the queue type to CellAnimationQueue and passes the queue and Duration on.
    /// </summary>
    public abstract class CellAnimation : Animation<CellAnimationQueue>
    {
        protected CellAnimation(CellAnimationQueue queue, Duration time) : base(queue, time)
        {
        }
    }

    // An animator trigger on the cell, e.g. the light-out after a match or a chip landing on a lily.
    public class CellTrigger : CellAnimation
    {
        /// <summary>
        /// Animator trigger name, such as LightOut or FallChip as passed by the factory.
        /// </summary>
        private readonly string trigger;

        public CellTrigger(CellAnimationQueue queue, string trigger, Duration time) : base(queue, time)
        {
            this.trigger = trigger;
        }

        protected override void During()
        {
            Queue.Trigger(trigger);
        }
    }

    public class MoveCell : CellAnimation
    {
        private readonly Vector3 displacement;

        public MoveCell(CellAnimationQueue queue, Vector3 displacement, Duration time) : base(queue, time)
        {
            this.displacement = displacement;
        }

        protected override void During()
        {
            // The tween lasts Time.Duration, so the slide spans this animation's whole length.
            Queue.Move(displacement, Time.Duration);
        }
    }

    // Over a torn edge of a road the lily hides, moves, and shows again.
    public class MoveCellTornEdge : CellAnimation
    {
        private readonly Vector3 displacement;

        public MoveCellTornEdge(CellAnimationQueue queue, Vector3 displacement, Duration time) : base(queue, time)
        {
            this.displacement = displacement;
        }

        /// <summary>
        /// Hiding comes before the move and showing after it, so the lily is not seen sliding
        /// across the edge. The move takes Time[1], the same index as the yield that follows it.
        /// </summary>
        protected override IEnumerable DuringCoroutine()
        {
            Queue.SetVisible(false);
            yield return 0;
            Queue.Move(displacement, Time[1]);
            yield return 1;
            Queue.SetVisible(true);
            yield return 2;
        }
    }

    public class BreakCrashTile : CellAnimation
    {
        private readonly Match3.Cell newCell;

        public BreakCrashTile(CellAnimationQueue queue, Match3.Cell newCell, Duration time) : base(queue, time)
        {
            this.newCell = newCell;
        }

        protected override IEnumerable DuringCoroutine()
        {
            // Damage plays first, and the tile takes the new cell's state at the next step; with
            // no crash tile on the view this throws NullReferenceException.
            Queue.View.CrashTile.Damage();
            yield return 0;
            Queue.View.CrashTile.UpdateTile(newCell);
            yield return 1;
        }
    }

    public class BreakBlocker : CellAnimation
    {
        private readonly Match3.Cell newCell;

        public BreakBlocker(CellAnimationQueue queue, Match3.Cell newCell, Duration time) : base(queue, time)
        {
            this.newCell = newCell;
        }

        protected override IEnumerable DuringCoroutine()
        {
            // The blocker's damage is given the length of step 0, then UpdateBlocker brings it to
            // newCell's state.
            Queue.View.Blocker.Damage(Time[0]);
            yield return 0;
            Queue.View.Blocker.UpdateBlocker(newCell);
            yield return 1;
        }
    }

    public class UpdateContainer : CellAnimation
    {
        private readonly Match3.Cell newCell;

        public UpdateContainer(CellAnimationQueue queue, Match3.Cell newCell, Duration time) : base(queue, time)
        {
            this.newCell = newCell;
        }

        protected override void During()
        {
            // Sets the container animator's Stage to newCell.ContainerStage; without a container
            // nothing changes.
            Queue.View.UpdateContainer(newCell);
        }
    }

    public class SpawnBlocker : CellAnimation
    {
        private readonly Match3.Cell cell;
        private readonly bool showSpawn;

        public SpawnBlocker(CellAnimationQueue queue, Match3.Cell cell, bool showSpawn, Duration time) : base(queue, time)
        {
            this.cell = cell;
            this.showSpawn = showSpawn;
        }

        protected override void During()
        {
            var blocker = Queue.View.SpawnBlocker(cell);
            // The blocker is created whatever showSpawn says; showSpawn only adds its Spawn call.
            if (showSpawn)
            {
                blocker.Spawn();
            }
        }
    }
}
