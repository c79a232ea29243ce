/*
 * Each test starts from a fresh TutorialWorld, booted to Farm with the farm's own tutorial
 * controller destroyed and its panel hidden. Services come from world.Get, which builds them up
 * through Core. Time moves forward only through world.Run or the headless frames it steps. Against
 * the shipped trigger database, the tests cover trigger readiness from events and int parameters,
 * saved state across a Restart, a tutorial block showing and closing the farm panel, saga progress
 * after a won match-3 level, dialogs opened by name, options and credits navigation, and the
 * console's trigger commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.Match3;
using ValroNex.Saga;
using ValroNex.Triggers;
using ValroNex.Tutorial;
using ValroNex.UI;
using Opencoding.CommandHandlerSystem;
using Xunit;

namespace ValroNex.Tests.Triggers
{
    // One test per job of triggers, tutorials, saga and dialogs, through the code the program runs.
    [Collection("HeadlessPlayer")]
    public class TutorialJobTests : IDisposable
    {
        private readonly TutorialWorld world = new TutorialWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        // A tutorial chain as TutorialController runs it, here with one block.
        private class OneBlockController : TutorialController
        {
            /// <summary>
            /// The block is assigned right after AddComponent. Unity calls Start only on a later
            /// frame, so the block is set before Activate reads it.
            /// </summary>
            public TutorialBlock block;

            private void Start()
            {
                Activate(new[] { block });
            }
        }

        [Fact]
        public void TriggerBecomesReadyWhenEventCountOrValueIsReached()
        {
            var triggers = world.Triggers;
            var ready = new List<string>();
            triggers.TriggerReady += ready.Add;

            triggers.NotifyEventHappened(TriggerEvents.animal_upgraded);
            Assert.DoesNotContain("trigger_zoom_out_after_upgrade", ready); // needs the zoom out too
            triggers.NotifyEventHappened(TriggerEvents.animal_zoomed_out);
            Assert.Contains("trigger_zoom_out_after_upgrade", ready);
            Assert.True(triggers.IsTriggerReady("trigger_zoom_out_after_upgrade"));

            // At 7 the threshold of 8 is not yet met, and setting the parameter to 8 fires the
            // trigger with no event.
            triggers.SetIntParameter(TriggerIntParameters.saga_level, 7);
            Assert.False(triggers.IsTriggerReady("tutorial_daily_quest_start")); // saga_level >= 8
            triggers.SetIntParameter(TriggerIntParameters.saga_level, 8);
            Assert.Contains("tutorial_daily_quest_start", ready);
        }

        [Fact]
        public void ProgressAndParametersAreSavedAndReadBackByNewCore()
        {
            world.Triggers.NotifyEventHappened(TriggerEvents.animal_upgraded); // 1 of 2
            world.Triggers.DisposeTrigger("tutorial_comb_reminder");
            world.Triggers.SetIntParameter(TriggerIntParameters.last_dog_meeting_anim, 5);

            // Restart quits so the app saves, then boots a new Core on the same DataPath. The
            // event counted before the restart is kept, so the single zoom-out at the end is
            // enough to ready the trigger.
            world.Restart();

            var triggers = world.Triggers;
            Assert.True(triggers.IsTriggerDisposed("tutorial_comb_reminder"));
            Assert.Equal(5, triggers.GetIntParameter(TriggerIntParameters.last_dog_meeting_anim));
            Assert.False(triggers.IsTriggerReady("trigger_zoom_out_after_upgrade"));
            triggers.NotifyEventHappened(TriggerEvents.animal_zoomed_out);
            Assert.True(triggers.IsTriggerReady("trigger_zoom_out_after_upgrade"));
        }

        [Fact]
        public void TutorialBlockShowsPanelWhenItsTriggerIsReadyAndFinishes()
        {
            var panel = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>();
            var block = new TakePhotoBlock();
            var controller = new GameObject("Tutorial").AddComponent<OneBlockController>();
            controller.block = block;
            // A tenth of a second of frames lets Start activate the block. The panel stays hidden
            // because its trigger is not yet ready.
            world.Run(() => false, 0.1f);
            Assert.False(panel.IsShowing);

            // No frames pass after the event: showing the panel, disposing the trigger and
            // finishing the block all happen inside this call.
            world.Triggers.NotifyEventHappened(TriggerEvents.photography_panel_opened);

            Assert.True(panel.IsShowing);
            // The panel's first Text, including inactive ones, holds the localized string for the
            // trigger's key.
            Assert.Equal(Strings.Get("tutorial_take_photo_0"), panel.GetComponentsInChildren<Text>(true).First().text);
            Assert.True(world.Triggers.IsTriggerDisposed("tutorial_take_photo_0"));
            Assert.True(block.IsBlockFinished);
            world.Run(() => false, 0.5f);
            Tap.On(panel.gameObject); // the block's panel closes on click
            // Closing is awaited for up to Run's default of ten seconds.
            Assert.True(world.Run(() => !panel.IsShowing));
        }

        [Fact]
        public void WonLevelAdvancesSagaAndOffersNextLevel()
        {
            var saga = world.Get<SagaModificator>();
            var match3 = world.Get<IMatch3Controller>();
            var ui = world.Get<UiManager>();
            // A new game starts at level 1. Winning level 1 moves ProceedLevel to 2 and raises
            // Modified exactly once.
            Assert.Equal(1, saga.ProceedLevel);
            var modified = 0;
            saga.Modified += () => modified++;

            match3.OnLevelWon(saga.ProceedLevel);

            Assert.Equal(2, saga.ProceedLevel);
            Assert.Equal(1, modified);
            Assert.Equal(1, world.Triggers.GetIntParameter(TriggerIntParameters.saga_level)); // the won level's scene still runs
            var loader = world.Get<ValroNex.SceneLoading.SceneLoader>();
            // This waits for any scene loading to finish and then reloads Farm. Only the new scene
            // brings saga_level up to 2.
            world.Run(() => !loader.IsAnySceneLoadingRightNow);
            loader.LoadScene("Farm");
            Assert.True(world.Run(() => world.Triggers.GetIntParameter(TriggerIntParameters.saga_level) == 2 && !loader.IsAnySceneLoadingRightNow), "the next scene did not take the next level");
            // This starts level 2, and the match-3 level window opens as an active dialog.
            saga.StartProceedLevel(true);
            Assert.True(world.Run(() => UnityEngine.Object.FindObjectOfType<Match3LevelWindow>() != null));
            Assert.Equal(2, match3.StartedLevel.Index);
            Assert.True(ui.HasActiveDialogs);
        }

        [Fact]
        public void DialogOpensByNameAndSubmitRunsCallbackAndCloses()
        {
            var ui = world.Get<UiManager>();
            var submitted = false;
            var window = ui.ShowDialogWindow("SystemWindow", WindowOptions.Default);
            // The submit callback is attached after the window has opened, through the object
            // ShowDialogWindow returned.
            window.SetOnSubmitCallback(() => submitted = true);
            var behaviour = UnityEngine.Object.FindObjectOfType<SystemWindow>();
            Assert.NotNull(behaviour);
            Assert.True(ui.HasActiveDialogs);

            Tap.On(behaviour, "Submit");
            world.Run(() => false, 0.5f);

            Assert.True(submitted);
            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // this checks that the window was destroyed during the half-second run.
            Assert.True(behaviour == null);
            Assert.False(ui.HasActiveDialogs);

            var errors = new List<string>();
            // Only Error messages are collected, and only while the unknown name is requested. A
            // missing window yields null plus an error naming it.
            Application.LogCallback log = (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
            Application.logMessageReceived += log;
            Assert.Null(ui.ShowDialogWindow("NoSuchWindow"));
            Application.logMessageReceived -= log;
            Assert.Contains(errors, e => e.Contains("NoSuchWindow"));
        }

        /// <summary>
        /// Presses the button found under the window at that child path.
        /// </summary>
        private static void Click(Component window, string button)
        {
            Tap.On(window, button);
        }

        [Fact]
        public void OptionsOpenCreditsAndTheirPrefabCloseButtonsCloseThem()
        {
            var ui = world.Get<UiManager>();
            ui.ShowDialogWindow("Options");
            var options = UnityEngine.Object.FindObjectOfType<OptionsWindow>();

            Click(options, "Credits");
            var credits = UnityEngine.Object.FindObjectOfType<CreditsWindow>();
            Assert.NotNull(credits);
            // Opening credits deactivates the options window rather than destroying it, so closing
            // credits can show it again.
            Assert.False(options.gameObject.activeSelf);
            // The credits run up to the first missing string, which Strings.Get answers with its key.
            Assert.Equal("credits_string_4", Strings.Get("credits_string_4"));
            // Three children under ViewPlace/AllStrings fixes how many credit lines were built
            // before the missing key stopped them.
            Assert.Equal(3, credits.transform.Find("ViewPlace/AllStrings").childCount);

            Click(credits, "Close");
            world.Run(() => false, 0.2f);
            Assert.True(credits == null);
            Assert.True(options.gameObject.activeSelf);
            Click(options, "Close");
            world.Run(() => false, 0.2f);
            Assert.True(options == null);
            // Closing options, the last open dialog, leaves UiManager with none.
            Assert.False(ui.HasActiveDialogs);
        }

        [Fact]
        public void ConsoleTriggerCommandsDriveTriggers()
        {
            var triggers = world.Triggers;
            const string trigger = "tutorial_take_photo_0";
            // Each command returns true when it ran and calls the TriggerSystem method of the same
            // name.
            Assert.True(CommandHandlers.Execute("NotifyEventHappened photography_panel_opened 1"));
            Assert.True(triggers.IsTriggerReady(trigger));
            Assert.True(CommandHandlers.Execute("DisposeTrigger " + trigger));
            Assert.True(triggers.IsTriggerDisposed(trigger));
            // Resetting the block clears both the disposed and the ready state of its trigger.
            Assert.True(CommandHandlers.Execute("ResetBlock tutorial_take_photo"));
            Assert.False(triggers.IsTriggerDisposed(trigger) || triggers.IsTriggerReady(trigger));
            // This readies the trigger with no event, and ResetTrigger then clears only readiness.
            Assert.True(CommandHandlers.Execute("ForceTriggerReady " + trigger));
            Assert.True(triggers.IsTriggerReady(trigger));
            Assert.True(CommandHandlers.Execute("ResetTrigger " + trigger));
            Assert.False(triggers.IsTriggerReady(trigger));
            // Through the console, 8 meets the same saga_level threshold as in the first test.
            Assert.True(CommandHandlers.Execute("SetIntParameter saga_level 8"));
            Assert.True(triggers.IsTriggerReady("tutorial_daily_quest_start"));
        }
    }
}
