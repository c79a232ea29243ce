/*
 * Shows a bubble hint as either text or an image and hides it again 3 seconds later. state records
 * what is shown. Show acts only when moving between nothing and something, so a request that
 * arrives while a hint is up changes the text or sprite but not which element is visible. Awake
 * forces the hidden state.
 */
using Discord;
using ValroNex.Match3.Settings.Graphics;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
    public class HintPanel : BaseMonoBehaviour
    {
        [Dependency]
        private Reference<ChipSettings> chipSettings;

        [SerializeField]
        private GameObject objBubble;
        [SerializeField]
        private Text textHint;
        [SerializeField]
        private Image imageHint;

        private HintShowState state;

        private enum HintShowState
        {
            Nothing,
            Text,
            Image
        }

        private void Awake()
        {
            BuildUp();
            // Forced because state already starts as Nothing, and an unforced call would return
            // before hiding the bubble, text and image.
            Show(HintShowState.Nothing, true);
        }

        public void ShowBoosterTextHint()
        {
            textHint.text = Strings.Get("match3_hint_booster");
            Show(HintShowState.Text);
            DoAfterDelay(3f, Hide);
        }

        private void Hide()
        {
            Show(HintShowState.Nothing);
        }

        private void ShowText(bool show)
        {
            textHint.gameObject.SetActive(show);
        }

        private void ShowImage(bool show)
        {
            imageHint.gameObject.SetActive(show);
        }

        private void ShowBubble(bool show)
        {
            objBubble.SetActive(show);
        }

        public void ShowChipHint(BaseChip chip)
        {
            // Takes the base sprite for the chip's type and bonus type from the chip settings.
            var sprites = chipSettings.Value.GetSprites(chip.Type, chip.BonusType);
            imageHint.sprite = sprites.Base;
            Show(HintShowState.Image);
            DoAfterDelay(3f, Hide);
        }

        public void ShowChipHint(Sprite sprite)
        {
            imageHint.sprite = sprite;
            Show(HintShowState.Image);
            DoAfterDelay(3f, Hide);
        }

        public void ShowRetryBoosterHint()
        {
            textHint.text = Strings.Get("match3_retry_hint");
            Show(HintShowState.Text);
            DoAfterDelay(3f, Hide);
        }

        private void Show(HintShowState newState, bool forcely = false)
        {
            // Returns when the old and new states are both Nothing or both not Nothing. For
            // example, Text to Image is ignored, while Image to Nothing hides everything.
            if (!forcely && (state == HintShowState.Nothing) == (newState == HintShowState.Nothing))
                return;

            var isShow = newState != HintShowState.Nothing;
            ShowBubble(isShow);

            if (!isShow)
            {
                ShowImage(false);
                ShowText(false);

                state = newState;
            }
            else if (state == HintShowState.Nothing)
            {
                switch (newState)
                {
                    case HintShowState.Text:
                        ShowText(true);
                        break;
                    case HintShowState.Image:
                        ShowImage(true);
                        break;
                }

                state = newState;
            }
        }


    }
}
