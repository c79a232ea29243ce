/*
 * Farm view event whose Perform waits frame by frame until the check returns true; the enum
 * constructor uses the enum value as the priority, so RemindAboutAggregator gives 10.
 */
using System;
using System.Collections;
using ValroNex.Farm;

namespace ValroNex.Tutorial
{
    public enum TutorialEventType
    {
        RemindAboutAggregator = 10
    }

    public class TutorialBlockEvent : FarmViewEvent
    {
        private readonly Func<bool> isFinished;

        public TutorialBlockEvent(int priority, Func<bool> isFinished)
        {
            Priority = priority;
            this.isFinished = isFinished;
        }

        public TutorialBlockEvent(TutorialEventType type, Func<bool> isFinished)
            : this((int)type, isFinished)
        {
        }

        public int Priority { get; private set; }

        public IEnumerator Perform()
        {
            // Ends without yielding if the check is already true.
            while (!isFinished())
                yield return null;
        }
    }
}
