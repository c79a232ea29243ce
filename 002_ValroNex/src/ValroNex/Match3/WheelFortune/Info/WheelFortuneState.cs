/*
 * Saved wheel state. Its timer data starts null, which the controller treats as a finished
 * cooldown, and its counters start at zero.
 */
namespace ValroNex.Match3.WheelFortune.Info
{
    using Discord;

    public class WheelFortuneState
    {
        public TimerData TimerData;
        public int valueSpin;
        public int valueSpinInTimeRange;
        public bool used;

        public WheelFortuneState()
        {
            valueSpin = 0;
            valueSpinInTimeRange = 0;
            used = false;
        }
    }
}
