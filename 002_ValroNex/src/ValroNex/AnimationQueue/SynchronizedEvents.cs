/*
 * Merges several animation queue event sources into one, raising its start, finish and after-all
 * events once every wrapped source has raised that event. The constructor subscribes the Notify
 * methods to each source, and each Notify call bumps a per-event counter, firing when it reaches
 * the source count. A handler registered after that point runs at once.
 */
using System;
using UnityEngine;
using Discord;




namespace ValroNex.AnimationQueue {
    public class SynchronizedEvents : AnimationQueueEvents {
        public event Action onStart;
        public event Action onFinish;
        public event Action afterAll;

        AnimationQueueEvents[] events;

        int onStartCounter;
        int onFinishCounter;
        int afterAllCounter;

        public SynchronizedEvents (params AnimationQueueEvents[] events) {
            // At least two sources are required; every counter below is compared against this
            // array length.
            Check.True(events.Length > 1, "You can not synchronize less than 2 animation events");

            this.events = events;

            foreach (var ae in events) {
                ae.onStart += NotifyStart;
                ae.onFinish += NotifyFinish;
                ae.afterAll += NotifyAfterAll;
            }
        }

        public void NotifyStart () {
            // A source notifying past the array length fails this check instead of firing again.
            Check.True(onStartCounter < events.Length, "All onStart events are already notified");
            onStartCounter++;

            // With three sources, only the third call raises onStart.
            if (onStartCounter == events.Length) {
                if (onStart != null) onStart();
            }
        }

        public void NotifyFinish () {
            Check.True(onFinishCounter < events.Length, "All onFinish events are already notified");
            onFinishCounter++;

            if (onFinishCounter == events.Length) {
                if (onFinish != null) onFinish();
            }
        }

        public void NotifyAfterAll () {
            Check.True(afterAllCounter < events.Length, "All after all events are already notified");
            afterAllCounter++;

            if (afterAllCounter == events.Length) {
                if (afterAll != null) afterAll();
            }
        }

        public AnimationQueueEvents OnStart (Action action) {
            // The event has already fired and will not fire again, so a late handler runs
            // immediately.
            if (onStartCounter == events.Length) action(); else onStart += action;
            return this;
        }

        public AnimationQueueEvents OnFinish (Action action) {
            if (onFinishCounter == events.Length) action(); else onFinish += action;
            return this;
        }

        public AnimationQueueEvents AfterAll (Action action) {
            if (afterAllCounter == events.Length) action(); else afterAll += action;
            return this;
        }

        public AnimationQueueEvents OnIteration (int index, Action action) {
            // A single counter is shared by every source's callback; with two sources, the action
            // runs when the second one reports this index.
            int counter = 0;
            foreach (var ae in events) {
                ae.OnIteration(index, () => { if (++counter == events.Length) action(); });
            }
            return this;
        }
    }
}
