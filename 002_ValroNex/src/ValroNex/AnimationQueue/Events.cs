/*
 * Exposes start, finish and after-all events, plus registration methods that return the interface
 * so calls can be chained.
 */
using System;

namespace ValroNex.AnimationQueue {
	public interface Events {
		event Action onStart;

		event Action onFinish;

		event Action afterAll;

		Events OnStart(Action action);

		Events OnFinish(Action action);

		Events AfterAll(Action action);

		Events OnIteration(int index, Action action);
	}
}
