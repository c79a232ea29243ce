/*
 * Holds one animation's start, finish, after-all and per-iteration callbacks and fires each stored
 * set once, when the queue calls the matching Notify method. Each Notify sets its flag (or marks
 * its iteration as passed) before it runs, then clears what was stored. The fluent OnStart,
 * OnFinish, AfterAll and OnIteration methods follow the same rules and return the object so that
 * calls can be chained.
 */
using System;
using System.Collections.Generic;

namespace ValroNex.AnimationQueue
{
    // The callbacks of one animation. A callback added after its moment has passed runs at once,
    // so callers may subscribe to the events an animation returns after it has been queued.
    public class AnimationEvents : AnimationQueueEvents
    {
        private Action start;
        private Action finish;
        private Action after;
        private bool started;
        private bool finished;
        private bool afterAllDone;
        /// <summary>
        /// Callbacks waiting for each iteration index. An entry is removed when that iteration is
        /// notified.
        /// </summary>
        private readonly Dictionary<int, Action> iterations = new Dictionary<int, Action>();
        /// <summary>
        /// Iteration indices already notified. A callback added for one of them in OnIteration runs
        /// at once.
        /// </summary>
        private readonly HashSet<int> passedIterations = new HashSet<int>();

        public event Action onStart
        {
            add { if (started) value(); else start += value; }
            remove { start -= value; }
        }

        public event Action onFinish
        {
            add { if (finished) value(); else finish += value; }
            remove { finish -= value; }
        }

        public event Action afterAll
        {
            add { if (afterAllDone) value(); else after += value; }
            remove { after -= value; }
        }

        public AnimationQueueEvents OnStart(Action action)
        {
            onStart += action;
            return this;
        }

        public AnimationQueueEvents OnFinish(Action action)
        {
            onFinish += action;
            return this;
        }

        public AnimationQueueEvents AfterAll(Action action)
        {
            afterAll += action;
            return this;
        }

        public AnimationQueueEvents OnIteration(int index, Action action)
        {
            if (passedIterations.Contains(index))
            {
                action();
            }
            else
            {
                Action actions;
                iterations.TryGetValue(index, out actions);
                // For a new index, TryGetValue leaves actions null, and null plus a delegate is
                // just that delegate.
                iterations[index] = actions + action;
            }
            return this;
        }

        public void NotifyStart()
        {
            // The flag is set before the callbacks run, so a callback that subscribes to onStart
            // from inside runs at once instead of waiting in the cleared field.
            started = true;
            Invoke(ref start);
        }

        public void NotifyIteration(int index)
        {
            // The iteration is marked first so that a callback added for it during invocation runs
            // at once.
            passedIterations.Add(index);
            Action actions;
            if (iterations.TryGetValue(index, out actions))
            {
                iterations.Remove(index);
                Invoke(ref actions);
            }
        }

        public void NotifyFinish()
        {
            finished = true;
            Invoke(ref finish);
        }

        public void NotifyAfterAll()
        {
            afterAllDone = true;
            Invoke(ref after);
        }

        /// <summary>
        /// Takes the delegate out of its field before calling it, so each stored callback runs at
        /// most once even if Notify is called again.
        /// </summary>
        private static void Invoke(ref Action action)
        {
            var current = action;
            action = null;
            if (current != null)
            {
                current();
            }
        }
    }
}
