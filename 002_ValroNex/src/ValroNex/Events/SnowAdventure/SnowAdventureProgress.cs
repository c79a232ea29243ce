/*
 * Keeps the player's snow-adventure progress in a saved SnowAdventureState and runs the event's
 * levels. StartLevel hooks the match-3 controller: a win calls SetProgress with the next level,
 * and a loss rolls back to the first level of the current stage and reloads the event scene.
 * SetProgress records the highest beaten level, flags whether it ended a stage or the whole event,
 * then calls CheckRewards, which pays every reached stage not yet listed in rewardedStages. Stage
 * limits come from the lastLevel values in settings.stages, which are read as rising in order.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.Farm;
using ValroNex.Match3;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.Info;
using ValroNex.SceneLoading;
using ValroNex.User;
using ValroNex.Wishes.Rewards;
using UnityDI;

namespace ValroNex.Events.SnowAdventure
{
    public class SnowAdventureState
    {
        /// <summary>The next level to play (from 0).</summary>
        public int level;
        /// <summary>
        /// A value of -1 means nothing beaten or shown yet. shownLevel lags behind lastBeatenLevel
        /// until CheckProgress catches it up, and HasBeatNewLevel compares the two.
        /// </summary>
        public int lastBeatenLevel = -1;
        public int shownLevel = -1;
        public bool visited;
        /// <summary>
        /// Holds indexes into settings.stages whose reward has already been paid, so each stage
        /// pays only once, even after rollbacks.
        /// </summary>
        public List<int> rewardedStages = new List<int>();
    }

    /// <summary>
    /// The player's way through the snow adventure: levels won move the agents on; the last level of a stage
    /// pays its reward and becomes the checkpoint a lost level rolls back to. Saved as "snowAdventure".
    /// </summary>
    [InjectableObject(InjectableScope.Global, new Type[] { typeof(EventProgress), typeof(EventRewardHandler), typeof(EventLoader), typeof(SceneTransferProvider) }, "SnowAdventureEvent")]
    public class SnowAdventureProgress : DataController<SnowAdventureState>, EventProgress, EventRewardHandler, EventLoader, SceneTransferProvider
    {
        public const string SceneName = "SnowAdventureEvent";

        [Dependency] protected SnowAdventureSettings settings;
        [Dependency] protected SceneLoader sceneLoader;
        [Dependency] protected IMatch3Controller match3;
        [Dependency] protected Match3Loader match3Loader;
        [Dependency] protected UserController userController;
        [Dependency] protected BoosterInventary boosterInventary;

        // This value is not saved. SetProgress sets it, GetLastLevelType reads it, and a new
        // instance starts at Ordinary.
        private EventLevelCompleteType lastLevelType = EventLevelCompleteType.Ordinary;

        protected override string componentName
        {
            get { return "snowAdventure"; }
        }

        protected override SnowAdventureState CreateDefaultState()
        {
            return new SnowAdventureState();
        }

        protected override void Init()
        {
        }

        #region EventLoader, SceneTransferProvider

        public PlayerLocation? Location
        {
            get { return PlayerLocation.SnowAdventureEvent; }
        }

        public void Load(Action onLoaded = null)
        {
            // The scene-name argument of the callback is ignored, and onLoaded is optional.
            sceneLoader.LoadScene(SceneName, name =>
            {
                if (onLoaded != null)
                {
                    onLoaded();
                }
            });
        }

        public void Transfer()
        {
            Load();
        }

        #endregion

        #region EventProgress

        public bool IsGeneratorAlwaysReady { get { return true; } }
        public QueueLaunchDecision CanLaunchQueue { get; set; }

        public int Level { get { return Data.level; } }
        public int LastBeatenLevel { get { return Data.lastBeatenLevel; } }

        public bool Visited
        {
            get { return Data.visited; }
            set
            {
                Data.visited = value;
                // Each change to visited is written to storage at once.
                Save();
            }
        }

        /// <summary>Plays the event's next level; winning it moves the progress on.</summary>
        public void StartLevel(bool showDialog = true)
        {
            if (IsEventFinished())
            {
                return;
            }
            // Data.level counts from 0 while the match-3 index counts from 1, so level n is played
            // as index n+1. The callback reads Data.level when the win happens, then advances it
            // by one.
            match3.SetVictoryCallback(() => SetProgress(Data.level + 1));
            // The handler is removed before it is added, so calling StartLevel repeatedly still
            // leaves only one subscription.
            match3.OnLevelLose -= OnLevelLost;
            match3.OnLevelLose += OnLevelLost;
            match3Loader.LoadLevel(new Match3LevelParameters { index = Data.level + 1, type = LevelType.SnowAdventureEvent, showLevelDialog = showDialog });
        }

        /// <summary>A lost event level takes the player back to the stage's checkpoint ("EventProgressRollback"), on the event's map.</summary>
        private void OnLevelLost()
        {
            // The handler stays subscribed after the player leaves the event, so this check
            // ignores losses in other kinds of levels.
            if (match3.StartedLevel.Type == LevelType.SnowAdventureEvent)
            {
                RollbackToCheckpoint();
                Load();
            }
        }

        public bool IsEventFinished()
        {
            // For example, with stage lastLevels 5 and 10, the event is finished once Data.level
            // reaches 10, meaning levels 0 to 9 are all beaten. With no stages, it is never
            // finished.
            return settings.stages.Count > 0 && Data.level >= settings.stages[settings.stages.Count - 1].lastLevel;
        }

        public int GetStageIndex(int level)
        {
            // With lastLevels 5 and 10, levels 0 to 4 give stage 0, levels 5 to 9 give stage 1,
            // and anything higher stays in stage 1, the last one. With no stages, this returns -1.
            for (int i = 0; i < settings.stages.Count; i++)
            {
                if (level < settings.stages[i].lastLevel)
                {
                    return i;
                }
            }
            return settings.stages.Count - 1;
        }

        public int GetCurrentStageIndex()
        {
            return GetStageIndex(Data.level);
        }

        public int GetLastStageIndex()
        {
            return settings.stages.Count - 1;
        }

        /// <summary>The first level of the current stage.</summary>
        public int GetNearestCheckPoint()
        {
            int stage = GetCurrentStageIndex();
            // For example, at Data.level 7 the stage is 1, so the checkpoint is stage 0's
            // lastLevel of 5, the first level of stage 1 counting from 0. In stage 0 the
            // checkpoint is 0.
            return stage <= 0 ? 0 : settings.stages[stage - 1].lastLevel;
        }

        public void RollbackToCheckpoint()
        {
            // Only the next level to play moves back. lastBeatenLevel and the paid stages stay as
            // they were.
            Data.level = GetNearestCheckPoint();
            Save();
        }

        public EventLevelCompleteType GetLastLevelType()
        {
            return lastLevelType;
        }

        public void ResetProgress()
        {
            Reset();
            Save();
        }

        /// <summary>Sets the next level to play; levels passed on the way count as beaten.</summary>
        public void SetProgress(int level)
        {
            // With lastLevels 5 and 10, SetProgress(5) gives beaten 4, which ends stage 0 and sets
            // Stage; SetProgress(10) gives beaten 9, which sets Stage and Event. Replaying a level
            // at or below lastBeatenLevel, as after a rollback, leaves the type as Ordinary and
            // the record unchanged.
            int beaten = level - 1;
            lastLevelType = EventLevelCompleteType.Ordinary;
            if (beaten > Data.lastBeatenLevel)
            {
                int stage = GetStageIndex(beaten);
                if (beaten + 1 == settings.stages[stage].lastLevel)
                {
                    lastLevelType |= EventLevelCompleteType.Stage;
                    if (stage == GetLastStageIndex())
                    {
                        lastLevelType |= EventLevelCompleteType.Event;
                    }
                }
                Data.lastBeatenLevel = beaten;
            }
            Data.level = level;
            Save();
            // CheckRewards runs after the save and then saves again, so a paid stage is stored
            // together with the new progress.
            CheckRewards();
        }

        public bool HasBeatNewLevel()
        {
            return Data.lastBeatenLevel > Data.shownLevel;
        }

        /// <summary>The new progress has been shown to the player.</summary>
        public void CheckProgress()
        {
            Data.shownLevel = Data.lastBeatenLevel;
            Save();
        }

        #endregion

        #region EventRewardHandler

        /// <summary>Pays the reward of each stage passed and not paid yet.</summary>
        public void CheckRewards()
        {
            for (int i = 0; i < settings.stages.Count; i++)
            {
                var stage = settings.stages[i];
                // lastBeatenLevel + 1 is the number of levels beaten. For example, lastBeatenLevel
                // 4 makes 5, which pays the stage with lastLevel 5. If progress jumped, several
                // stages pay at once, in order.
                if (Data.lastBeatenLevel + 1 >= stage.lastLevel && !Data.rewardedStages.Contains(i))
                {
                    Data.rewardedStages.Add(i);
                    Pay(stage);
                }
            }
            Save();
        }

        private void Pay(SnowAdventureSettings.Stage stage)
        {
            const string boosterPrefix = "Booster_";
            // A booster reward is recognised by name: a RewardType named "Booster_X" becomes
            // BoosterType X through Enum.Parse, which throws if no such booster exists. Reward
            // types that are neither Diamond nor Booster_ pay nothing here.
            string name = stage.rewardType.ToString();
            if (stage.rewardType == RewardType.Diamond)
            {
                userController.AddDiamonds(stage.rewardCount, "snowadventure");
            }
            else if (name.StartsWith(boosterPrefix))
            {
                var booster = (BoosterType)Enum.Parse(typeof(BoosterType), name.Substring(boosterPrefix.Length));
                boosterInventary.AddBooster(booster, stage.rewardCount, "snowadventure");
            }
        }

        /// <summary>The reward of the level being played: its stage's reward when it ends a stage.</summary>
        public Reward GetReward()
        {
            var reward = new Reward();
            int stage = GetStageIndex(Data.level);
            // Only diamond rewards are reported. For example, at Data.level 4 with lastLevel 5,
            // the level being played ends stage 0, so its diamonds are shown. The stage >= 0 check
            // covers an empty stage list.
            if (stage >= 0 && Data.level + 1 == settings.stages[stage].lastLevel && settings.stages[stage].rewardType == RewardType.Diamond)
            {
                reward.Diamonds = settings.stages[stage].rewardCount;
            }
            return reward;
        }

        public Reward GetGoals()
        {
            return new Reward();
        }

        public void ShowReward()
        {
            // Showing the reward just reloads the event scene, without opening a separate window.
            Load();
        }

        #endregion
    }
}
