/*
 * Builds chip animations from field coordinates and puts them on a chip's queue. Each method
 * converts grid points to positions through the FieldGrid and takes its timing from the inherited
 * settings, in most methods passed through an AddDelays callback first. It then creates one
 * animation and enqueues it with Add, AddInstantly, PushTrought or PushNotCount, and most methods
 * return the animation's Events. The enqueue call differs from one animation to another, so keep
 * it unchanged when changing a method.
 */
using Discord;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class ChipAnimationsFactory : AnimationsFactory
    {
        private FieldGrid grid;

        public ChipAnimationsFactory(FieldGrid grid)
        {
            this.BuildUp();
            this.grid = grid;
        }

        /// <summary>
        /// The displacement is the target minus the source in local space. If from maps to (0,1,0)
        /// and to maps to (1,1,0), the chip moves by (1,0,0). The swap time passes through
        /// addDelays before use.
        /// </summary>
        public AnimationQueueEvents SwapForeground(ChipAnimationQueue queue, Point from, Point to,
            AddDelays addDelays)
        {
            var newAnimation = new SwapForeground(queue, grid.FieldToLocal(to) - grid.FieldToLocal(from),
                addDelays(settings.Swap));
            queue.Add(newAnimation);
            return newAnimation.Events;
        }

        /// <summary>
        /// Same displacement and swap timing as SwapForeground; only the animation class differs.
        /// Called with from and to reversed, the two partners get opposite vectors.
        /// </summary>
        public AnimationQueueEvents SwapBackground(ChipAnimationQueue queue, Point from, Point to,
            AddDelays addDelays)
        {
            var newAnimation = new SwapBackground(queue, grid.FieldToLocal(to) - grid.FieldToLocal(from),
                addDelays(settings.Swap));
            queue.Add(newAnimation);
            return newAnimation.Events;
        }

        /// <summary>
        /// Uses AddInstantly, unlike the other displacement moves, which use Add. Takes
        /// settings.Fall directly, with no delay callback.
        /// </summary>
        public AnimationQueueEvents Fall(ChipAnimationQueue queue, Point from, Point to)
        {
            var fall = new FallCycle(queue, grid.FieldToLocal(to) - grid.FieldToLocal(from), settings.Fall);
            queue.AddInstantly(fall);
            return fall.Events;
        }

        /// <summary>
        /// Spawning reuses the fall animation unchanged, so a new chip drops from its from point
        /// just as a falling chip does.
        /// </summary>
        public AnimationQueueEvents Spawn(ChipAnimationQueue queue, Point from, Point to)
        {
            return Fall(queue, from, to);
        }

        /// <summary>
        /// Passes an absolute local position rather than a displacement. It is timed by
        /// settings.FallThroughTeleport and enqueued with AddInstantly.
        /// </summary>
        public AnimationQueueEvents TeleportChip(ChipAnimationQueue queue, Point to)
        {
            var teleport = new Teleport(queue, grid.FieldToLocal(to), settings.FallThroughTeleport);
            queue.AddInstantly(teleport);
            return teleport.Events;
        }

        /// <summary>
        /// Shares settings.Fall with Fall but is enqueued with Add.
        /// </summary>
        public AnimationQueueEvents DropIntoSpot(ChipAnimationQueue queue, Point from, Point to)
        {
            var dropIntoSpot = new DropIntoSpot(queue, grid.FieldToLocal(to) - grid.FieldToLocal(from),
                settings.Fall);
            queue.Add(dropIntoSpot);
            return dropIntoSpot.Events;
        }

        public AnimationQueueEvents MoveOnRoad(ChipAnimationQueue queue, Point from, Point to)
        {
            var moveOnRoad = new MoveOnRoad(queue, grid.FieldToLocal(to) - grid.FieldToLocal(from),
                settings.MoveOnRoad);
            queue.Add(moveOnRoad);
            return moveOnRoad.Events;
        }

        /// <summary>
        /// Shuffle receives the absolute local target, so the chip's current position plays no part
        /// here.
        /// </summary>
        public AnimationQueueEvents Shuffle(ChipAnimationQueue queue, Point to)
        {
            var shuffle = new Shuffle(queue, grid.FieldToLocal(to), settings.Shuffle);
            queue.Add(shuffle);
            return shuffle.Events;
        }

        internal AnimationQueueEvents PutTogether(ChipAnimationQueue queue, Point from, Point to,
            AddDelays addDelays)
        {
            var putTogether = new PutTogether(queue, grid.FieldToLocal(to) - grid.FieldToLocal(from),
                addDelays(settings.PutTogether));
            queue.Add(putTogether);
            return putTogether.Events;
        }

        /// <summary>
        /// Dismiss, SeekerTarget and DismissSilently all take settings.Dismiss through the delay
        /// callback and are enqueued with PushTrought.
        /// </summary>
        public AnimationQueueEvents Dismiss(ChipAnimationQueue queue, AddDelays delay)
        {
            var dismiss = new Dismiss(queue, delay(settings.Dismiss));
            queue.PushTrought(dismiss);
            return dismiss.Events;
        }

        public AnimationQueueEvents SeekerTarget(ChipAnimationQueue queue, AddDelays delay)
        {
            var seekerTarget = new SeekerTarget(queue, delay(settings.Dismiss));
            queue.PushTrought(seekerTarget);
            return seekerTarget.Events;
        }

        internal AnimationQueueEvents DismissSilently(ChipAnimationQueue queue, AddDelays addDelay)
        {
            var dismissSilently = new DismissSilently(queue, addDelay(settings.Dismiss));
            queue.PushTrought(dismissSilently);
            return dismissSilently.Events;
        }

        internal AnimationQueueEvents ActivateColorBomb(ChipAnimationQueue queue, Point position,
            AddDelays addDelays)
        {
            var activateBomb = new ActivateColorBomb(queue, addDelays(settings.ColorBombActivated));
            queue.PushTrought(activateBomb);
            return activateBomb.Events;
        }

        internal AnimationQueueEvents DismissGoalChip(ChipAnimationQueue queue, AddDelays addDelay)
        {
            var dismiss = new DismissGoal(queue, addDelay(settings.DismissGoal));
            queue.PushTrought(dismiss);
            return dismiss.Events;
        }

        public AnimationQueueEvents UpdateChip(ChipAnimationQueue queue, BaseChip baseChip,
            AddDelays addDelay)
        {
            var updateChip = new UpdateChip(queue, baseChip, addDelay(settings.UpdateChip));
            queue.Add(updateChip);
            return updateChip.Events;
        }

        public AnimationQueueEvents FallFinished(ChipAnimationQueue queue)
        {
            var fallFinish = new FallFinish(queue, settings.FallFinishing);
            queue.Add(fallFinish);
            return fallFinish.Events;
        }

        /// <summary>
        /// Not delayed, and it returns nothing, so no Events are exposed for the shake.
        /// </summary>
        public void RadialShake(ChipAnimationQueue queue, Vector3 force)
        {
            queue.PushTrought(new RadialShake(queue, settings.RadialShake, force));
        }

        /// <summary>
        /// delayBefore and a literal 0 go to the inherited AddExplosionTime together with
        /// settings.ExplosionWave. addDelays is applied to that result, not to the raw setting.
        /// </summary>
        public void ExplosionWave(ChipAnimationQueue queue, Vector3 force, int delayBefore,
            AddDelays addDelays)
        {
            queue.PushTrought(new ExplosionWave(queue, addDelays(AddExplosionTime(settings.ExplosionWave,
                delayBefore, 0)), force));
        }

        /// <summary>
        /// Builds an AffectByColorBomb timed by settings.BonusPending.
        /// </summary>
        internal AnimationQueueEvents DismissByColorBomb(ChipAnimationQueue queue, AddDelays addDelays)
        {
            var dismissByColor = new AffectByColorBomb(queue, addDelays(settings.BonusPending));
            queue.PushTrought(dismissByColor);
            return dismissByColor.Events;
        }

        internal void BonusPending(ChipAnimationQueue queue, Point position, AddDelays addDelays)
        {
            queue.PushTrought(new BonusPending(queue, addDelays(settings.BonusPending)));
        }

        /// <summary>
        /// The only method that enqueues with PushNotCount. The new chip and position are stored so
        /// that CreatePassiveBooster can re-initialize the view when it runs.
        /// </summary>
        internal AnimationQueueEvents CreatePassiveBooster(ChipAnimationQueue queue, Point position,
            BaseChip newChip, AddDelays addDelays)
        {
            var createBooster = new CreatePassiveBooster(queue, position, newChip,
                addDelays(settings.UpdateChip));
            queue.PushNotCount(createBooster);
            return createBooster.Events;
        }

        /// <summary>
        /// Uses FieldToWorld, not FieldToLocal, because JumpOutField writes the result straight
        /// into transform.position.
        /// </summary>
        internal AnimationQueueEvents JumpOutField(ChipAnimationQueue queue, Point position,
            AddDelays addDelays)
        {
            var jumpOutField = new JumpOutField(queue, grid.FieldToWorld(position),
                addDelays(settings.JumpOutFromField));
            queue.Add(jumpOutField);
            return jumpOutField.Events;
        }

        /// <summary>
        /// Passes both endpoints in local space, and MoveTornEdge computes the difference itself.
        /// </summary>
        internal AnimationQueueEvents MoveTornEdge(ChipAnimationQueue queue, Point from, Point to)
        {
            var moveTornEdge = new MoveTornEdge(queue, grid.FieldToLocal(from),
                grid.FieldToLocal(to), settings.MoveTornEdge);
            queue.Add(moveTornEdge);
            return moveTornEdge.Events;
        }

        /// <summary>
        /// Breaking a barrier takes its timing from settings.Dismiss and is enqueued with Add.
        /// </summary>
        internal AnimationQueueEvents BreakBarrier(ChipAnimationQueue queue, Barrier barrier,
            AddDelays addDelays)
        {
            var breakBarrier = new BreakBarrier(queue, barrier, addDelays(settings.Dismiss));
            queue.Add(breakBarrier);
            return breakBarrier.Events;
        }

        internal AnimationQueueEvents NegativeReaction(ChipAnimationQueue queue, AddDelays addDelays)
        {
            var negativeReaction = new NegativeReaction(queue, addDelays(settings.NegativeReaction));
            queue.PushTrought(negativeReaction);
            return negativeReaction.Events;
        }
    }
}
