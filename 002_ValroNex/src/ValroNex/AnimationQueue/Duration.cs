/*
 * Timing contract with Before, After, per-index Durations, a full total, and AddBounds to combine
 * another Duration.
 */
namespace ValroNex.AnimationQueue
{
    public interface Duration
    {
        float Before { get; }
        float After { get; }
        float Duration { get; }
        float[] Durations { get; }
        float FullDuration { get; }
        float this[int i] { get; }

        Duration AddBounds(Duration time);
    }
}
