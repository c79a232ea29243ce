/*
 * Keeps the player's current saga level in a saved SagaState and moves it forward. Init subscribes
 * to level wins and publishes the level to the trigger system. Levels start through the match-3
 * controller. A win of the current Default-type level, or a GoToNext call, advances the number,
 * saves it, raises Modified and updates the saga_level trigger parameter.
 */
using System;
using Discord;
using ValroNex.Match3;
using ValroNex.SceneLoading;
using ValroNex.Triggers;
using UnityDI;

namespace ValroNex.Saga
{
    [InjectableObject(InjectableScope.Global, new[] { typeof(SagaInfo), typeof(SagaModificator), typeof(SagaLevelEditorLoader) })]
    public class SagaController : DataController<SagaState>, SagaModificator, SagaLevelEditorLoader
    {
        [Dependency] protected IMatch3Controller match3Controller;
        [Dependency] protected TriggerSystem triggerSystem;
        [Dependency] protected SceneLoader sceneLoader;

        // Set for levels opened by number, so their wins do not move the saga; StartProceedLevel
        // clears it again.
        private bool withoutSavingState;

        public Action Modified { get; set; }

        public int ProceedLevel
        {
            // Level 1 when there is no state yet or no stored level.
            get { return Data != null && Data.proceedLevel.HasValue ? Data.proceedLevel.Value : 1; }
        }

        protected override string componentName
        {
            get { return "saga"; }
        }

        protected override SagaState CreateDefaultState()
        {
            return new SagaState(1);
        }

        protected override void Init()
        {
            match3Controller.OnLevelWon += OnLevelWon;
            triggerSystem.SetIntParameter(TriggerIntParameters.saga_level, ProceedLevel);
        }

        public void StartProceedLevel(bool showLevelDialog = true)
        {
            withoutSavingState = false;
            match3Controller.StartLevel(new Match3Level(ProceedLevel), showLevelDialog);
        }

        public void GoToMatch3LevelWithoutSavingState(int level)
        {
            withoutSavingState = true;
            match3Controller.StartLevel(new Match3Level(level), true);
        }

        public void GoToNext()
        {
            Advance();
            // Unlike after a win, the trigger parameter is updated at once.
            triggerSystem.SetIntParameter(TriggerIntParameters.saga_level, ProceedLevel);
        }

        private void Advance()
        {
            // Example: with proceedLevel 7 this stores 8 and saves before Modified is raised, so
            // listeners read the saved value.
            Data.proceedLevel = ProceedLevel + 1;
            Save();
            if (Modified != null)
                Modified();
        }

        private void OnLevelWon(int levelIndex)
        {
            // Only a normally started win of the current level on a Default-type level counts:
            // with ProceedLevel 7, winning level 5, or level 7 opened by number, changes nothing.
            if (withoutSavingState || levelIndex != ProceedLevel || match3Controller.StartedLevel.Type != LevelType.Default)
                return;
            Advance();
            // The won level's scene runs until the next one has loaded: its lessons must not take the next level's
            // number for their own.
            sceneLoader.NextSceneLoaded += scene => triggerSystem.SetIntParameter(TriggerIntParameters.saga_level, ProceedLevel);
        }
    }
}
