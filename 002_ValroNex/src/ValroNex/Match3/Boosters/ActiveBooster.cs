/*
 * Base for boosters the player applies to the field. Dependencies are injected on construction,
 * subclasses send modifications through the shared store, and each use is reported to the
 * controller.
 */
using UnityDI;
using Discord;
using ValroNex.Match3.View.UI;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.Boosters
{
    public abstract class ActiveBooster
    {
        [Dependency]
        protected Reference<ModificationsStore> modificationsRef;
        [Dependency]
        protected Reference<Match3UIController> uiController;
        [Dependency]
        protected BoosterInventary boosterInventary;
        [Dependency]
        protected Reference<AnimationDurationSettings> settings;

        protected BoosterController controller;

        public ActiveBooster(BoosterController controller)
        {
            // BuildUp runs inside the base constructor, so the [Dependency] fields are filled
            // before any subclass constructor body runs.
            Discord.Core.BuildUp(this);
            this.controller = controller;
        }

        protected Modifications modifications
        {
            get
            {
                return modificationsRef.Value;
            }
        }

        protected void UseBooster(Info.BoosterType type)
        {
            controller.UseBooster(type);
        }
    }
}
