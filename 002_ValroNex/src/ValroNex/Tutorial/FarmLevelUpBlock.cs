/*
 * Walks the player through farm level-up in two triggered steps. The first shows a blank blocking
 * panel for a tenth of a second, then unlocks farm progress. It highlights the experience panel
 * with a flashlight, a click zone and an arrow. The second waits briefly for the FarmUpdateWindow,
 * scrolls its list to the first entry and highlights it. On click, it hides the panel and turns on
 * the exit button's unlock animation. Each trigger is disposed when its branch runs, before the
 * delayed callbacks fire.
 */
using UnityEngine;

using ValroNex.Farm.UI;
using UnityEngine.UI;
using ValroNex.UI;
using ValroNex.UI.AttentionCatching;
using Discord;
using UnityDI;

namespace ValroNex.Tutorial
{
    public class FarmLevelUpBlock : TutorialBlock
    {
        [Dependency]
        protected Reference<FarmPanel> farmPanel = null;

        [Dependency]
        protected UiManager uiManager = null;

        /// <summary>
        /// Trigger ids; the first one is the same string as the first popup's text key.
        /// </summary>
        private string Tutorial_Name = "tutorial_farm_level_up_0";
        private string Tutorial_Name_1 = "tutorial_farm_level_up_1";
        protected override void InitImpl()
        {
            BlockId = "tutorial_farm_level_up";

            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_Name))
            {
                triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.IN_PROGRESS);

                FarmTutorialPanel.Builder builder = tutorialPanel.CreateBuilder();
                // The empty panel blocks taps for the 0.1 s before the real hint replaces it.
                builder.SetMode(FarmTutorialPanel.Mode.Empty)
                    .SetCloseOnClick(false)
                    .SetCloseOnInteraction(false)
                    .Show();

                DoAfterDelay(0.1f, () =>
                {
                    tutorialPanel.Hide(true);

                    RectTransform experienceTransform = farmPanel.Value.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("panel_experience");

                    Vector3 experiencePanelPosition = Camera.main.WorldToScreenPoint(experienceTransform.transform.position);
                    // The arrow point sits one panel height below the panel's screen position; a
                    // 200x60 panel at (150, 1800) gives (150, 1740, 0).
                    Vector3 experiencePanelPosition2 = experiencePanelPosition + new Vector3(0, -experienceTransform.rect.height);
                    farmPanel.Value.SetFarmProgressLocked(false);
                    FarmTutorialPanel.Builder builder2 = tutorialPanel.CreateBuilder();
                    builder2.SetMode(FarmTutorialPanel.Mode.Arrowed)
                        .SetPopupPosition(new Vector2(gameSize.x * 0.5f, gameSize.y * 0.3f))
                        .SetText(Strings.Get("tutorial_farm_level_up_0"))
                        .SetupFlashLight(experiencePanelPosition, new Vector2(experienceTransform.rect.width * 1.1f, experienceTransform.rect.height * 1.1f))
                        .SetupInteractionZone(TutorialInteractionZone.Mode.Click, experiencePanelPosition, experienceTransform.gameObject)
                        .SetInteractionZoneSize(new Vector2(experienceTransform.rect.width, experienceTransform.rect.height))
                        .SetupArrow(experiencePanelPosition2, 90f + 0f, FarmTutorialPanel.ArrowType.Simple)
                        .SetCloseOnClick(false)
                        .SetCloseOnInteraction()
                        .Show();
                });

                // Disposed right away, before the delayed callback runs.
                triggerSystem.DisposeTrigger(Tutorial_Name);

            }

            if (triggerSystem.IsTriggerReady(Tutorial_Name_1))
            {
                // The short delay gives the window time to appear before FindObjectOfType searches
                // for it.
                DoAfterDelay(0.02f, () =>
                {
                    FarmUpdateWindow window = FindObjectOfType<FarmUpdateWindow>();

                    ScrollRect scrollRect = window.transform.GetComponentInChildren<ScrollRect>();

                    // Index of the highlighted entry; with 0 and, for example, 5 children, the
                    // normalized position is 0/5 = 0, the left edge of the list.
                    int x = 0;

                    scrollRect.horizontalNormalizedPosition = (float)x / scrollRect.content.childCount;

                    RectTransform element = scrollRect.content.GetChild(x).GetComponent<RectTransform>();

                    Vector3 elementPosition = Camera.main.WorldToScreenPoint(element.transform.position);

                    FarmTutorialPanel.Builder builder2 = tutorialPanel.CreateBuilder();
                    builder2.SetMode(FarmTutorialPanel.Mode.Arrowed)
                        .SetPopupPosition(new Vector2(gameSize.x * 0.5f, gameSize.y * 0.7f))
                        .SetText(Strings.Get("tutorial_farm_level_up_1"))
                        .SetupFlashLight(elementPosition, new Vector2(element.rect.width * 1.1f, element.rect.height * 1.1f))
                        .SetCloseOnInteraction(false)
                        .SetCloseOnClick(true)
                        .SetOnClick(() =>
                        {
                            tutorialPanel.Hide(true);

                            Button exitButton = window.GetComponent<TutorialObjectContainer>().GetObject<Button>("exit_button");

                            Vector2 exitButtonPosition = Camera.main.WorldToScreenPoint(exitButton.transform.position);
                            GameObject unlockButtonAnim = exitButton.transform.Find("ButtonUnlockAnim").gameObject;
                            unlockButtonAnim.SetActive(true);
                        })
                        .Show();
                });

                // The block is marked finished as soon as the trigger is handled, before the
                // delayed hint appears.
                triggerSystem.DisposeTrigger(Tutorial_Name_1);
                triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.FINISHED);
            }
        }
    }
}
