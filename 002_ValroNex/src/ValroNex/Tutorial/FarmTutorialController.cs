/*
 * Starts the farm tutorial: on Start it gets new block instances from the container injected under
 * FarmTutorials and passes them to the base controller's Activate.
 */
using Discord;
using UnityDI;

namespace ValroNex.Tutorial
{
    public class FarmTutorialController : TutorialController
    {
        [Dependency("FarmTutorials")]
        protected Reference<TutorialBlockContainer> farmTutorials;

        [Dependency]
        protected Reference<FarmTutorialPanel> tutorialPanel;

        protected override FarmTutorialPanel TutorialPanel { get { return tutorialPanel.Value; } }

        private void Start()
        {
            Activate(farmTutorials.Value.GetTutorialBlocks());
        }
    }
}
