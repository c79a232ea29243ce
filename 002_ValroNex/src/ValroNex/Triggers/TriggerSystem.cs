/*
 * Keeps the persistent state of tutorial triggers: blocks of triggers built from a TriggersDB
 * description, plus typed int, float, bool, string and set parameters that the blocks read back
 * through this object. Game code reports events or changes parameters, and each such call forwards
 * the change to every block. Blocks report newly ready triggers through their TriggersReady event
 * into a pending list, and NotifyTriggersReady then raises TriggerReady for each one and saves.
 * State is created from the description when none is saved; otherwise it is loaded and merged with
 * the description entries it lacks. Migration handlers adjust block status and parameters between
 * saved-state versions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Discord;
using ValroNex.Common;
using ValroNex.Farm;
using ValroNex.Saga;
using ValroNex.Triggers;
using Opencoding.CommandHandlerSystem;
using UnityDI;
using Debug = UnityEngine.Debug;

namespace ValroNex.Triggers
{
	[InjectableObject]
	public class TriggerSystem : DataController<TriggerState>, TriggerParametersGetter, FarmViewEventGenerator
	{
		[Dependency] protected Kontagent kontagent;
		[Dependency] protected SerializationProvider serializationProvider;
		[Dependency] protected MigrationEvents MigrationEvents;
		[Dependency] protected SagaInfo saga;
		[Dependency("MyFarm")] protected FarmControllerMigrationHandler farmMigrationInfo;
		/// <summary>
		/// Set from the description's logsActive flag in ActivateTriggers. ShowInfo and ShowWarning
		/// print only while it is true, whereas the parameter-reset and ForceTriggerReady warnings
		/// call Log directly and always print.
		/// </summary>
		bool logsEnabled = true;

		/// <summary>
		/// Raised once for each trigger key that has become ready; the empty delegate lets it be
		/// invoked with no subscribers.
		/// </summary>
		public event Action<string> TriggerReady = delegate { };

		/// <summary>
		/// Used when no saved state exists: builds blocks and parameter values straight from the
		/// freshly loaded description.
		/// </summary>
		protected override TriggerState CreateDefaultState ()
		{
			var state = new TriggerState ();
			var triggersDB = new TriggersDB ();
			triggersDB.Load ();
			InitTriggerStateFromDB ( state, triggersDB );
			return state;
		}

		protected override string componentName
		{
			get
			{
				return "triggers";
			}
		}

		/// <summary>
		/// After the saved state is read, each stored block is re-linked to its description by key,
		/// given this object as its parameter source and checked against current conditions. The
		/// trigger-to-block lookup is rebuilt last, once every block is set up, because
		/// ContainsTrigger and GetTrigger rely on it.
		/// </summary>
		protected override void Load ()
		{
			base.Load ();
			
			var triggersBase = new TriggersDB ();
			triggersBase.Load ();
			foreach ( var block in Data.Values )
			{
				var blockDescription = triggersBase.info.blocks.Find ( ( x ) =>
				                                                      {
														return x.key.Equals ( block.Key );
				} );
				block.Init ( blockDescription );
				block.SetParametersGetter ( this );
				block.CheckAllConditions ();
			}
			Data.GenerateTriggerToBlockDictionary ();
		}

		protected override void Init ()
		{
			// Order matters: command handlers are registered first, then ActivateTriggers adds
			// description blocks missing from the saved state and subscribes to every block, all
			// before ResetGameStart may reset one.
			CommandHandlers.RegisterCommandHandlers ( this );
			ActivateTriggers ();
			ResetGameStart ();
		}

		/// <summary>
		/// Keys of blocks found active; HasBlock answers from this set alone, not from Data.blocks.
		/// </summary>
		private readonly HashSet<string> activeBlocks = new HashSet<string> ();
		void ResetGameStart()
		{
			// At level 1 the start block is marked active and reset, so a fresh game replays it;
			// at any other level nothing changes.
			if ( saga.ProceedLevel == 1 )
			{
				var keyGameStart = "tutorial_game_start";
				ActivateBlock ( keyGameStart );
				ResetBlock ( keyGameStart );
			}
		}

		/// <summary>
		/// Unknown keys and inactive blocks are ignored.
		/// </summary>
		public void ActivateBlock ( string key )
		{
			if ( Data.blocks.ContainsKey ( key ) )
			{
				var block = Data.blocks[key];
				if ( block.IsActive && !activeBlocks.Contains ( block.Key ) )
				{
					activeBlocks.Add ( block.Key );
				}
			}
		}

		void ActivateTriggers ()
		{
			var triggersBase = new TriggersDB ();
			triggersBase.Load ();

			// New blocks are added before the loop, so they also receive Activate and the
			// subscription below.
			InitTriggersFromDB ( Data, triggersBase );
			Data.GenerateTriggerToBlockDictionary ();

			foreach ( var block in Data.Values )
			{
				// When the description as a whole is inactive, no block is activated or
				// subscribed, though logging and parameters are still set up afterwards.
				if( triggersBase.info.isActive == false )
				{
					continue;
				}

				if ( block.IsActive )
				{
					activeBlocks.Add ( block.Key );
				}
				block.Activate ();
				block.TriggersReady += OnTriggersReady;
			}

			logsEnabled = triggersBase.info.logsActive;
			// Missing parameters are added before the reset step, so ResetParametersIfNeeded finds
			// every described key and only overwrites those marked resetOnStart.
			InitParametersFromDB ( Data, triggersBase );
			ResetParametersIfNeeded ( Data, triggersBase );
		}

		/// <summary>
		/// Filled by block callbacks and drained by NotifyTriggersReady; keys wait here until the
		/// next flush.
		/// </summary>
		private readonly List<string> readyTriggers = new List<string> ();
		void OnTriggersReady ( IEnumerable<string> ready )
		{
			foreach ( var trigger in ready )
			{
				readyTriggers.Add ( trigger );
			}
		}

		/// <summary>
		/// Only blocks absent from the state are created, so the saved progress of existing blocks
		/// is kept. With an inactive description nothing is added.
		/// </summary>
		void InitTriggersFromDB ( TriggerState state, TriggersDB triggersBase )
		{
			foreach ( var blockDescription in triggersBase.info.blocks )
			{
				if( triggersBase.info.isActive == false )
				{
					continue;
				}

				if ( state.blocks.ContainsKey ( blockDescription.key ) )
				{
					continue;
				}

				if ( blockDescription.isActive )
				{
					activeBlocks.Add ( blockDescription.key );
				}
				var block = new TriggerState.Block ( blockDescription );
				block.SetParametersGetter ( this );

				state.AddBlock ( block );
			}
		}

		protected void InitTriggerStateFromDB ( TriggerState state, TriggersDB triggersBase )
		{
			InitTriggersFromDB ( state, triggersBase );
			InitParametersFromDB ( state, triggersBase );
		}

		void ShowInfo ( string format, params object[] parameters )
		{
			if ( logsEnabled )
			{
				Log.Info ( format, parameters );
			}
		}

		void ShowWarning ( string format, params object[] parameters )
		{
			if ( logsEnabled )
			{
				Log.Warning ( format, parameters );
			}
		}

		#region Event notification

		/// <summary>
		/// Passes the event and its count (1 unless given) to every block, then flushes whatever
		/// triggers the blocks reported ready.
		/// </summary>
		[CommandHandler]
		public void NotifyEventHappened ( TriggerEvents key, int number = 1 )
		{
			ShowInfo ( "Event happened: {0}", key );
			foreach ( var block in Data.Values )
			{
				block.OnEventHappened ( key, number );
			}
			NotifyTriggersReady ();
		}

		#endregion

		#region Condition checking

		/// <summary>
		/// An unknown key returns false with a warning instead of throwing; IsTriggerDisposed
		/// behaves the same way.
		/// </summary>
		public bool IsTriggerReady ( string key )
		{
			if ( Data.ContainsTrigger ( key ) )
			{
				var trigger = Data.GetTrigger ( key );
				return trigger.IsReady;
			}
			else
			{
				ShowWarning ( "Trying to check nonexistent trigger with key {0}.Ignoring." , key );
				return false;
			}
		}

		public bool IsTriggerDisposed ( string key )
		{
			if ( Data.ContainsTrigger ( key ) )
			{
				var trigger = Data.GetTrigger ( key );
				return trigger.IsDisposed;
			}
			else
			{
				ShowWarning ( "Trying to check nonexistent trigger with key {0}.Ignoring." , key );
				return false;
			}
		}

		#endregion

		#region Block status

		private void SetBlockStatus ( string blockId , BlockStatus blockStatus )
		{
			if ( Data.blocks.ContainsKey ( blockId ) )
			{
				Data.blocks[blockId].SetStatus ( blockStatus );
			}
		}

		/// <summary>
		/// Returns false both for an unfinished block and for an unknown id.
		/// </summary>
		public bool IsBlockFinished ( string blockId )
		{
			if ( Data.blocks.ContainsKey ( blockId ) )
			{
				var block = Data.blocks[blockId];
				return block.Status == BlockStatus.FINISHED;
			}
			else
			{
				return false;
			}
		}

		#endregion

		#region Dispose trigger

		[CommandHandler]
		public void ResetTrigger ( string key )
		{
			if ( Data.ContainsTrigger ( key ) )
			{
				var trigger = Data.GetTrigger ( key );
				trigger.Reset ();
				Save ();
			}
			else
			{
				ShowWarning ( "Trying to reset nonexistent trigger with key {0}.Ignoring." , key );
			}
		}

		/// <summary>
		/// The state is saved inside the disposal. Unless silent, every block is then told about
		/// the key and pending ready triggers are raised, even when the key was unknown or already
		/// disposed.
		/// </summary>
		[CommandHandler]
		public void DisposeTrigger ( string key, bool silent = false  )
		{
			DisposeTriggerImpl ( key, callOnStateModified: true );

			if ( !silent )
			{
				foreach ( var block in Data.Values )
				{
					block.OnTriggerDisposed ( key );
				}
				NotifyTriggersReady ();
			}
		}

		/// <summary>
		/// Disposes all keys with a single save at the end. For example, three keys of which two
		/// were not yet disposed give two disposals and one Save. Unless silent, each key is
		/// reported to every block, followed by one flush of ready triggers.
		/// </summary>
		public void DisposeTriggers ( bool silent, params string[] triggerKeys )
		{
			var disposeCalled = false;
			foreach ( var key in triggerKeys )
			{
				disposeCalled |= DisposeTriggerImpl ( key , callOnStateModified: false);
			}
			if ( disposeCalled )
			{
				Save ();
			}
			if ( !silent )
			{
				foreach ( var key in triggerKeys )
				{
					foreach ( var block in Data.Values )
					{
						block.OnTriggerDisposed ( key );
					}
				}
				NotifyTriggersReady ();
			}
		}

		/// <summary>
		/// Returns true only when a trigger is disposed by this call. An already disposed trigger
		/// returns false with no event and no save; an unknown key logs a warning.
		/// </summary>
		private bool DisposeTriggerImpl ( string key, bool callOnStateModified )
		{
			var disposeCalled = false;
			if ( Data.ContainsTrigger ( key ) )
			{
				var trigger = Data.GetTrigger ( key );
				if ( !trigger.IsDisposed )
				{
					var blockIndex = Data.GetBlock ( key ).BlockIndex;
					var triggerIndexInBlock = trigger.IndexInBlock;
					// The event carries the block index and the trigger's index within that block,
					// both read before Dispose.
					kontagent.LogEvent ( "ftue", string.Empty, key, "start", 0, new TriggerInfo ( blockIndex, triggerIndexInBlock ) );
					trigger.Dispose ();
					disposeCalled = true;
					if( callOnStateModified )
					{
						Save ();
					}
				}
			}
			else
			{
				ShowWarning ( "Trying to dispose nonexistent trigger with key {0}.Ignoring." , key );
			}
			return disposeCalled;
		}

		public bool HasBlock ( string tag )
		{
			return activeBlocks.Contains ( tag );
		}

		/// <summary>
		/// The list is copied and cleared before any handler runs. A handler that reports new
		/// events therefore adds to an empty list instead of changing the one being iterated, which
		/// would throw. The state is saved only if at least one trigger was raised.
		/// </summary>
		public void NotifyTriggersReady ()
		{
			var triggersReady = readyTriggers.ToArray ();
			readyTriggers.Clear ();
			foreach ( var readyTrigger in triggersReady )
			{
				ShowInfo ( "Trigger {0} ready", readyTrigger );
				TriggerReady ( readyTrigger );
			}
			if ( triggersReady.Length > 0 )
			{
				Save ();
			}
		}

		#endregion

		/// <summary>
		/// Unknown keys are ignored without a warning.
		/// </summary>
		[CommandHandler]
		public void ResetBlock ( string key )
		{
			TriggerState.Block block = null;
			if ( Data.blocks.TryGetValue ( key , out block ) )
			{
				block.Reset ();
				Save ();
			}
		}

		public bool IsGeneratorAlwaysReady
		{
			get
			{
                return true;
			}
		}

		public QueueLaunchDecision CanLaunchQueue { get; set; }

		#region Migration events

		/// <summary>
		/// After injection, the three migration events are hooked; the Migration_ methods below
		/// hold the version-specific steps.
		/// </summary>
		public override void OnInjected ()
		{
			base.OnInjected ();

			MigrationEvents.onMigrationBeforeStart += OnMigrationBeforeStart;
			MigrationEvents.onMigrationStart += OnMigrationStart;
			MigrationEvents.onMigrationComplete += OnMigrationComplete;
		}

		void Migration_1_0_2_BeforeStart ()
		{
			Reset ();
		}

		void Migration_1_1_0_BeforeStart ()
		{
			Load ();
		}

		/// <summary>
		/// At level 1 the whole state is reset. In every case saga_level is then set to the current
		/// level, which also notifies the blocks.
		/// </summary>
		void Migration_1_1_0_Start ()
		{
			if( saga.ProceedLevel == 1 )
			{
				Reset ();
			}

			SetIntParameter ( TriggerIntParameters.saga_level , saga.ProceedLevel );
		}

		void Migration_1_3_0_BeforeStart()
		{
			// Calls only the base loader, so blocks are not re-linked or re-checked as they are in
			// this class's Load.
			base.Load();
		}

		void Migration_1_3_0_Complete()
		{
			var triggersBase = new TriggersDB ();
			triggersBase.Load ();
			InitParametersFromDB ( Data, triggersBase );
			Save();
		}

		void Migration_1_1_0_Complete ()
		{
			// FINISHED when the farm has at least one animal, otherwise ACTIVE.
			var wantedTriggerStatus = farmMigrationInfo.GetAnimals ().Count != 0 ? BlockStatus.FINISHED : BlockStatus.ACTIVE;
			SetBlockStatus("tutorial_buy_animal", wantedTriggerStatus);
			Save ();
		}

		private void Migration_1_0_2_Complete ()
		{
			if ( saga.ProceedLevel > 1 )
			{
				SetBlockStatus ( "tutorial_game_start" , BlockStatus.FINISHED );
			}
			if ( farmMigrationInfo.GetAnimals ().Count >= 1 )
			{
				SetBlockStatus ( "tutorial_buy_animal" , BlockStatus.FINISHED );
			}
			SetIntParameter ( TriggerIntParameters.saga_level , saga.ProceedLevel );
			Save ();
		}
		#endregion

		#region Parameters

		/// <summary>
		/// Adds each described parameter that the state lacks, using its described default, and
		/// leaves existing values alone so saved progress survives. Enum.Parse throws
		/// ArgumentException when a description key names no enum member. Each missing set gets a
		/// new list filled with the described values.
		/// </summary>
		public void InitParametersFromDB ( TriggerState state, TriggersDB triggersDB )
		{
			foreach ( var intValue in triggersDB.info.intValues )
			{
				var key = (TriggerIntParameters)Enum.Parse ( typeof ( TriggerIntParameters ), intValue.key );
				if ( !state.intValues.ContainsKey ( key ) )
				{
					state.intValues.Add ( key, intValue.value );
				}
			}

			foreach ( var floatValue in triggersDB.info.floatValues )
			{
				var key = (TriggerFloatParameters)Enum.Parse ( typeof ( TriggerFloatParameters ), floatValue.key );
				if ( !state.floatValues.ContainsKey ( key ) )
				{
					state.floatValues.Add ( key, floatValue.value );
				}
			}

			foreach ( var boolValue in triggersDB.info.boolValues )
			{
				var key = (TriggerBoolParameters)Enum.Parse ( typeof ( TriggerBoolParameters ), boolValue.key );
				if ( !state.boolValues.ContainsKey ( key ) )
				{
					state.boolValues.Add ( key, boolValue.value );
				}
			}

			foreach ( var stringValue in triggersDB.info.stringValues )
			{
				var key = (TriggerStringParameters)Enum.Parse ( typeof ( TriggerStringParameters ), stringValue.key );
				if ( !state.stringValues.ContainsKey ( key ) )
				{
					state.stringValues.Add ( key, stringValue.value );
				}
			}

			foreach ( var setValue in triggersDB.info.setValues )
			{
				var key = (TriggerSetParameters)Enum.Parse ( typeof ( TriggerSetParameters ), setValue.key );
				if ( !state.setValues.ContainsKey ( key ) )
				{
					state.setValues.Add ( key, new List<string> () );
					state.setValues[key].AddRange ( setValue.values );
				}
			}
		}

		/// <summary>
		/// For parameters already in the state, those flagged resetOnStart are set back to their
		/// described value; sets are cleared and refilled. A described key missing from the state
		/// only logs a warning.
		/// </summary>
		public void ResetParametersIfNeeded ( TriggerState state, TriggersDB triggersDB )
		{
			foreach ( var intValue in triggersDB.info.intValues )
			{
				var key = (TriggerIntParameters)Enum.Parse ( typeof ( TriggerIntParameters ), intValue.key );
				if ( state.intValues.ContainsKey ( key ) )
				{
					if ( intValue.resetOnStart )
					{
						state.intValues[key] = intValue.value;
					}
				}
				else
				{
					Log.Warning ( "Trying to reset int parameter {0}, but found none.",intValue.key );
				}
			}

			foreach ( var floatValue in triggersDB.info.floatValues )
			{
				var key = (TriggerFloatParameters)Enum.Parse ( typeof ( TriggerFloatParameters ), floatValue.key );
				if ( state.floatValues.ContainsKey ( key ) )
				{
					if ( floatValue.resetOnStart )
					{
						state.floatValues[key] = floatValue.value;
					}
				}
				else
				{
					Log.Warning ( "Trying to reset float parameter {0}, but found none." , floatValue.key );
				}
			}

			foreach ( var boolValue in triggersDB.info.boolValues )
			{
				var key = (TriggerBoolParameters)Enum.Parse ( typeof ( TriggerBoolParameters ), boolValue.key );
				if ( state.boolValues.ContainsKey ( key ) )
				{
					if ( boolValue.resetOnStart )
					{
						state.boolValues[key] = boolValue.value;
					}
				}
				else
				{
					Log.Warning ( "Trying to reset bool parameter {0}, but found none." , boolValue.key );
				}
			}

			foreach ( var stringValue in triggersDB.info.stringValues )
			{
				var key = (TriggerStringParameters)Enum.Parse ( typeof ( TriggerStringParameters ), stringValue.key );
				if ( state.stringValues.ContainsKey ( key ) )
				{
					if ( stringValue.resetOnStart )
					{
						state.stringValues[key] = stringValue.value;
					}
				}
				else
				{
					Log.Warning ( "Trying to reset string parameter {0}, but found none." , stringValue.key );
				}
			}

			foreach ( var setValue in triggersDB.info.setValues )
			{
				var key = (TriggerSetParameters)Enum.Parse ( typeof ( TriggerSetParameters ), setValue.key );
				if ( state.setValues.ContainsKey ( key ) )
				{
					if ( setValue.resetOnStart )
					{
						state.setValues[key].Clear ();
						state.setValues[key].AddRange ( setValue.values );
					}
				}
				else
				{
					Log.Warning ( "Trying to reset set parameter {0}, but found none." , setValue.key );
				}
			}
		}

		#region getters

		/// <summary>
		/// Null means the parameter is not registered, which is distinct from a stored 0; the float
		/// and bool getters work the same way.
		/// </summary>
		public int? GetIntParameter ( TriggerIntParameters key )
		{
			if ( Data.intValues.ContainsKey ( key ) )
			{
				return Data.intValues[key];
			}
			return null;
		}

		public float? GetFloatValue ( TriggerFloatParameters key )
		{
			if ( Data.floatValues.ContainsKey ( key ) )
			{
				return Data.floatValues[key];
			}
			return null;
		}

		public bool? GetBoolValue ( TriggerBoolParameters key )
		{
			if ( Data.boolValues.ContainsKey ( key ) )
			{
				return Data.boolValues[key];
			}
			return null;
		}

		public string GetStringValue ( TriggerStringParameters key )
		{
			if ( Data.stringValues.ContainsKey ( key ) )
			{
				var value = Data.stringValues[key];
				// An empty stored string is returned as null, so callers cannot tell it apart from
				// an unregistered key.
				return ( value.Equals ( string.Empty ) ) ? null : value;
			}
			return null;
		}

		#endregion

		#region setters

		/// <summary>
		/// Unregistered keys throw InvalidOperationException. Save runs only when the value
		/// actually changes, but blocks are notified and ready triggers are flushed on every call.
		/// The float, bool and string setters follow the same pattern.
		/// </summary>
		[CommandHandler]
		public void SetIntParameter ( TriggerIntParameters key, int value )
		{
			if ( Data.intValues.ContainsKey(key) )
			{
				if(Data.intValues[key] != value)
				{
					Data.intValues[key] = value;
					Save ();
				}
			}
			else
			{
				throw new InvalidOperationException ( string.Format ( "Trying to set int parameter {0}, while it was not registered.", key ) );
			}

			foreach ( var block in Data.Values )
			{
				block.OnIntParameterChanged ( key );
			}
			NotifyTriggersReady ();
		}

		public void SetFloatParameter ( TriggerFloatParameters key, float value )
		{
			if ( Data.floatValues.ContainsKey ( key ) )
			{
				if ( Data.floatValues[key] != value )
				{
					Data.floatValues[key] = value;
					Save ();
				}
			}
			else
			{
				throw new InvalidOperationException ( string.Format ( "Trying to set float parameter {0}, while it was not registered.", key ) );
			}

			foreach ( var block in Data.Values )
			{
				block.OnFloatParameterChanged ( key );
			}
			NotifyTriggersReady ();
		}

		public void SetBoolParameter ( TriggerBoolParameters key, bool value )
		{
			if ( Data.boolValues.ContainsKey ( key ) )
			{
				if ( Data.boolValues[key] != value )
				{
					Data.boolValues[key] = value;
					Save ();
				}
			}
			else
			{
				throw new InvalidOperationException ( string.Format ( "Trying to set bool parameter {0}, while it was not registered.", key ) );
			}

			foreach ( var block in Data.Values )
			{
				block.OnBoolParameterChanged ( key );
			}
			NotifyTriggersReady ();
		}

		public void SetStringParameter ( TriggerStringParameters key, string value )
		{
			if ( Data.stringValues.ContainsKey ( key ) )
			{
				if ( !Data.stringValues[key].Equals ( value ) )
				{
					Data.stringValues[key] = value;
					Save ();
				}
			}
			else
			{
				throw new InvalidOperationException ( string.Format ( "Trying to set string parameter {0}, while it was not registered.", key ) );
			}

			foreach ( var block in Data.Values )
			{
				block.OnStringParameterChanged ( key );
			}
			NotifyTriggersReady ();
		}

		#endregion

		#region sets

		/// <summary>
		/// A value already in the set is not added again and nothing is saved, yet the blocks are
		/// still notified.
		/// </summary>
		public void AddToSet ( TriggerSetParameters setKey, string value )
		{
			if ( Data.setValues.ContainsKey ( setKey ) )
			{
				var set = Data.setValues[setKey];
				if ( !set.Contains ( value ) )
				{
					set.Add ( value );
					Save ();
				}
			}
			else
			{
				throw new InvalidOperationException ( string.Format ( "Trying to add {0} to set {1}, while set was not registered.", value, setKey ) );
			}

			foreach ( var block in Data.Values )
			{
				block.OnSetParameterChanged ( setKey );
			}
			NotifyTriggersReady ();
		}

		/// <summary>
		/// Removes the value if present; List.Remove drops only the first match.
		/// </summary>
		public void RemoveFromSet ( TriggerSetParameters setKey, string value )
		{
			if ( Data.setValues.ContainsKey ( setKey ) )
			{
				var set = Data.setValues[setKey];
				if ( set.Contains ( value ) )
				{
					set.Remove ( value );
					Save ();
				}
			}
			else
			{
				throw new InvalidOperationException ( string.Format ( "Trying to remove {0} from set {1}, while set was not registered.", value, setKey ) );
			}

			foreach ( var block in Data.Values )
			{
				block.OnSetParameterChanged ( setKey );
			}
			NotifyTriggersReady ();
		}

		/// <summary>
		/// Unlike the getters, an unregistered set throws here instead of returning a default.
		/// </summary>
		public bool IsContainedInSet ( TriggerSetParameters setKey, string value )
		{
			if ( Data.setValues.ContainsKey ( setKey ) )
			{
				var set = Data.setValues[setKey];
				return set.Contains ( value );
			}
			else
			{
				throw new InvalidOperationException ( string.Format ( "Trying to find if {0} contains in set {1}, while set was not registered.", value, setKey ) );
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Marks the trigger ready and raises TriggerReady at once, bypassing the pending list and
		/// without saving. A null result from GetTrigger only logs a warning.
		/// </summary>
		[CommandHandler]
		internal void ForceTriggerReady ( string key )
		{
			var trigger = Data.GetTrigger ( key );
			if ( trigger != null )
			{
				trigger.ForceReady ();
				TriggerReady(key);
			}
			else
			{
				Log.Warning ( "Cannot force ready trigger {0}, trigger system has none.",key );
			}
		}

		public TriggerState GetState()
		{
			return new TriggerState ();
		}

		/// <summary>
		/// Does the same as SetBlockStatus, but publicly; unknown keys are ignored.
		/// </summary>
		public void ChangeBlockStatus(string key, BlockStatus status)
		{
			if ( Data.blocks.ContainsKey ( key ) )
			{
				Data.blocks[key].SetStatus ( status );
			}
		}

		/// <summary>
		/// Both of these lookups index Data.blocks directly, so an unknown id throws
		/// KeyNotFoundException.
		/// </summary>
		public bool IsBlockActive(string blockId)
		{
			return Data.blocks[blockId].IsActive;
		}

		public BlockStatus GetBlockStatus(string blockId)
		{
			return Data.blocks[blockId].Status;
		}
	}
}
