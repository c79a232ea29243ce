/*
 * A MonoBehaviour that drives one round of the daily bonus game through a
 * DailyBonusPlayingHandler. Activate hands over the handler and must come before Show, because
 * Show calls the handler at once. Each Throw waits for the handler's progress callback before
 * counting down, and the last throw reports that play has finished. ShowGift stores the reward,
 * OpenGift hands it out once through the two events, and Hide clears those events for the next
 * round.
 */
using System;
using Discord;
using ValroNex.Farm.DailyBonus;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI
{
    /// <summary>
    /// Screen of the daily bonus game: the player throws toys to the dog (Throw), then opens the gift it dug
    /// up (OpenGift) and takes the reward.
    /// </summary>
    [InjectableSceneObject]
    public class DailyBonusPanel : BaseMonoBehaviour
    {
        [SerializeField] private GameObject content;
        [SerializeField] private Button throwButton;
        [SerializeField] private Button giftButton;

        private DailyBonusPlayingHandler handler;
        private Action onCooldownShown;
        /// <summary>
        /// True while a throw's progress callback is pending; it blocks further throws until then.
        /// </summary>
        private bool throwing;

        public event Action RewardReceived = delegate { };
        public event Action<Reward> ShowReward = delegate { };

        public int ThrowsLeft { get; private set; }
        public Reward Gift { get; private set; }

        private void Awake()
        {
            BuildUp();
            if (throwButton != null)
            {
                throwButton.onClick.AddListener(Throw);
            }
            if (giftButton != null)
            {
                giftButton.onClick.AddListener(OpenGift);
            }
        }

        public void Activate(DailyBonusPlayingHandler playingHandler)
        {
            handler = playingHandler;
            Gift = null;
        }

        /// <summary>Shows the game with the number of throws to make.</summary>
        public void Show(int throwsCount)
        {
            ThrowsLeft = throwsCount;
            SetVisible(true);
            handler.OnPlayingStarted();
        }

        public void Throw()
        {
            // A throw needs an active handler that is playing, no throw still running, and throws
            // left.
            if (handler == null || !handler.IsPlaying || throwing || ThrowsLeft <= 0)
            {
                return;
            }
            throwing = true;
            handler.OnPlayingProgress(() =>
            {
                throwing = false;
                // The count drops only when the throw completes, so with Show(3) the handler's
                // OnPlayingFinished(true) runs right after the third callback.
                ThrowsLeft--;
                if (ThrowsLeft == 0)
                {
                    handler.OnPlayingFinished(true);
                }
            });
        }

        public void ShowGift(Reward reward, Animator giftAnimator)
        {
            Gift = reward;
            if (giftAnimator != null)
            {
                giftAnimator.SetTrigger("Show");
            }
        }

        public void OpenGift()
        {
            if (Gift == null)
            {
                return;
            }
            // Gift is cleared before the events are raised, so a second tap on the gift button
            // returns at the null check.
            var reward = Gift;
            Gift = null;
            ShowReward(reward);
            RewardReceived();
        }

        public void ShowCooldownIcon(Action onShown)
        {
            onCooldownShown = onShown;
            // The callback is read from the field when the 1-second delay ends.
            DoAfterDelay(1f, () =>
            {
                if (onCooldownShown != null)
                {
                    onCooldownShown();
                }
            });
        }

        public void Hide()
        {
            SetVisible(false);
            // Resetting both events to empty delegates drops every subscriber from this round.
            RewardReceived = delegate { };
            ShowReward = delegate { };
        }

        private void SetVisible(bool visible)
        {
            if (content != null)
            {
                content.SetActive(visible);
            }
        }
    }
}
