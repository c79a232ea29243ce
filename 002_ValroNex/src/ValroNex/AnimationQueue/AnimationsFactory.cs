using Discord;
using UnityDI;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.AnimationQueue
{
    // Base of the factories that build animations with the timings of AnimationDurationSettings.
    public abstract class AnimationsFactory
    {
        [Dependency]
        protected Reference<AnimationDurationSettings> settingsRef;

        protected AnimationsFactory()
        {
            BuildUp();
        }

        protected AnimationDurationSettings settings
        {
            get { return settingsRef.Value; }
        }

        protected void BuildUp()
        {
            Core.BuildUp(this);
        }

        // Shifts the time by whole explosion steps: an explosion reaches a cell `before` steps away
        // that many steps later, and `after` steps are waited after it.
        protected Duration AddExplosionTime(Duration time, int before, int after)
        {
            var step = settings.Explosion.Duration;
            return new RuntimeDuration(time.Before + before * step, time.Durations, time.After + after * step);
        }
    }
}
