/*
 * Wraps single visible steps on the farm as coroutine events. Each Perform first injects its own
 * dependencies with Core.BuildUp, then shows a dialog, a dog-house bubble, a reward drop, a
 * booster sequence or the daily bonus game. Events that must wait hand a callback that sets a
 * local flag, then yield null each frame until the flag flips; the others end in the same step.
 * Priority is fixed per class: 100 for match-3 rewards, 90 for boosters, 50 for calendar rewards
 * and 40 for the daily bonus. Bubbles use their enum value, and dialogs use the given value, 0 by
 * default.
 */
using System;
using System.Collections;
using Discord;
using RewardType = ValroNex.Farm.DailyBonus.RewardType;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.UI.Dog;
using ValroNex.UI;
using ValroNex.Wishes;
using ValroNex.Wishes.Rewards;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm
{
    /// <summary>Shows a dialog window on the farm and waits until it closes.</summary>
    public class ShowDialogWindowEvent : FarmViewEvent
    {
        /// <summary>
        /// Injected by Core.BuildUp at the start of Perform, so it stays unset until Perform runs.
        /// </summary>
        [Dependency] protected UiManager uiManager;

        private readonly string windowName;
        private readonly WindowOptions options;

        public ShowDialogWindowEvent(string windowName, WindowOptions options, int priority = 0)
        {
            this.windowName = windowName;
            this.options = options;
            Priority = priority;
        }

        public int Priority { get; private set; }

        public IEnumerator Perform()
        {
            // BuildUp must come before uiManager is read below.
            Core.BuildUp(this);
            bool closed = false;
            var window = uiManager.ShowDialogWindow(windowName, options);
            // When no window is shown, the event ends at once instead of waiting for a close that
            // would never come.
            if (window == null)
            {
                yield break;
            }
            // The lambda captures the local flag, so the loop below sees the change made when the
            // window closes.
            window.onClose += () => closed = true;
            while (!closed)
            {
                yield return null;
            }
        }
    }

    /// <summary>Shows an icon bubble over the dog house.</summary>
    public class ShowDogHouseBubbleEvent : FarmViewEvent
    {
        [Dependency] protected Reference<FarmViewBuildingsHandler> buildings;

        private readonly Icon icon;
        private readonly Priority bubblePriority;

        public ShowDogHouseBubbleEvent(Icon icon, Priority priority)
        {
            this.icon = icon;
            bubblePriority = priority;
        }

        /// <summary>
        /// The bubble's enum priority, cast to int, serves as the event's priority, so the two
        /// always agree.
        /// </summary>
        public int Priority { get { return (int)bubblePriority; } }

        public IEnumerator Perform()
        {
            Core.BuildUp(this);
            // The cast yields null when the dog house is missing or is not a DogBuildingView; in
            // both cases no bubble is shown.
            var dogHouse = buildings.Value.GetBuildingByType(BuildingType.DogHouse) as DogBuildingView;
            if (dogHouse != null)
            {
                dogHouse.ShowIconBubble(icon, bubblePriority);
            }
            yield break;
        }
    }

    /// <summary>Drops the resources of a won match-3 level on the farm for the player to gather.</summary>
    public class SpawnMatch3RewardEvent : FarmViewEvent
    {
        [Dependency] protected Reference<FarmViewResourcesHandler> resources;
        [Dependency] protected Reference<FarmViewBuildingsHandler> buildings;

        private readonly Reward reward;
        private readonly Action onComplete;

        public SpawnMatch3RewardEvent(Reward reward, Action onComplete)
        {
            this.reward = reward;
            this.onComplete = onComplete;
        }

        public int Priority { get { return 100; } }

        public IEnumerator Perform()
        {
            Core.BuildUp(this);
            var dogHouse = buildings.Value.GetBuildingByType(BuildingType.DogHouse);
            // Drops fall at the dog house when there is one, otherwise at the world origin.
            var position = dogHouse != null ? dogHouse.transform.position : Vector3.zero;
            // Each resource in the reward is spawned with its own count, reward[resource].
            foreach (var resource in reward.Keys)
            {
                resources.Value.SpawnResourceObjects(position, Vector3.zero, 3f, resource, reward[resource], null);
            }
            // Normal and extra diamonds are summed into one drop; for example, 2 + 1 spawns 3
            // diamond coins. Nothing is spawned when the sum is 0.
            if (reward.Diamonds + reward.ExtraDiamonds > 0)
            {
                resources.Value.SpawnBonusObjects(position, Vector3.zero, 3f, CoinView.CoinType.Diamonds, reward.Diamonds + reward.ExtraDiamonds, null);
            }
            // onComplete runs right after spawning, not after the player gathers the objects.
            if (onComplete != null)
            {
                onComplete();
            }
            yield break;
        }
    }

    /// <summary>Shows the booster won on a level and puts it in the stock; a puppy then brings a pack opened on that level.</summary>
    public class BoosterRewardEvent : FarmViewEvent
    {
        [Dependency] protected DefaultRewardController rewardController;
        [Dependency] protected Reference<FarmViewBuildingsHandler> buildings;

        private readonly BoosterRewardSequence.Item item;

        public BoosterRewardEvent(BoosterRewardSequence.Item item)
        {
            this.item = item;
        }

        public int Priority { get { return 90; } }

        public IEnumerator Perform()
        {
            Core.BuildUp(this);
            bool closed = false;
            // The booster is applied to the stock right away, while the dialog is still open, and
            // not after it closes.
            rewardController.ShowDialogBoosterReward(item, () => closed = true);
            rewardController.ApplyBoosterReward();
            while (!closed)
            {
                yield return null;
            }
            // Without a puppy zone the event ends once the dialog closes; otherwise it also waits
            // for the puppy's entry animation.
            var puppyZone = buildings.Value.GetBuildingByType(BuildingType.PuppyHouse) as PuppyZoneView;
            if (puppyZone == null)
            {
                yield break;
            }
            bool exited = false;
            puppyZone.AnimatePuppyEnter(item, () => exited = true);
            while (!exited)
            {
                yield return null;
            }
        }
    }

    /// <summary>Tells that the next level gives a booster: a reward bubble over the dog house.</summary>
    public class BoosterNextLevelEvent : ShowDogHouseBubbleEvent
    {
        /// <summary>
        /// A low-priority reward-icon bubble over the dog house.
        /// </summary>
        public BoosterNextLevelEvent() : base(Icon.Reward, UI.Dog.Priority.Low)
        {
        }
    }

    /// <summary>Plays the daily bonus game with the dog and waits until it ends.</summary>
    public class DailyBonusEvent : FarmViewEvent
    {
        [Dependency] protected Reference<DailyBonus.DailyBonusView> dailyBonusView;

        public int Priority { get { return 40; } }

        public IEnumerator Perform()
        {
            Core.BuildUp(this);
            bool ended = false;
            // The callback sets the flag when the bonus game ends, and the loop below yields until
            // then.
            dailyBonusView.Value.StartDailyBonus(() => ended = true);
            while (!ended)
            {
                yield return null;
            }
        }
    }

    /// <summary>Drops the calendar reward of the daily bonus by the dog house.</summary>
    public class SpawnCalendarRewardEvent : FarmViewEvent
    {
        [Dependency] protected Reference<FarmViewResourcesHandler> resources;
        [Dependency] protected Reference<FarmViewBuildingsHandler> buildings;

        private readonly RewardType type;
        private readonly int count;

        public SpawnCalendarRewardEvent(RewardType type, int count)
        {
            this.type = type;
            this.count = count;
        }

        public int Priority { get { return 50; } }

        public IEnumerator Perform()
        {
            Core.BuildUp(this);
            // Only diamond rewards are dropped here; for any other reward type the event ends
            // without spawning anything.
            if (type == RewardType.Diamond)
            {
                var dogHouse = buildings.Value.GetBuildingByType(BuildingType.DogHouse);
                var position = dogHouse != null ? dogHouse.transform.position : Vector3.zero;
                resources.Value.SpawnBonusObjects(position, Vector3.zero, 3f, CoinView.CoinType.Diamonds, count, null);
            }
            yield break;
        }
    }
}
