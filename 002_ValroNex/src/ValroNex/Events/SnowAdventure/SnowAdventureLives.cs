using System;
using Discord;
using ValroNex.Match3;

namespace ValroNex.Events.SnowAdventure
{
    /// <summary>The snow adventure's own lives: the rules of the match-3 lives, saved apart as "snowAdventureLives".</summary>
    [InjectableObject(InjectableScope.Global, new Type[] { typeof(IMatch3Lives) }, SnowAdventureProgress.SceneName)]
    public class SnowAdventureLives : Match3LivesController
    {
        protected override string componentName
        {
            get { return "snowAdventureLives"; }
        }
    }
}
