using System;
using System.Collections;
using UnityEngine;

namespace ValroNex.AnimationQueue
{
    // One animation on a queue. Before its stages it waits Time.Before and raises OnStart; each
    // index that DuringCoroutine yields is a stage: it lasts Time[index], then OnIteration(index)
    // is raised. Then OnFinish, the wait of Time.After, the queue goes on, and AfterAll.
    public abstract class Animation<TQueue> : AbstractAnimation where TQueue : AbstractAnimationQueue
    {
        private readonly AnimationEvents events = new AnimationEvents();

        protected Animation(TQueue queue, Duration time)
        {
            Queue = queue;
            Time = time;
        }

        public TQueue Queue { get; private set; }

        public Duration Time { get; private set; }

        public float Duration
        {
            get { return Time.Duration; }
        }

        public AnimationQueueEvents Events
        {
            get { return events; }
        }

        protected virtual void During()
        {
        }

        protected virtual IEnumerable DuringCoroutine()
        {
            During();
            var stages = Time.Durations.Length;
            for (int i = 0; i < stages; i++)
            {
                yield return i;
            }
        }

        public virtual void Execute(Action finishAnimation)
        {
            Queue.StartCoroutine(Run(finishAnimation));
        }

        private IEnumerator Run(Action finishAnimation)
        {
            if (Time.Before > 0f)
            {
                yield return new WaitForSeconds(Time.Before);
            }
            var stages = Step(events.NotifyStart) ? DuringCoroutine().GetEnumerator() : null;
            while (stages != null)
            {
                object stage = null;
                if (!Step(() => { if (stages.MoveNext()) stage = stages.Current; else stages = null; }))
                {
                    break;
                }
                if (stage == null)
                {
                    continue;
                }
                var index = Convert.ToInt32(stage);
                var duration = Time[index];
                if (duration > 0f)
                {
                    yield return new WaitForSeconds(duration);
                }
                Step(() => events.NotifyIteration(index));
            }
            Step(events.NotifyFinish);
            if (Time.After > 0f)
            {
                yield return new WaitForSeconds(Time.After);
            }
            finishAnimation();
            Step(events.NotifyAfterAll);
        }

        // A failing callback or stage is logged and the animation goes on, so that its queue
        // still ends and the field is not left waiting for it.
        private static bool Step(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }
    }
}
