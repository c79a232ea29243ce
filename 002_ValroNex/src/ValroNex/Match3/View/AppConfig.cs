namespace ValroNex.Match3.View
{
    // Timings of the highlighted-cell prompt.
    public static class AppConfig
    {
        // Seconds before the highlight effect starts.
        public const float MatchDetectionDelay = 0.1f;
        // Seconds the highlight stays before it goes back to the pool.
        public const float BlinkingDelay = 1.5f;
    }
}
