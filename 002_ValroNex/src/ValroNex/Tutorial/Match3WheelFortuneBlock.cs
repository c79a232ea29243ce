/*
 * Walks the player through the wheel of fortune buttons over three triggers, checked in order on
 * each call. The first trigger only marks the block in progress, hides the panel and disposes
 * itself. The second and third each show an empty panel first. After a 1 delay, each points a hand
 * and a click zone at a named button on the PlayOn object. Their triggers are disposed only when
 * that popup closes, and closing the third also marks the block finished.
 */
using System;
using ValroNex.Triggers;
using UnityEngine;
using ValroNex.Match3.UI;
using Discord;

namespace ValroNex.Tutorial
{
    public class Match3WheelFortuneBlock : TutorialBlock
    {
        private const string Tutorial_0 = "tutorial_match3_wheel_fortune_0";
        private const string Tutorial_1 = "tutorial_match3_wheel_fortune_1";
        private const string Tutorial_2 = "tutorial_match3_wheel_fortune_2";

        protected override void InitImpl()
        {
            BlockId = "tutorial_match3_wheel_fortune";
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_0))
            {
                OnZeroTrigger();
            }

            if (triggerSystem.IsTriggerReady(Tutorial_1))
            {
                OnOneTrigger();
            }

            if (triggerSystem.IsTriggerReady(Tutorial_2))
            {
                OnTwoTrigger();
            }
        }

        private void OnZeroTrigger()
        {
            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

            // This hide is not instant, unlike the parameterless Hide calls below, which default
            // to instant.
            Hide(instantly: false);

            triggerSystem.DisposeTrigger(Tutorial_0);
        }

        /// <summary>
        /// Shows an empty panel that closes neither on click nor on interaction. It is shown during
        /// the delay before each button popup.
        /// </summary>
        private void EmptyBuilder()
        {
            tutorialPanel.CreateBuilder()
                .SetMode(FarmTutorialPanel.Mode.Empty)
                .SetCloseOnClick(false)
                .SetCloseOnInteraction(false)
                .Show();
        }

        /// <summary>
        /// Fails through Check when the name is empty, or when the PlayOn object, its
        /// TutorialObjectContainer or the named button is missing.
        /// </summary>
        private RectTransform GetButton(string buttonName)
        {
            Check.False(string.IsNullOrEmpty(buttonName), "You're trying to get button with no name");

            // The lookup runs when called, so the button must exist by the time the delayed action
            // runs.
            var playOn = UnityEngine.Object.FindObjectOfType<PlayOn>();
            Check.NotNull(playOn, "There is no PlayOn object");
            var tutorialContainer = playOn.GetComponent<TutorialObjectContainer>();
            Check.NotNull(tutorialContainer, "There is no Tutorial Object Container");
            var res = tutorialContainer.GetObject<RectTransform>(buttonName);
            Check.NotNull(res, "Trehe is no button with {0} name", buttonName);

            return res;
        }

        private void Hide(bool instantly = true)
        {
            tutorialPanel.Hide(instantly);
        }

        private void OnOneTrigger()
        {
            EmptyBuilder();
            DoAfterDelay(1f, () =>
            {
                Hide();
                var rectTransform = GetButton("wheel_fortune_open");
                var nextPos = new Vector2(gameSize.x * 0.5f, gameSize.y * 0.3f);
                var pos = (Vector2)mainCamera.WorldToScreenPoint(rectTransform.transform.position);
                // The hand starts a quarter of the button height above the button's screen point.
                // The next line then pins its y at 5% of game height, so only the x from the
                // button is kept; a 1000-high game size puts the hand at y 50.
                var hand = (Vector2)(mainCamera.WorldToScreenPoint(rectTransform.transform.position) + new Vector3(0, rectTransform.rect.height / 4));
                hand.y = gameSize.y * 0.05f;
                // The builder is kept in s so the close callback can clear it.
                var s = tutorialPanel.CreateBuilder();
                // The zone takes the button's rect size. Closing on interaction, but not on a
                // plain click, means the step ends through the zone. The hand animation repeats
                // the same point twice.
                s.SetMode(FarmTutorialPanel.Mode.Simple)
                    .SetInteractionZoneSize(rectTransform.rect.size)
                    .SetupInteractionZone(TutorialInteractionZone.Mode.Click, pos)
                    .SetPopupPosition(nextPos)
                    .SetCloseOnClick(false)
                    .SetCloseOnInteraction(true)
                    .SetText(Strings.Get("farm_tutorial_wheel_fortune_1"))
                    .SetHandAnimation(new[] { hand, hand })
                    .SetOnClose(() =>
                    {
                        // On close, the builder is cleared and the panel hidden before the second
                        // trigger is disposed.
                        s.Clear();
                        Hide();
                        triggerSystem.DisposeTrigger(Tutorial_1);
                    })
                    .Show();
            });
        }

        private void OnTwoTrigger()
        {
            EmptyBuilder();
            DoAfterDelay(1f, () =>
            {
                Hide();
                var rectTransform = GetButton("wheel_fortune_spin");
                var nextPos = new Vector2(gameSize.x * 0.5f, gameSize.y * 0.3f);
                var pos = (Vector2)mainCamera.WorldToScreenPoint(rectTransform.transform.position);
                // Unlike the open button's hand, this one keeps its offset of a quarter of the
                // button height above the button's screen point.
                var hand = (Vector2)(mainCamera.WorldToScreenPoint(rectTransform.transform.position) + new Vector3(0, rectTransform.rect.height / 4));
                tutorialPanel.CreateBuilder()
                    .SetMode(FarmTutorialPanel.Mode.Simple)
                    .SetInteractionZoneSize(rectTransform.rect.size)
                    .SetupInteractionZone(TutorialInteractionZone.Mode.Click, pos)
                    .SetPopupPosition(nextPos)
                    .SetCloseOnClick(false)
                    .SetCloseOnInteraction(true)
                    .SetText(Strings.Get("farm_tutorial_wheel_fortune_2"))
                    .SetHandAnimation(new[] { hand, hand })
                    .SetOnClose(() =>
                    {
                        // The block finishes only when this popup closes, not when the third
                        // trigger is first seen.
                        triggerSystem.DisposeTrigger(Tutorial_2);
                        triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
                    })
                    .Show();
            });
        }
    }
}
