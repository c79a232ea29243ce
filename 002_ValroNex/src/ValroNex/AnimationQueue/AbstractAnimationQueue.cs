/*
 * Keeps count equal to the number of counted animations that have started or are waiting and have
 * not finished or been dropped. Sequential animations run one at a time through Next, with busy
 * marking the active chain. Generation guards against completions that arrive after Stop, which
 * has already zeroed the count itself. Returning the object to the pool stops everything and drops
 * all subscribers.
 */
using System;
using System.Collections.Generic;
using ValroNex.GameObjectPooling;

namespace ValroNex.AnimationQueue
{
    // Runs the animations of one view. Add: one after another; PushTrought: at once, beside the
    // queued ones; PushNotCount: at once and not counted. Every counted animation raises
    // OnCountIncremented when it comes and OnCountDecremented when it is over (or dropped).
    public abstract class AbstractAnimationQueue : BaseMonoBehaviour, PooledObject
    {
        public event Action OnCountIncremented;
        public event Action OnCountDecremented;

        private readonly Queue<AbstractAnimation> queue = new Queue<AbstractAnimation>();
        private bool busy;
        private int count;
        /// <summary>
        /// Run captures this value, and Stop increments it. If two animations are running at Stop,
        /// count goes from 2 to 0 and generation goes from 0 to 1, so their later callbacks see 0≠1
        /// and do not decrement again.
        /// </summary>
        private int generation;

        public void Add(AbstractAnimation animation)
        {
            Increment();
            queue.Enqueue(animation);
            // While an animation is running, the new one waits; the finish callback of the running
            // one dequeues it.
            if (!busy)
            {
                Next();
            }
        }

        public void AddInstantly(AbstractAnimation animation)
        {
            // Behaves exactly like Add.
            Add(animation);
        }

        public void PushTrought(AbstractAnimation animation)
        {
            Increment();
            Run(animation, Decrement);
        }

        public void PushNotCount(AbstractAnimation animation)
        {
            Run(animation, () => { });
        }

        /// <summary>
        /// Only waiting animations are dropped, with one decrement each; the running one keeps
        /// going, and its finish calls Next, which finds the queue empty and clears busy.
        /// </summary>
        public void ClearQueue()
        {
            while (queue.Count > 0)
            {
                queue.Dequeue();
                Decrement();
            }
        }

        public void Stop()
        {
            generation++;
            // Animations run as coroutines on this queue, so this halts every one that is still in
            // progress.
            StopAllCoroutines();
            queue.Clear();
            busy = false;
            // Brings count back to zero and raises OnCountDecremented once for each animation
            // still outstanding.
            while (count > 0)
            {
                Decrement();
            }
        }

        public virtual void OnGetFromObjectPool()
        {
        }

        public virtual void OnPutIntoObjectPool()
        {
            Stop();
            // Cleared after Stop, so the previous subscribers still receive the final decrements.
            OnCountIncremented = null;
            OnCountDecremented = null;
        }

        private void Next()
        {
            if (queue.Count == 0)
            {
                busy = false;
                return;
            }
            busy = true;
            // The finish callback decrements and then starts the next animation, so queued
            // animations run strictly one after another.
            Run(queue.Dequeue(), () =>
            {
                Decrement();
                Next();
            });
        }

        private void Run(AbstractAnimation animation, Action finish)
        {
            var current = generation;
            animation.Execute(() =>
            {
                if (current == generation)
                {
                    finish();
                }
            });
        }

        private void Increment()
        {
            count++;
            if (OnCountIncremented != null)
            {
                OnCountIncremented();
            }
        }

        private void Decrement()
        {
            count--;
            if (OnCountDecremented != null)
            {
                OnCountDecremented();
            }
        }
    }
}
