using System;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3
{
	// Two animations one after the other: the second is started when the first finishes. Start
	// events come from the first, finish events from the second.
	public class EventsSequence : AnimationQueueEvents
	{
		public event Action onStart;
		public event Action onFinish;
		public event Action afterAll;

		public EventsSequence(AnimationQueueEvents first, Func<AnimationQueueEvents> next)
		{
			first.OnStart(() => { if (onStart != null) onStart(); });
			first.OnFinish(() =>
			{
				next()
					.OnFinish(() => { if (onFinish != null) onFinish(); })
					.AfterAll(() => { if (afterAll != null) afterAll(); });
			});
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
			return OnFinish(action);
		}
	}
}
