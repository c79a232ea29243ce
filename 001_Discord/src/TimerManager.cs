using System;
using System.Collections.Generic;
using UnityDI;

namespace Discord
{
    // A saved timer: its end in server time.
    public class TimerData
    {
        public DateTime endTime;

        public TimeSpan RemainingTimeSpan
        {
            get
            {
                var left = endTime - (Time.Current != null ? Time.Current.ServerNow : DateTime.UtcNow);
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        public bool Finished
        {
            get { return RemainingTimeSpan <= TimeSpan.Zero; }
        }
    }

    // Calls each timer's callback once, on the first frame after it ends.
    [InjectableObject(InjectableScope.Singleton)]
    public class TimerManager
    {
        public class TimerDataImpl : TimerData
        {
        }

        [Dependency]
        protected Core core;
        [Dependency]
        protected Time time;

        private readonly Dictionary<TimerData, Action> timers = new Dictionary<TimerData, Action>();
        private bool started;

        public TimerData CreateTimer(TimeSpan duration, Action onFinished)
        {
            var timer = new TimerDataImpl { endTime = time.ServerNow + duration };
            timers[timer] = onFinished;
            return timer;
        }

        public void RestoreTimer(TimerData timer, Action onFinished)
        {
            timers[timer] = onFinished;
        }

        public void RemoveTimer(TimerData timer)
        {
            timers.Remove(timer);
        }

        public void Start()
        {
            if (!started)
            {
                started = true;
                core.onUpdate += CheckTimers;
            }
        }

        private void CheckTimers()
        {
            var finished = new List<TimerData>();
            foreach (var timer in timers.Keys)
            {
                if (timer.Finished)
                {
                    finished.Add(timer);
                }
            }
            foreach (var timer in finished)
            {
                var onFinished = timers[timer];
                timers.Remove(timer);
                if (onFinished != null)
                {
                    onFinished();
                }
            }
        }
    }
}
