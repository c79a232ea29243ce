/*
 * Events for an animation queue: start, finish and after-all. Each registration method returns the
 * same interface so calls can be chained, and OnIteration adds a hook for a given index.
 */
using System;

namespace ValroNex.AnimationQueue
{
    public interface AnimationQueueEvents
    {
        event Action onStart;
        event Action onFinish;
        event Action afterAll;

        AnimationQueueEvents OnStart(Action action);
        AnimationQueueEvents OnFinish(Action action);
        AnimationQueueEvents AfterAll(Action action);
        AnimationQueueEvents OnIteration(int index, Action action);
    }
}
