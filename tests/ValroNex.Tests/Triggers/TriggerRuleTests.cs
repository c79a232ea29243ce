/*
 * Writes one test block, rules_test, of three triggers as JSON text and passes it to
 * TutorialWorld, which appends it to the trigger database before boot. The tests then drive
 * TriggerSystem directly to check And, Or, Not, set and disposal conditions, and finishing and
 * resetting a block. xunit gives each test a new instance, so each gets a freshly booted world,
 * and Dispose tears it down. The ready list records every key that TriggerReady reports.
 */
using System;
using System.Collections.Generic;
using ValroNex.Triggers;
using Xunit;

namespace ValroNex.Tests.Triggers
{
    // The condition rules the tutorials rest on, with a test block appended to the shipped trigger database.
    [Collection("HeadlessPlayer")]
    public class TriggerRuleTests : IDisposable
    {
        /// <summary>
        /// Builds one condition's JSON by concatenation, with no escaping, so keys and values must
        /// not contain quotes or backslashes. Child conditions are passed in as their JSON text,
        /// and left and right default to the literal null for a leaf. For example,
        /// Cond("BoolValue", "is_hearts_full", b: true) yields boolValue true, compared with
        /// Equals.
        /// </summary>
        private static string Cond(string type, string key = "", string cmp = "Equals", int i = 0, bool b = false, string s = "", string left = "null", string right = "null")
        {
            return "{\"type\":\"" + type + "\",\"valueKey\":\"" + key + "\",\"neededForReadiness\":1,\"comparisonType\":\"" + cmp +
                "\",\"intValue\":" + i + ",\"floatValue\":0.0,\"boolValue\":" + (b ? "true" : "false") + ",\"stringValue\":\"" + s +
                "\",\"linkChildConditions\":false,\"leftHandCondition\":" + left + ",\"rightHandCondition\":" + right + "}";
        }

        /// <summary>
        /// Only rules_after passes last, so it is the one trigger marked lastInBlock.
        /// </summary>
        private static string Trigger(string key, bool last, params string[] conditions)
        {
            return "{\"key\":\"" + key + "\",\"lastInBlock\":" + (last ? "true" : "false") + ",\"conditionsSequence\":[" + string.Join(",", conditions) + "]}";
        }

        /// <summary>
        /// rules_and_or needs hearts full AND (last_dog_meeting_anim 3 OR "rules" in
        /// used_interaction_tutorials). rules_not needs the event play_on_opened and NOT
        /// defer_new_animal_message. rules_after waits for rules_and_or to be disposed. The closing
        /// "]}]" ends the triggers, the block and the array the world parses.
        /// </summary>
        private static readonly string Block = "[{\"key\":\"rules_test\",\"isDelimiter\":false,\"isActive\":true,\"isDynamic\":false,\"index\":100,\"triggers\":[" +
            Trigger("rules_and_or", false, Cond("And",
                left: Cond("BoolValue", "is_hearts_full", b: true),
                right: Cond("Or", left: Cond("IntValue", "last_dog_meeting_anim", i: 3), right: Cond("SetValue", "used_interaction_tutorials", s: "rules")))) + "," +
            Trigger("rules_not", false, Cond("Event", "play_on_opened"), Cond("Not", left: Cond("BoolValue", "defer_new_animal_message", b: true))) + "," +
            Trigger("rules_after", true, Cond("TriggerDisposed", "rules_and_or")) + "]}]";

        /// <summary>
        /// Field initializers run before the constructor body, so the world has already booted when
        /// TriggerReady is subscribed, and readiness reached during boot is not recorded.
        /// </summary>
        private readonly TutorialWorld world = new TutorialWorld(Block);
        private readonly List<string> ready = new List<string>();

        public TriggerRuleTests()
        {
            world.Triggers.TriggerReady += ready.Add;
        }

        public void Dispose()
        {
            world.Dispose();
        }

        [Fact]
        public void AndNeedsBothSidesOrEitherNotTheOpposite()
        {
            var t = world.Triggers;
            t.SetBoolParameter(TriggerBoolParameters.is_hearts_full, false);
            t.SetIntParameter(TriggerIntParameters.last_dog_meeting_anim, 3); // Or true, And's left false
            Assert.False(t.IsTriggerReady("rules_and_or"));
            // Setting the left side completes the And with no further call, and the new readiness
            // is reported through TriggerReady at once.
            t.SetBoolParameter(TriggerBoolParameters.is_hearts_full, true);
            Assert.True(t.IsTriggerReady("rules_and_or"));
            Assert.Contains("rules_and_or", ready);

            // Because defer is already set when the event arrives, the Not is false and the
            // trigger stays unready. Clearing defer afterwards is then enough, because the event
            // still counts.
            t.SetBoolParameter(TriggerBoolParameters.defer_new_animal_message, true);
            t.NotifyEventHappened(TriggerEvents.play_on_opened);
            Assert.False(t.IsTriggerReady("rules_not"));
            t.SetBoolParameter(TriggerBoolParameters.defer_new_animal_message, false);
            Assert.True(t.IsTriggerReady("rules_not"));
        }

        [Fact]
        public void SetChangesAndDisposalsFireDependentTriggers()
        {
            var t = world.Triggers;
            t.SetBoolParameter(TriggerBoolParameters.is_hearts_full, true);
            // With the dog value 0, the Or now depends only on set membership.
            t.SetIntParameter(TriggerIntParameters.last_dog_meeting_anim, 0);
            Assert.False(t.IsTriggerReady("rules_and_or"));

            // A set change alone re-evaluates the condition and fires rules_and_or.
            t.AddToSet(TriggerSetParameters.used_interaction_tutorials, "rules");
            Assert.True(t.IsContainedInSet(TriggerSetParameters.used_interaction_tutorials, "rules"));
            Assert.Contains("rules_and_or", ready);

            Assert.False(t.IsTriggerReady("rules_after"));
            // Disposing rules_and_or meets rules_after's TriggerDisposed condition, which fires
            // rules_after.
            t.DisposeTrigger("rules_and_or");
            Assert.True(t.IsTriggerDisposed("rules_and_or"));
            Assert.Contains("rules_after", ready);

            t.RemoveFromSet(TriggerSetParameters.used_interaction_tutorials, "rules");
            Assert.False(t.IsContainedInSet(TriggerSetParameters.used_interaction_tutorials, "rules"));
        }

        [Fact]
        public void FinishedBlockIgnoresEventsUntilReset()
        {
            var t = world.Triggers;
            t.SetBoolParameter(TriggerBoolParameters.defer_new_animal_message, false);
            // The event is sent while the block is FINISHED, with defer false. After the reset the
            // same event readies rules_not, so the block status alone held it back.
            t.ChangeBlockStatus("rules_test", BlockStatus.FINISHED);
            Assert.True(t.IsBlockFinished("rules_test"));
            t.NotifyEventHappened(TriggerEvents.play_on_opened);
            Assert.False(t.IsTriggerReady("rules_not"));

            t.ResetBlock("rules_test");
            Assert.False(t.IsBlockFinished("rules_test"));
            t.NotifyEventHappened(TriggerEvents.play_on_opened);
            Assert.True(t.IsTriggerReady("rules_not"));
        }

        [Fact]
        public void ResetBlockCanBeFinishedAgain()
        {
            var t = world.Triggers;
            t.ChangeBlockStatus("rules_test", BlockStatus.FINISHED);
            t.ResetBlock("rules_test");

            // A reset block accepts FINISHED again; the reset does not leave it unable to finish.
            t.ChangeBlockStatus("rules_test", BlockStatus.FINISHED);
            Assert.True(t.IsBlockFinished("rules_test"));
        }
    }
}
