/*
 * Tracks progress through ordered chains of conditions for triggers built from TriggersDB records.
 * A Trigger works on one condition of its sequence at a time, and conditionsReady is both the
 * count of passed conditions and the index of the current one. Callers pass in events and trigger
 * disposals, and those reach only the current condition. CheckConditions then moves past every
 * condition that is ready in a row, and the trigger becomes READY once all have passed. The nested
 * Condition classes check event counts, disposed trigger keys, or live int, float, bool, string
 * and set parameters read through a shared TriggerParametersGetter, and And, Or and Not combine
 * them into trees.
 */
namespace ValroNex.Triggers
{
    using UnityEngine;
    using FullSerializer;
    using System.Collections.Generic;
    using System.Linq;

    public class Trigger
    {
        /// <summary>
        /// Number of conditions already passed, which is also the index of the condition being
        /// checked now; it is kept between 0 and conditionSequence.Count.
        /// </summary>
        [fsProperty]
        private int conditionsReady;
        /// <summary>
        /// Ordered conditions that must pass one after another; a condition is not checked until
        /// every condition before it has passed.
        /// </summary>
        [fsProperty]
        List<Condition> conditionSequence = new List<Condition>();
        [fsProperty]
        private string key;
        /// <summary>
        /// A trigger starts IN_PROGRESS; progress methods act only in that state, while Reset,
        /// Dispose, ForceReady and the CurrentState setter change it from any state.
        /// </summary>
        [fsProperty]
        private State state = State.IN_PROGRESS;
        [fsProperty]
        private int indexInBlock;
        /// <summary>
        /// Stored so that conditions created later in Init get the same getter; it carries no
        /// fsProperty mark, unlike the progress fields above.
        /// </summary>
        private TriggerParametersGetter parametersGetter;

        public Trigger()
        {
        }

        public enum State { IN_PROGRESS = 0, READY, DISPOSED }

        public State CurrentState
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }

        public bool IsReady
        {
            get
            {
                return state == State.READY;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return state == State.DISPOSED;
            }
        }

        public string Key
        {
            get
            {
                return key;
            }
        }

        /// <summary>
        /// Set only by Init from the database record, not by RestoreProgress.
        /// </summary>
        public bool IsLastTriggerInBlock
        {
            get;
            private set;
        }

        public int IndexInBlock
        {
            get
            {
                return indexInBlock;
            }
        }

        public int ConditionsReady
        {
            get
            {
                return conditionsReady;
            }
        }

        public int ConditionsNumber
        {
            get
            {
                return conditionSequence.Count;
            }
        }

        /// <summary>
        /// Init and SetParametersGetter can be called in either order: Init hands each new
        /// condition the getter stored so far (null if none yet), and a later SetParametersGetter
        /// passes the getter to every condition already built.
        /// </summary>
        public void Init(TriggersDB.Trigger info)
        {
            key = info.key;
            indexInBlock = info.indexInBlock;
            IsLastTriggerInBlock = info.lastInBlock;
            // Conditions are appended, so calling Init twice on one instance doubles the sequence.
            foreach (var condition in info.conditionsSequence)
            {
                var c = Condition.Generate(condition);
                c.SetParameterGetter(parametersGetter);
                conditionSequence.Add(c);
            }
        }

        /// <summary>
        /// Starts at the current condition and passes every ready condition in a row, so several
        /// conditions can pass in one call. Example: with three conditions where the first two are
        /// ready and the third is not, conditionsReady goes from 0 to 2 and the state stays
        /// IN_PROGRESS. It does nothing for an empty sequence or when the trigger is not
        /// IN_PROGRESS.
        /// </summary>
        public void CheckConditions()
        {
            if (state == State.IN_PROGRESS && ConditionsReady < conditionSequence.Count)
            {
                var currentCondition = conditionSequence[ConditionsReady];
                // The state check ends the loop once the last condition passes, so the index is
                // never read past the end of the list.
                while (currentCondition.IsReady() && (state == State.IN_PROGRESS))
                {
                    conditionsReady++;
                    if (ConditionsReady >= conditionSequence.Count)
                    {
                        state = State.READY;
                    }
                    else
                        currentCondition = conditionSequence[ConditionsReady];
                }
            }
        }

        /// <summary>
        /// Returns the trigger to its first condition and clears event counts and disposal flags on
        /// every condition, even from READY or DISPOSED; value conditions have no stored progress
        /// to clear.
        /// </summary>
        public void Reset()
        {
            foreach (var condition in conditionSequence)
            {
                condition.Reset();
            }
            conditionsReady = 0;
            state = State.IN_PROGRESS;
        }

        /// <summary>
        /// Only marks the trigger; conditions and progress are kept, so Reset can bring it back to
        /// IN_PROGRESS.
        /// </summary>
        public void Dispose()
        {
            state = State.DISPOSED;
        }

        /// <summary>
        /// Pushes the getter down to each condition and keeps it for conditions that Init creates
        /// later.
        /// </summary>
        internal void SetParametersGetter(TriggerParametersGetter getter)
        {
            foreach (var condition in conditionSequence)
            {
                condition.SetParameterGetter(getter);
            }
            parametersGetter = getter;
        }

        /// <summary>
        /// Only the current condition receives the event, so events that arrive before a condition
        /// becomes current are not counted for it. Returns true only when this call moved the
        /// trigger out of IN_PROGRESS. Example: an event condition that needs 2 events with 1
        /// already counted gets number 1, becomes ready, the trigger passes it, and if it was the
        /// last condition the method returns true.
        /// </summary>
        public bool NotifyEventHappened(TriggerEvents evtKey, int number = 1)
        {
            var prev = state;
            if (state == State.IN_PROGRESS)
            {
                if (ConditionsReady < conditionSequence.Count)
                {
                    var currentCondition = conditionSequence[ConditionsReady];
                    currentCondition.OnEventHappened(evtKey, number);
                    CheckConditions();
                }
                else
                {
                    // This branch runs when every condition has already passed but the state is
                    // still IN_PROGRESS, for example with an empty sequence, so the trigger turns
                    // READY without checking anything.
                    state = State.READY;
                }
            }
            return prev != state;
        }

        /// <summary>
        /// Works like NotifyEventHappened for disposals: only the current condition hears the key,
        /// so a disposal reported while an earlier condition is current is not recorded by a later
        /// TriggerDisposedCondition.
        /// </summary>
        public bool NotifyTriggerDisposed(string triggerKey)
        {
            var prev = state;
            if (state == State.IN_PROGRESS)
            {
                if (ConditionsReady < conditionSequence.Count)
                {
                    var currentCondition = conditionSequence[ConditionsReady];
                    currentCondition.OnTriggerDisposed(triggerKey);
                    CheckConditions();
                }
                else
                {
                    state = State.READY;
                }
            }
            return prev != state;
        }

        /// <summary>
        /// Skips the current condition whether it is ready or not, and turns READY when it skips
        /// the last one; it does not call CheckConditions, so the next condition is not checked
        /// until the next notification.
        /// </summary>
        public void AdvanceConditionSequence()
        {
            if (state == State.IN_PROGRESS)
            {
                conditionsReady++;
                if (ConditionsReady >= conditionSequence.Count)
                {
                    state = State.READY;
                }
            }
        }
        /// <summary>
        /// Copies saved progress onto a trigger that was already built by Init from current data.
        /// The state is copied as it is.
        /// </summary>
        internal void RestoreProgress(Trigger saved)
        {
            state = saved.state;
            // The index is limited to the current sequence length so it cannot point past the end.
            // Example: saved progress 5 on a sequence that now has 3 conditions gives 3.
            conditionsReady = System.Math.Min(saved.conditionsReady, conditionSequence.Count);
            // Saved condition objects, with their counts and flags, are taken over only when the
            // lengths match; otherwise the freshly built conditions stay and only the index and
            // state are restored.
            if (saved.conditionSequence.Count == conditionSequence.Count)
                conditionSequence = saved.conditionSequence;
        }

        /// <summary>
        /// Sets READY from any state, including DISPOSED, without changing conditionsReady.
        /// </summary>
        public void ForceReady()
        {
            state = State.READY;
        }

        #region Conditions
        /// <summary>
        /// Base of every condition. IsReady is checked by the owning trigger after each
        /// notification, and the two notification hooks are empty by default, so only classes that
        /// override them react to events or disposals.
        /// </summary>
        public abstract class Condition
        {
            public abstract void SetParameterGetter(TriggerParametersGetter getter);

            public abstract bool IsReady();

            public abstract void Reset();

            protected Condition()
            {
            }

            public virtual void OnEventHappened(TriggerEvents eventKey, int number)
            {
            }

            public virtual void OnTriggerDisposed(string triggerkey)
            {
            }

            /// <summary>
            /// And, Or and Not read this flag when they pass events down. It is false here and true
            /// only for EventCondition and TriggerDisposedCondition, plus combinations built on
            /// them.
            /// </summary>
            public virtual bool IsEventBasedCondition
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Builds the concrete condition for the record's Type and recurses through And, Or and
            /// Not children. Any Type not listed here gives null.
            /// </summary>
            public static Condition Generate(TriggersDB.Condition info)
            {
                switch (info.Type)
                {
                    case ConditionType.Event:
                        return new EventCondition(info);
                    case ConditionType.IntValue:
                        return new IntValueCondition(info);
                    case ConditionType.FloatValue:
                        return new FloatValueCondition(info);
                    case ConditionType.BoolValue:
                        return new BoolValueCondition(info);
                    case ConditionType.And:
                        return new AndCondition(info);
                    case ConditionType.Or:
                        return new OrCondition(info);
                    case ConditionType.Not:
                        return new NotCondition(info);
                    case ConditionType.StringValue:
                        return new StringValueCondition(info);
                    case ConditionType.SetValue:
                        return new SetValueCondition(info);
                    case ConditionType.TriggerDisposed:
                        return new TriggerDisposedCondition(info);
                }
                return null;
            }
        }

        /// <summary>
        /// Ready when both children are present and ready; a null child counts as not ready.
        /// </summary>
        public class AndCondition : Condition
        {
            [fsProperty]
            private Condition leftHandCondition;
            [fsProperty]
            private Condition rightHandCondition;
            /// <summary>
            /// When true, an event-based child receives notifications only while its sibling is
            /// event-based or already ready; when false, notifications always reach it.
            /// </summary>
            [fsProperty]
            private bool linkChildren;

            public AndCondition(TriggersDB.Condition info)
            {
                if (info.Type != ConditionType.And)
                    throw new System.InvalidOperationException("Wrong condition info for type " + info.Type);

                leftHandCondition = Condition.Generate(info.LeftHandCondition);
                rightHandCondition = Condition.Generate(info.RightHandCondition);
                linkChildren = info.LinkChildConditions;
            }

            /// <summary>
            /// True only when both children exist and are event-based; a mix of one event child and
            /// one value child counts as a value condition.
            /// </summary>
            public override bool IsEventBasedCondition
            {
                get
                {
                    return (leftHandCondition != null && leftHandCondition.IsEventBasedCondition) && (rightHandCondition != null && rightHandCondition.IsEventBasedCondition);
                }
            }

            public override bool IsReady()
            {
                bool leftReady = leftHandCondition != null && leftHandCondition.IsReady();
                bool rightReady = rightHandCondition != null && rightHandCondition.IsReady();
                return leftReady && rightReady;
            }

            public override void Reset()
            {
                if (leftHandCondition != null)
                    leftHandCondition.Reset();
                if (rightHandCondition != null)
                    rightHandCondition.Reset();
            }

            /// <summary>
            /// Example with linkChildren on: left is an EventCondition and right an
            /// IntValueCondition. Events reach the left child only while the int comparison holds,
            /// so events that arrive before the int value matches are not counted.
            /// </summary>
            public override void OnEventHappened(TriggerEvents eventKey, int number)
            {
                if (leftHandCondition != null && leftHandCondition.IsEventBasedCondition)
                {
                    // The sibling counts as passed when it is event-based itself or already ready,
                    // so two linked event children always receive events together.
                    var rightReady = rightHandCondition.IsEventBasedCondition || rightHandCondition.IsReady();
                    if ((linkChildren && rightReady == true) || linkChildren == false)
                    {
                        leftHandCondition.OnEventHappened(eventKey, number);
                    }
                }
                if (rightHandCondition != null && rightHandCondition.IsEventBasedCondition)
                {
                    var leftReady = leftHandCondition.IsEventBasedCondition || leftHandCondition.IsReady();
                    if ((linkChildren && leftReady == true) || linkChildren == false)
                    {
                        rightHandCondition.OnEventHappened(eventKey, number);
                    }
                }
            }

            /// <summary>
            /// The same gating as for events, applied to disposal notices so a linked
            /// TriggerDisposedCondition records a disposal only once its sibling allows it.
            /// </summary>
            public override void OnTriggerDisposed(string triggerKey)
            {
                if (leftHandCondition != null && leftHandCondition.IsEventBasedCondition)
                {
                    var rightReady = rightHandCondition.IsEventBasedCondition || rightHandCondition.IsReady();
                    if ((linkChildren && rightReady == true) || linkChildren == false)
                    {
                        leftHandCondition.OnTriggerDisposed(triggerKey);
                    }
                }
                if (rightHandCondition != null && rightHandCondition.IsEventBasedCondition)
                {
                    var leftReady = leftHandCondition.IsEventBasedCondition || leftHandCondition.IsReady();
                    if ((linkChildren && leftReady == true) || linkChildren == false)
                    {
                        rightHandCondition.OnTriggerDisposed(triggerKey);
                    }
                }
            }


            public override void SetParameterGetter(TriggerParametersGetter getter)
            {
                if (leftHandCondition != null)
                    leftHandCondition.SetParameterGetter(getter);
                if (rightHandCondition != null)
                    rightHandCondition.SetParameterGetter(getter);
            }
        }
        /// <summary>
        /// Ready when at least one child is present and ready. Notifications are gated by
        /// linkChildren in the same way as in AndCondition.
        /// </summary>
        public class OrCondition : Condition
        {
            [fsProperty]
            private Condition leftHandCondition;
            [fsProperty]
            private Condition rightHandCondition;
            [fsProperty]
            private bool linkChildren;

            public OrCondition(TriggersDB.Condition info)
            {
                if (info.Type != ConditionType.Or)
                    throw new System.InvalidOperationException("Wrong condition info for type " + info.Type);

                leftHandCondition = Condition.Generate(info.LeftHandCondition);
                rightHandCondition = Condition.Generate(info.RightHandCondition);
                linkChildren = info.LinkChildConditions;
            }

            /// <summary>
            /// Needs both children to be event-based, the same rule as in AndCondition, even though
            /// either child alone can make this condition ready.
            /// </summary>
            public override bool IsEventBasedCondition
            {
                get
                {
                    return (leftHandCondition != null && leftHandCondition.IsEventBasedCondition) && (rightHandCondition != null && rightHandCondition.IsEventBasedCondition);
                }
            }

            /// <summary>
            /// A null child counts as not ready, so an Or with one null child is ready exactly when
            /// the other child is.
            /// </summary>
            public override bool IsReady()
            {
                bool leftReady = leftHandCondition != null && leftHandCondition.IsReady();
                bool rightReady = rightHandCondition != null && rightHandCondition.IsReady();
                return leftReady || rightReady;
            }

            public override void Reset()
            {
                if (leftHandCondition != null)
                    leftHandCondition.Reset();
                if (rightHandCondition != null)
                    rightHandCondition.Reset();
            }

            /// <summary>
            /// With linkChildren on, an event child whose sibling is a value condition not yet
            /// ready receives nothing, so this branch can only become ready through the value child
            /// until that value holds.
            /// </summary>
            public override void OnEventHappened(TriggerEvents eventKey, int number)
            {
                if (leftHandCondition != null && leftHandCondition.IsEventBasedCondition)
                {
                    var rightReady = rightHandCondition.IsEventBasedCondition || rightHandCondition.IsReady();
                    if ((linkChildren && rightReady == true) || linkChildren == false)
                    {
                        leftHandCondition.OnEventHappened(eventKey, number);
                    }
                }
                if (rightHandCondition != null && rightHandCondition.IsEventBasedCondition)
                {
                    var leftReady = leftHandCondition.IsEventBasedCondition || leftHandCondition.IsReady();
                    if ((linkChildren && leftReady == true) || linkChildren == false)
                    {
                        rightHandCondition.OnEventHappened(eventKey, number);
                    }
                }
            }

            public override void OnTriggerDisposed(string triggerKey)
            {
                if (leftHandCondition != null && leftHandCondition.IsEventBasedCondition)
                {
                    var rightReady = rightHandCondition.IsEventBasedCondition || rightHandCondition.IsReady();
                    if ((linkChildren && rightReady == true) || linkChildren == false)
                    {
                        leftHandCondition.OnTriggerDisposed(triggerKey);
                    }
                }
                if (rightHandCondition != null && rightHandCondition.IsEventBasedCondition)
                {
                    var leftReady = leftHandCondition.IsEventBasedCondition || leftHandCondition.IsReady();
                    if ((linkChildren && leftReady == true) || linkChildren == false)
                    {
                        rightHandCondition.OnTriggerDisposed(triggerKey);
                    }
                }
            }

            public override void SetParameterGetter(TriggerParametersGetter getter)
            {
                if (leftHandCondition != null)
                    leftHandCondition.SetParameterGetter(getter);
                if (rightHandCondition != null)
                    rightHandCondition.SetParameterGetter(getter);
            }
        }
        /// <summary>
        /// Inverts one nested condition, which is built from the record's LeftHandCondition.
        /// </summary>
        public class NotCondition : Condition
        {
            [fsProperty]
            Condition nestedCondition;

            public NotCondition(TriggersDB.Condition info)
            {
                if (info.Type != ConditionType.Not)
                    throw new System.InvalidOperationException("Wrong condition info for type " + info.Type);

                nestedCondition = Condition.Generate(info.LeftHandCondition);
            }

            public override bool IsEventBasedCondition
            {
                get
                {
                    return nestedCondition != null && nestedCondition.IsEventBasedCondition;
                }
            }

            /// <summary>
            /// A missing nested condition counts as not ready, so the Not is then ready. Example:
            /// over an EventCondition that needs 1 event and has 0, the Not is ready at once and a
            /// trigger would pass it as soon as it is checked.
            /// </summary>
            public override bool IsReady()
            {
                bool ready = nestedCondition != null && nestedCondition.IsReady();
                return !ready;
            }

            public override void Reset()
            {
                if(nestedCondition != null)
                    nestedCondition.Reset();
            }

            /// <summary>
            /// Passes notifications straight through with no gating, since there is no sibling to
            /// wait on.
            /// </summary>
            public override void OnEventHappened(TriggerEvents eventKey, int number)
            {
                if (nestedCondition != null)
                    nestedCondition.OnEventHappened(eventKey, number);
            }
            public override void OnTriggerDisposed(string triggerKey)
            {
                if (nestedCondition != null)
                    nestedCondition.OnTriggerDisposed(triggerKey);
            }

            public override void SetParameterGetter(TriggerParametersGetter getter)
            {
                if(nestedCondition != null)
                    nestedCondition.SetParameterGetter(getter);
            }
        }

        /// <summary>
        /// Counts occurrences of one event key and is ready once the count reaches
        /// neededForReadiness. The count is the only state that Reset clears.
        /// </summary>
        [System.Serializable]
        public class EventCondition : Condition
        {
            /// <summary>
            /// Running total of the numbers received for the matching key; it only grows until
            /// Reset.
            /// </summary>
            [SerializeField, fsProperty]
            private int value;
            [SerializeField, fsProperty]
            private TriggerEvents eventKey;
            [SerializeField, fsProperty]
            private int neededForReadiness;

            public EventCondition(TriggersDB.Condition info)
            {
                if (info.Type != ConditionType.Event)
                    throw new System.InvalidOperationException("Wrong condition info for type " + info.Type);

                // The record's ValueKey must match a TriggerEvents name, otherwise Enum.Parse
                // throws and the condition is not built.
                eventKey = (TriggerEvents)System.Enum.Parse(typeof(TriggerEvents), info.ValueKey);
                neededForReadiness = info.NeededForReadiness;
                this.value = 0;
            }

            public override bool IsEventBasedCondition
            {
                get
                {
                    return true;
                }
            }

            public TriggerEvents Key
            {
                get
                {
                    return eventKey;
                }
            }

            /// <summary>
            /// With neededForReadiness at 0 or below, the condition is ready before any event
            /// arrives.
            /// </summary>
            public override bool IsReady()
            {
                return value >= neededForReadiness;
            }

            public override void Reset()
            {
                value = 0;
            }

            /// <summary>
            /// Adds the given number, not one, so a single notification can complete the count.
            /// Example: needing 5 with 3 counted, an event with number 2 makes it ready.
            /// </summary>
            public override void OnEventHappened(TriggerEvents eventKey, int number)
            {
                if (eventKey.Equals(this.eventKey))
                {
                    value += number;
                }
            }

            public override void SetParameterGetter(TriggerParametersGetter getter)
            {
                
            }
        }

        /// <summary>
        /// Compares a live int parameter with either a fixed number or a second int parameter,
        /// reading both from the getter each time IsReady is called.
        /// </summary>
        [System.Serializable]
        public class IntValueCondition : Condition
        {
            [SerializeField]
            ComparisonType comparisonType;
            [SerializeField]
            TriggerIntParameters valueKey;
            [SerializeField]
            int targetValue;
            /// <summary>
            /// Set only when the record's IntValue is int.MaxValue and its StringValue names a
            /// TriggerIntParameters member; any other IntValue keeps the fixed targetValue as the
            /// target.
            /// </summary>
            [SerializeField]
            TriggerIntParameters? targetValueKey;
            TriggerParametersGetter parametersGetter;

            public IntValueCondition(TriggersDB.Condition info)
            {
                if (info.Type != ConditionType.IntValue)
                    throw new System.InvalidOperationException("Wrong condition info for type " + info.Type);

                var key = (TriggerIntParameters)System.Enum.Parse(typeof(TriggerIntParameters), info.ValueKey);
                TriggerIntParameters? compKey = null;
                // Enum.IsDefined with a string matches member names exactly, so a StringValue that
                // is not a parameter name leaves compKey null.
                if (System.Enum.IsDefined(typeof(TriggerIntParameters), info.StringValue))
                    compKey = (TriggerIntParameters)System.Enum.Parse(typeof(TriggerIntParameters), info.StringValue);
                else
                    compKey = null;
                valueKey = key;
                comparisonType = info.Comparison;
                targetValue = info.IntValue;
                // Example: IntValue int.MaxValue with StringValue naming a parameter compares
                // against that parameter's value; IntValue 10 compares against 10 whatever
                // StringValue holds.
                targetValueKey = (info.IntValue == int.MaxValue) ? compKey : null;
            }

            public TriggerIntParameters Key
            {
                get
                {
                    return valueKey;
                }
            }

            /// <summary>
            /// Needs SetParameterGetter to have been called first, because both values are read
            /// through parametersGetter.
            /// </summary>
            public override bool IsReady()
            {
                int? value = parametersGetter.GetIntParameter(valueKey);
                // Chooses between the fixed target and the second parameter's live value, which
                // may be missing.
                int? target = (!targetValueKey.HasValue)? (int?)targetValue : parametersGetter.GetIntParameter(targetValueKey.Value);
                // A missing value or target makes every comparison type, NotEquals included,
                // return false.
                if (!value.HasValue)
                    return false;
                if (!target.HasValue)
                    return false;

                // Example: value 7 and target 5 give true for More, MoreOrEqual and NotEquals, and
                // false for the rest. A comparison type not listed returns false.
                switch (comparisonType)
                {
                    case ComparisonType.Equals:
                        return (value == target) && (value.HasValue == target.HasValue);
                    case ComparisonType.NotEquals:
                        return (value != target) || (value.HasValue ^ target.HasValue);
                    case ComparisonType.Less:
                        return (value.HasValue && target.HasValue && value < target);
                    case ComparisonType.More:
                        return (value.HasValue && target.HasValue && value > target);
                    case ComparisonType.MoreOrEqual:
                        return (value.HasValue && target.HasValue && value >= target);
                    case ComparisonType.LessOrEqual:
                        return (value.HasValue && target.HasValue && value <= target);
                }
                return false;
            }

            /// <summary>
            /// Nothing to clear, because readiness is worked out again from live parameters on each
            /// call.
            /// </summary>
            public override void Reset()
            {
                
            }

            public override void SetParameterGetter(TriggerParametersGetter getter)
            {
                parametersGetter = getter;
            }
        }

        /// <summary>
        /// Compares a live string parameter with a literal or with another string parameter, and
        /// supports only Equals and NotEquals.
        /// </summary>
        [System.Serializable]
        public class StringValueCondition : Condition
        {
            [SerializeField]
            ComparisonType comparisonType;
            [SerializeField]
            TriggerStringParameters valueKey;
            [SerializeField]
            string targetValue;
            [SerializeField]
            TriggerStringParameters? targetValueKey;
            TriggerParametersGetter parametersGetter;

            public StringValueCondition(TriggersDB.Condition info)
            {
                if (info.Type != ConditionType.StringValue)
                    throw new System.InvalidOperationException("Wrong condition info for type " + info.Type);

                var key = (TriggerStringParameters)System.Enum.Parse(typeof(TriggerStringParameters), info.ValueKey);
                valueKey = key;
                comparisonType = info.Comparison;
                // StringValue serves as the literal target unless it also names a
                // TriggerStringParameters member.
                targetValue = info.StringValue;

                // When the literal equals a parameter name, that parameter's live value replaces
                // the literal as the target.
                if (System.Enum.IsDefined(typeof(TriggerStringParameters), targetValue))
                    targetValueKey = (TriggerStringParameters)System.Enum.Parse(typeof(TriggerStringParameters), targetValue);
                else
                    targetValueKey = null;
            }

            public TriggerStringParameters Key
            {
                get
                {
                    return valueKey;
                }
            }

            /// <summary>
            /// Unlike the int and float checks, a missing value is not rejected first, so Equals is
            /// true when both strings are null and NotEquals is true when only one is.
            /// </summary>
            public override bool IsReady()
            {
                string value = parametersGetter.GetStringValue(valueKey);
                string target = (!targetValueKey.HasValue) ? targetValue : parametersGetter.GetStringValue(targetValueKey.Value);

                // The == and != operators on strings compare text ordinally. Less, More and the
                // other ordering types fall through to false.
                switch (comparisonType)
                {
                    case ComparisonType.Equals:
                        return value == target;
                    case ComparisonType.NotEquals:
                        return value != target;
                }
                return false;
            }

            public override void Reset()
            {

            }

            public override void SetParameterGetter(TriggerParametersGetter getter)
            {
                parametersGetter = getter;
            }
        }
        
        /// <summary>
        /// Checks through the getter whether the record's string is a member of the chosen set
        /// parameter. Equals means contained, NotEquals means not contained, and any other
        /// comparison gives false.
        /// </summary>
        [System.Serializable]
        public class SetValueCondition : Condition
        {
            [SerializeField]
            ComparisonType comparisonType;
            [SerializeField]
            string value;
            [SerializeField]
            TriggerSetParameters setKey;
            TriggerParametersGetter parametersGetter;

            public SetValueCondition(TriggersDB.Condition info)
            {
                if (info.Type != ConditionType.SetValue)
                    throw new System.InvalidOperationException("Wrong condition info for type " + info.Type);

                value = info.StringValue;
                comparisonType = info.Comparison;
                setKey = (TriggerSetParameters)System.Enum.Parse(typeof(TriggerSetParameters), info.ValueKey);
            }

            public TriggerSetParameters Key
            {
                get
                {
                    return setKey;
                }
            }
            
            public override bool IsReady()
            {
                switch (comparisonType)
                {
                    case ComparisonType.Equals:
                        return parametersGetter.IsContainedInSet(setKey, value);
                    case ComparisonType.NotEquals:
                        return !parametersGetter.IsContainedInSet(setKey, value);
                }

                return false;
            }

            /// <summary>
            /// Nothing to clear, because membership is checked again on every call.
            /// </summary>
            public override void Reset()
            {

            }

            public override void SetParameterGetter(TriggerParametersGetter getter)
            {
                parametersGetter = getter;
            }
        }

        /// <summary>
        /// Compares a live float parameter with a fixed number or with another float parameter.
        /// </summary>
        [System.Serializable]
        public class FloatValueCondition : Condition
        {
            [SerializeField]
            ComparisonType comparisonType;
            [SerializeField]
            TriggerFloatParameters valueKey;
            [SerializeField]
            float floatValue;
            TriggerParametersGetter parametersGetter;
            TriggerFloatParameters? targetValueKey;

            public FloatValueCondition(TriggersDB.Condition info)
            {
                if (info.Type != ConditionType.FloatValue)
                    throw new System.InvalidOperationException("Wrong condition info for type " + info.Type);

                var key = (TriggerFloatParameters)System.Enum.Parse(typeof(TriggerFloatParameters), info.ValueKey);
                valueKey = key;
                comparisonType = info.Comparison;
                floatValue = info.FloatValue;

                // Unlike IntValueCondition, any StringValue that names a TriggerFloatParameters
                // member switches the target to that parameter, whatever FloatValue holds.
                if (System.Enum.IsDefined(typeof(TriggerFloatParameters), info.StringValue))
                    targetValueKey = (TriggerFloatParameters)System.Enum.Parse(typeof(TriggerFloatParameters), info.StringValue);
                else
                    targetValueKey = null;
            }

            public TriggerFloatParameters Key
            {
                get
                {
                    return valueKey;
                }
            }

            /// <summary>
            /// A missing value or target makes every comparison false, as in the int check; Equals
            /// and NotEquals compare the floats exactly, with no tolerance.
            /// </summary>
            public override bool IsReady()
            {
                float? value = parametersGetter.GetFloatValue(valueKey);
                // The fixed floatValue converts implicitly to a float? that always has a value.
                float? target = (!targetValueKey.HasValue) ? floatValue : parametersGetter.GetFloatValue(targetValueKey.Value);
                if (!value.HasValue)
                    return false;
                if (!target.HasValue)
                    return false;

                switch (comparisonType)
                {
                    case ComparisonType.Equals:
                        return (value == target) && (value.HasValue == target.HasValue);
                    case ComparisonType.NotEquals:
                        return (value != target) || (value.HasValue ^ target.HasValue);
                    case ComparisonType.Less:
                        return (value.HasValue && target.HasValue && value < target);
                    case ComparisonType.More:
                        return (value.HasValue && target.HasValue && value > target);
                    case ComparisonType.MoreOrEqual:
                        return (value.HasValue && target.HasValue && value >= target);
                    case ComparisonType.LessOrEqual:
                        return (value.HasValue && target.HasValue && value <= target);
                }
                return false;
            }

            public override void Reset()
            {

            }

            public override void SetParameterGetter(TriggerParametersGetter getter)
            {
                parametersGetter = getter;
            }
        }

        /// <summary>
        /// Compares a live bool parameter with the fixed boolValue from the record.
        /// </summary>
        [System.Serializable]
        public class BoolValueCondition : Condition
        {
            [SerializeField]
            ComparisonType comparisonType;
            [SerializeField]
            TriggerBoolParameters valueKey;
            [SerializeField]
            bool boolValue;
            TriggerParametersGetter parametersGetter;
            string targetValueKey;

            public BoolValueCondition(TriggersDB.Condition info)
            {
                if (info.Type != ConditionType.BoolValue)
                    throw new System.InvalidOperationException("Wrong condition info for type " + info.Type);

                var key = (TriggerBoolParameters)System.Enum.Parse(typeof(TriggerBoolParameters), info.ValueKey);
                valueKey = key;
                comparisonType = info.Comparison;
                boolValue = info.BoolValue;
                targetValueKey = null;
            }
            
            public TriggerBoolParameters Key
            {
                get
                {
                    return valueKey;
                }
            }
            
            /// <summary>
            /// A missing parameter value is handled on purpose here instead of returning false for
            /// every comparison type.
            /// </summary>
            public override bool IsReady()
            {
                bool? value = parametersGetter.GetBoolValue(valueKey);
                bool target = boolValue;
                switch (comparisonType)
                {
                    // Ready only when the parameter exists and matches. Example: a missing value
                    // with target true gives false.
                    case ComparisonType.Equals:
                        return (value == target) && (value.HasValue);
                    // Ready when the value differs or is missing. Example: a missing value with
                    // target false still gives true.
                    case ComparisonType.NotEquals:
                        return (value != target) || (!value.HasValue);
                }
                return false;
            }

            public override void Reset()
            {

            }

            public override void SetParameterGetter(TriggerParametersGetter getter)
            {
                parametersGetter = getter;
            }
        }

        /// <summary>
        /// Becomes ready once a trigger whose key equals ValueKey is reported disposed, and stays
        /// ready until Reset.
        /// </summary>
        [System.Serializable]
        public class TriggerDisposedCondition : Condition
        {
            [SerializeField]
            string valueKey;
            /// <summary>
            /// Latched flag that only OnTriggerDisposed sets and only Reset clears.
            /// </summary>
            [SerializeField]
            bool isReady;

            public TriggerDisposedCondition(TriggersDB.Condition info)
            {
                if (info.Type != ConditionType.TriggerDisposed)
                    throw new System.InvalidOperationException("Wrong condition info for type " + info.Type);

                valueKey = info.ValueKey;
            }

            public override bool IsEventBasedCondition
            {
                get
                {
                    return true;
                }
            }

            public string Key
            {
                get
                {
                    return valueKey;
                }
            }
            public override bool IsReady()
            {
                return isReady;
            }

            public override void Reset()
            {
                isReady = false;
            }

            /// <summary>
            /// The key is matched exactly, case included, and the flag is never cleared here, so
            /// later notices with other keys cannot undo it.
            /// </summary>
            public override void OnTriggerDisposed(string triggerkey)
            {
                if(triggerkey.Equals(valueKey))
                {
                    isReady = true;
                }
            }

            public override void SetParameterGetter(TriggerParametersGetter getter)
            {
                
            }
        }
        #endregion
    }
}
