/*
 * Delegate that takes one Duration and returns a Duration.
 */
namespace ValroNex.AnimationQueue
{
    public delegate Duration AddDelays(Duration durations);
}
