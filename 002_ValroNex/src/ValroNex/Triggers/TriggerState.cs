/*
 * Holds a set of trigger blocks built from TriggersDB models and routes game changes to the
 * triggers inside them. Each Block indexes which of its triggers depend on which event, parameter
 * or other trigger by walking their condition trees during Init. Callers pass changes to a block
 * through its On... methods, and the block reports triggers that have just become ready through
 * the TriggersReady callback. TriggerState adds blocks, then builds a trigger-key to block-key
 * index with GenerateTriggerToBlockDictionary. Lookups by trigger key only succeed after that
 * index has been built.
 */
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

namespace ValroNex.Triggers
{
    public class TriggerState
    {
        /// <summary>
        /// Maps each trigger key to the key of the block that owns it. It is filled only by
        /// GenerateTriggerToBlockDictionary, so GetTrigger, GetBlock and ContainsTrigger return
        /// null or false for blocks added after the last call.
        /// </summary>
        Dictionary<string, string> triggerToBlock = new Dictionary<string, string>();
        public Dictionary<string, Block> blocks = new Dictionary<string, Block>();
        /// <summary>
        /// Current parameter values, one map per value type; setValues keeps a list of strings for
        /// each set parameter.
        /// </summary>
        public Dictionary<TriggerIntParameters, int> intValues = new Dictionary<TriggerIntParameters, int>();
        public Dictionary<TriggerFloatParameters, float> floatValues = new Dictionary<TriggerFloatParameters, float>();
        public Dictionary<TriggerStringParameters, string> stringValues = new Dictionary<TriggerStringParameters, string>();
        public Dictionary<TriggerBoolParameters, bool> boolValues = new Dictionary<TriggerBoolParameters, bool>();
        public Dictionary<TriggerSetParameters, List<string>> setValues = new Dictionary<TriggerSetParameters, List<string>>();
        /// <summary>
        /// Returns null instead of throwing when no block has this key.
        /// </summary>
        public Block this[string key] => blocks.ContainsKey(key) ? blocks[key] : null;

        string GetBlockKeyByTriggerKey(string key) => triggerToBlock.ContainsKey(key) ? triggerToBlock[key] : null;

        /// <summary>
        /// Takes two lookups: trigger key to block key, then the block's own indexer. Returns null
        /// if the trigger is not indexed.
        /// </summary>
        public Trigger GetTrigger(string key)
        {
            var blockKey = GetBlockKeyByTriggerKey(key);
            return blockKey == null ? null : blocks[blockKey][key];
        }

        /// <summary>
        /// Finds the block that owns the given trigger key, not a block by its own key; use the
        /// indexer for that.
        /// </summary>
        public Block GetBlock(string key)
        {
            var blockKey = GetBlockKeyByTriggerKey(key);
            return blockKey == null ? null : blocks[blockKey];
        }

        /// <summary>
        /// Also asks the block itself, so a stale index entry for a trigger no longer in its block
        /// gives false.
        /// </summary>
        public bool ContainsTrigger(string key)
        {
            var blockKey = triggerToBlock.ContainsKey(key) ? triggerToBlock[key] : null;
            return blockKey != null ? blocks[blockKey].Contains(key) : false;
        }

        public IEnumerable<Block> Values => blocks.Values;

        /// <summary>
        /// If the key is already present, the new block is dropped and the first one is kept.
        /// </summary>
        public void AddBlock(Block block)
        {
            if (!blocks.ContainsKey(block.Key))
                blocks.Add(block.Key, block);
        }

        /// <summary>
        /// Entries are overwritten, not cleared. If two blocks hold the same trigger key, the block
        /// enumerated last wins. Entries for triggers that have gone stay in the map.
        /// </summary>
        public void GenerateTriggerToBlockDictionary()
        {
            foreach(var block in blocks.Values)
            {
                foreach(var trigger in block.TriggerKeys)
                {
                    triggerToBlock[trigger] = block.Key;
                }
            }
        }

        /// <summary>
        /// A group of triggers with a shared status. It keeps listener maps from each dependency to
        /// the keys of the triggers that wait on it.
        /// </summary>
        public class Block
        {
            public Block(TriggersDB.TriggerBlock model)
            {
                IsActive = model.isActive;
                // Starts as ACTIVE or NOT_STARTED from the model. Init then works out IsActive
                // again, which also takes any FINISHED or INACTIVE status into account.
                blockStatus = model.isActive ? BlockStatus.ACTIVE : BlockStatus.NOT_STARTED;
                Key = model.key;
                IsDynamic = model.isDynamic;
                BlockIndex = model.index;

                Init(model);
            }

            /// <summary>
            /// Leaves the model-derived properties at their defaults; only Init fills the triggers
            /// and listeners.
            /// </summary>
            Block()
            {
            }

            public bool IsActive { get; private set; }
            public string Key { get; private set; }
            public int BlockIndex { get; private set; }
            public bool IsDynamic { get; private set; }

            /// <summary>
            /// Serialized by FullSerializer, so on the next Init it can hold saved triggers whose
            /// progress gets restored.
            /// </summary>
            [fsProperty]
            Dictionary<string, Trigger> triggers = new Dictionary<string, Trigger>();
            [SerializeField]
            int blockProgress;
            [SerializeField]
            BlockStatus blockStatus = BlockStatus.NOT_STARTED;
            /// <summary>
            /// The trigger marked IsLastTriggerInBlock. Once it is disposed, the block turns itself
            /// inactive.
            /// </summary>
            Trigger lastTrigger;
            public Trigger this[string key] => triggers.ContainsKey(key) ? triggers[key] : null;
            public IEnumerable<string> TriggerKeys => triggers.Keys;
            public int TriggerCount => triggers.Count;

            /// <summary>
            /// Each map links a dependency to the set of trigger keys whose conditions name it. The
            /// HashSet keeps a key from being stored twice for one dependency.
            /// </summary>
            Dictionary<TriggerEvents, HashSet<string>> eventListeners = new Dictionary<TriggerEvents, HashSet<string>>();
            Dictionary<TriggerIntParameters, HashSet<string>> intListeners = new Dictionary<TriggerIntParameters, HashSet<string>>();
            Dictionary<TriggerFloatParameters, HashSet<string>> floatListeners = new Dictionary<TriggerFloatParameters, HashSet<string>>();
            Dictionary<TriggerBoolParameters, HashSet<string>> boolListeners = new Dictionary<TriggerBoolParameters, HashSet<string>>();
            Dictionary<TriggerStringParameters, HashSet<string>> stringListeners = new Dictionary<TriggerStringParameters, HashSet<string>>();
            Dictionary<TriggerSetParameters, HashSet<string>> setListeners = new Dictionary<TriggerSetParameters, HashSet<string>>();
            Dictionary<string, HashSet<string>> disposeListeners = new Dictionary<string, HashSet<string>>();

            /// <summary>
            /// Starts as a no-op so Invoke can be called with no subscriber. Init resets it, which
            /// removes earlier subscribers, so subscribe after Init.
            /// </summary>
            [System.NonSerialized]
            public System.Action<IEnumerable<string>> TriggersReady = (a) => { };

            /// <summary>
            /// Rebuilds the triggers from the model in model order. Any trigger already held under
            /// the same key passes its progress to the new one. Saved triggers missing from the
            /// model are dropped. A key repeated in the model makes Add throw.
            /// </summary>
            public void Init(TriggersDB.TriggerBlock model)
            {
                // The current map becomes the source of saved progress before it is replaced.
                var savedTriggers = triggers ?? new Dictionary<string, Trigger>();
                triggers = new Dictionary<string, Trigger>();
                TriggersReady = (a) => { };

                foreach (var triggerModel in model.triggers)
                {
                    var trigger = new Trigger();
                    trigger.Init(triggerModel);
                    Trigger savedTrigger;
                    if (savedTriggers.TryGetValue(trigger.Key, out savedTrigger))
                        trigger.RestoreProgress(savedTrigger);
                    triggers.Add(trigger.Key, trigger);
                    // If several triggers carry the flag, the last one in model order wins.
                    if (trigger.IsLastTriggerInBlock)
                        lastTrigger = trigger;
                }

                // Any listener map that is null is recreated first so CollectDependencies can add
                // to it. Existing entries are not cleared.
                InitListenersDictionaryIfNeeded();
                // A second pass, run after every trigger has been created.
                foreach (var triggerModel in model.triggers)
                {
                    CollectDependencies(triggerModel);
                }

                // Example: if model.isActive is true but the saved blockStatus is FINISHED,
                // IsActive ends up false.
                IsActive = model.isActive && blockStatus != BlockStatus.FINISHED && blockStatus != BlockStatus.INACTIVE;
            }

            public BlockStatus Status => blockStatus;

            void InitListenersDictionaryIfNeeded()
            {
                if (eventListeners == null)
                    eventListeners = new Dictionary<TriggerEvents, HashSet<string>>();
                if (intListeners == null)
                    intListeners = new Dictionary<TriggerIntParameters, HashSet<string>>();
                if (floatListeners == null)
                    floatListeners = new Dictionary<TriggerFloatParameters, HashSet<string>>();
                if (stringListeners == null)
                    stringListeners = new Dictionary<TriggerStringParameters, HashSet<string>>();
                if (boolListeners == null)
                    boolListeners = new Dictionary<TriggerBoolParameters, HashSet<string>>();
                if (setListeners == null)
                    setListeners = new Dictionary<TriggerSetParameters, HashSet<string>>();
                if (disposeListeners == null)
                    disposeListeners = new Dictionary<string, HashSet<string>>();
            }

            /// <summary>
            /// Handles one condition at a time from the trigger's conditionsSequence. For each, it
            /// collects dependencies of all seven kinds and registers the trigger key as a listener
            /// of each.
            /// </summary>
            void CollectDependencies(TriggersDB.Trigger triggerModel)
            {
                var events = new List<TriggerEvents>();
                var ints = new List<TriggerIntParameters>();
                var floats = new List<TriggerFloatParameters>();
                var strings = new List<TriggerStringParameters>();
                var bools = new List<TriggerBoolParameters>();
                var sets = new List<TriggerSetParameters>();
                // This local list shadows the triggers field. It collects trigger keys named by
                // TriggerDisposed conditions.
                var triggers = new List<string>();

                foreach (var condition in triggerModel.conditionsSequence)
                {
                    // The lists are reused, so they are emptied for each condition in the
                    // sequence.
                    events.Clear();
                    ints.Clear();
                    floats.Clear();
                    strings.Clear();
                    bools.Clear();
                    sets.Clear();
                    triggers.Clear();

                    // Each call keeps only the conditions whose kind matches the list's element
                    // type. One condition tree is therefore walked seven times.
                    GetDependencies(condition, events);
                    GetDependencies(condition, ints);
                    GetDependencies(condition, floats);
                    GetDependencies(condition, strings);
                    GetDependencies(condition, bools);
                    GetDependencies(condition, sets);
                    GetDependencies(condition, triggers);

                    AddToListeners(events, eventListeners, triggerModel.key);
                    AddToListeners(ints, intListeners, triggerModel.key);
                    AddToListeners(floats, floatListeners, triggerModel.key);
                    AddToListeners(strings, stringListeners, triggerModel.key);
                    AddToListeners(bools, boolListeners, triggerModel.key);
                    AddToListeners(sets, setListeners, triggerModel.key);
                    AddToListeners(triggers, disposeListeners, triggerModel.key);
                }
            }

            /// <summary>
            /// Creates the set for a dependency the first time it is seen, then adds the trigger
            /// key.
            /// </summary>
            void AddToListeners<T>(List<T> dependencies, Dictionary<T, HashSet<string>> listeners, string key)
            {
                foreach (var dependency in dependencies)
                {
                    if (!listeners.ContainsKey(dependency))
                        listeners.Add(dependency, new HashSet<string>());
                    listeners[dependency].Add(key);
                }
            }

            /// <summary>
            /// Walks a condition tree recursively and appends the ValueKey of each leaf whose type
            /// matches T. Example: And(Event "X", Not(TriggerDisposed "t1")) gives ["X"] for
            /// TriggerEvents and ["t1"] for string.
            /// </summary>
            void GetDependencies<T>(TriggersDB.Condition condition, List<T> dependencies)
            {
                // Null children end the recursion, so a Not with only one side set is handled.
                if (condition == null || condition.Type == ConditionType.Undefined)
                    return;
                switch (condition.Type)
                {
                    case ConditionType.Event:
                        if (typeof(T) == typeof(TriggerEvents))
                            dependencies.Add((T)System.Enum.Parse(typeof(T), condition.ValueKey));
                        break;
                    case ConditionType.IntValue:
                        if (typeof(T) == typeof(TriggerIntParameters))
                            dependencies.Add((T)System.Enum.Parse(typeof(T), condition.ValueKey));
                        break;
                    case ConditionType.FloatValue:
                        if (typeof(T) == typeof(TriggerFloatParameters))
                            dependencies.Add((T)System.Enum.Parse(typeof(T), condition.ValueKey));
                        break;
                    case ConditionType.StringValue:
                        if (typeof(T) == typeof(TriggerStringParameters))
                            dependencies.Add((T)System.Enum.Parse(typeof(T), condition.ValueKey));
                        break;
                    case ConditionType.BoolValue:
                        if (typeof(T) == typeof(TriggerBoolParameters))
                            dependencies.Add((T)System.Enum.Parse(typeof(T), condition.ValueKey));
                        break;
                    case ConditionType.SetValue:
                        if (typeof(T) == typeof(TriggerSetParameters))
                            dependencies.Add((T)System.Enum.Parse(typeof(T), condition.ValueKey));
                        break;
                    // Only the string list matches here, because the string-parameter list uses
                    // TriggerStringParameters.
                    case ConditionType.TriggerDisposed:
                        if (typeof(T) == typeof(string))
                            dependencies.Add((T)((object)condition.ValueKey));
                        break;
                    // Both children are walked for all three operators, so a dependency under Not
                    // still registers a listener.
                    case ConditionType.And:
                    case ConditionType.Or:
                    case ConditionType.Not:
                        GetDependencies(condition.LeftHandCondition, dependencies);
                        GetDependencies(condition.RightHandCondition, dependencies);
                        break;
                }
            }

            internal bool Contains(string key) => triggers.ContainsKey(key);

            /// <summary>
            /// Sends the event to every trigger, not just the listeners. It returns true if any
            /// trigger reports a change or the block has just deactivated.
            /// </summary>
            public bool OnEventHappened(TriggerEvents eventKey, int number = 1)
            {
                var result = false;
                var newConditionsChecked = new List<string>();
                // An inactive block skips the notify step but still invokes TriggersReady, with an
                // empty list.
                if (IsActive)
                {
                    foreach (var trigger in triggers.Values)
                    {
                        var wasReady = trigger.IsReady;
                        var changed = trigger.NotifyEventHappened(eventKey, number);
                        var isReady = trigger.IsReady;
                        if (!wasReady && isReady)
                            newConditionsChecked.Add(trigger.Key);
                        if (changed)
                            result = true;
                    }
                    // Only IsActive is cleared here; blockStatus stays as it was.
                    if (lastTrigger != null && lastTrigger.IsDisposed)
                    {
                        IsActive = false;
                        result = true;
                    }
                }

                // The list holds only triggers that went from not ready to ready during this call.
                TriggersReady.Invoke(newConditionsChecked);

                return result;
            }

            /// <summary>
            /// IsActive follows the status alone here, unlike Init, which also needs
            /// model.isActive.
            /// </summary>
            internal void SetStatus(BlockStatus status)
            {
                if (blockStatus != status)
                {
                    blockStatus = status;
                    IsActive = blockStatus != BlockStatus.FINISHED && blockStatus != BlockStatus.INACTIVE;
                }
            }

            /// <summary>
            /// Follows the same pattern as OnEventHappened, for a disposed trigger key.
            /// </summary>
            public bool OnTriggerDisposed(string triggerKey)
            {
                var result = false;
                var newConditionsChecked = new List<string>();
                if (IsActive)
                {
                    foreach (var trigger in triggers.Values)
                    {
                        var wasReady = trigger.IsReady;
                        var changed = trigger.NotifyTriggerDisposed(triggerKey);
                        var isReady = trigger.IsReady;
                        if (!wasReady && isReady)
                            newConditionsChecked.Add(trigger.Key);
                        if (changed)
                            result = true;
                    }
                    if (lastTrigger != null && lastTrigger.IsDisposed)
                    {
                        IsActive = false;
                        result = true;
                    }
                }

                TriggersReady.Invoke(newConditionsChecked);

                return result;
            }

            /// <summary>
            /// Finds lastTrigger again from the current triggers, without changing IsActive or the
            /// status.
            /// </summary>
            public void Activate()
            {
                foreach(var trigger in triggers.Values)
                {
                    if (trigger.IsLastTriggerInBlock)
                        lastTrigger = trigger;
                }
            }

            /// <summary>
            /// Passes the same getter to every trigger in the block.
            /// </summary>
            public void SetParametersGetter(TriggerParametersGetter parametersGetter)
            {
                foreach (var trigger in triggers.Values)
                {
                    trigger.SetParametersGetter(parametersGetter);
                }
            }

            /// <summary>
            /// Rechecks only the triggers whose conditions name this parameter. A parameter with no
            /// listeners does nothing and fires no callback.
            /// </summary>
            public void OnIntParameterChanged(TriggerIntParameters parameter)
            {
                if (intListeners.ContainsKey(parameter))
                    FindReadyTriggers(intListeners[parameter]);
            }

            public void OnFloatParameterChanged(TriggerFloatParameters parameter)
            {
                if (floatListeners.ContainsKey(parameter))
                    FindReadyTriggers(floatListeners[parameter]);
            }

            public void OnBoolParameterChanged(TriggerBoolParameters parameter)
            {
                if (boolListeners.ContainsKey(parameter))
                    FindReadyTriggers(boolListeners[parameter]);
            }

            public void OnStringParameterChanged(TriggerStringParameters parameter)
            {
                if (stringListeners.ContainsKey(parameter))
                    FindReadyTriggers(stringListeners[parameter]);
            }

            public void OnSetParameterChanged(TriggerSetParameters parameter)
            {
                if (setListeners.ContainsKey(parameter))
                    FindReadyTriggers(setListeners[parameter]);
            }

            /// <summary>
            /// Runs even when the block is inactive. Each key must exist in triggers, which holds
            /// because both come from the same model in Init.
            /// </summary>
            void FindReadyTriggers(HashSet<string> listeners)
            {
                var newConditionsChecked = new List<string>();

                foreach (var trigger in listeners)
                {
                    var t = triggers[trigger];
                    var wasReady = t.IsReady;
                    t.CheckConditions();
                    var isReady = t.IsReady;
                    if (!wasReady && isReady)
                        newConditionsChecked.Add(t.Key);
                }

                TriggersReady.Invoke(newConditionsChecked);
            }

            /// <summary>
            /// Rechecks every trigger whatever its dependencies or the block's IsActive.
            /// </summary>
            public void CheckAllConditions()
            {
                var newConditionsChecked = new List<string>();
                foreach (var trigger in triggers.Values)
                {
                    var wasReady = trigger.IsReady;
                    trigger.CheckConditions();
                    var isReady = trigger.IsReady;
                    if (!wasReady && isReady)
                        newConditionsChecked.Add(trigger.Key);
                }

                TriggersReady.Invoke(newConditionsChecked);

            }

            /// <summary>
            /// Reports the key as ready without checking the trigger or whether it exists.
            /// </summary>
            public void NotifyTriggerReady(string triggerKey)
            {
                var newConditionsChecked = new List<string>();
                newConditionsChecked.Add(triggerKey);
                TriggersReady.Invoke(newConditionsChecked);
            }

            /// <summary>
            /// Order matters: the triggers are reset and rechecked first, which may fire
            /// TriggersReady. After that, the status goes to NOT_STARTED, so IsActive becomes true
            /// even if the block had FINISHED.
            /// </summary>
            public void Reset()
            {
                foreach (var trigger in triggers.Values)
                    trigger.Reset();
                CheckAllConditions();
                SetStatus(BlockStatus.NOT_STARTED);
            }
        }
    }
}
