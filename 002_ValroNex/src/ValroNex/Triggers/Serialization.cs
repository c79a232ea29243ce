/*
 * Loads, checks and serializes a trigger database held in TriggersDB.info, made of blocks of
 * triggers, each with a sequence of Condition trees, plus declared event names and named typed
 * values. Load and LoadFromJson pass JSON text to Parse, which deserializes through
 * FullSerializer, handing every Condition to ConditionConverter, and then numbers each trigger
 * within its block. TrySave runs TriggersDBValidator first, which checks that every key a
 * condition names is declared in the database, and calls Save only when that check passes.
 * Undefined conditions act as empty placeholders and are written as JSON null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValroNex.AssetBundles;
using Discord;
using FullSerializer;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ValroNex.Triggers
{
	public class TriggersDB
	{
		/// <summary>
		/// The attribute routes every Condition met by an fsSerializer, including those inside
		/// Trigger.conditionsSequence, through ConditionConverter instead of reflection.
		/// </summary>
		[fsObject(Converter = typeof(ConditionConverter))] 
		public class Condition
		{
			/// <summary>
			/// Routing through InitAs means even a fresh node gets a random id and, for And, Or and
			/// Not, two Undefined children.
			/// </summary>
			public Condition(ConditionType type)
			{
				this.type = type;
				InitAs(type);
			}

			public ConditionType Type
			{
				get { return this.type; }
				// Setting the type is not a plain assignment: InitAs wipes the key, the values and
				// the comparison, issues a new id and replaces the children, so callers must set
				// Type before any other property.
				set
				{
					this.type = value;
					InitAs(this.type);
				}
			}

			public string ValueKey
			{
				get { return this.valueKey; }
				set { this.valueKey = value; }
			}

			public int NeededForReadiness
			{
				get { return this.neededForReadiness; }
				set { this.neededForReadiness = value; }
			}

			public Condition LeftHandCondition
			{
				get { return this.leftHandCondition; }
				set { this.leftHandCondition = value; }
			}

			public Condition RightHandCondition
			{
				get { return this.rightHandCondition; }
				set { this.rightHandCondition = value; }
			}

			public ComparisonType Comparison
			{
				get { return this.comparison; }
				set { this.comparison = value; }
			}

			public int IntValue
			{
				get { return this.intValue; }
				set { this.intValue = value; }
			}

			public float FloatValue
			{
				get { return this.floatValue; }
				set { this.floatValue = value; }
			}

			public bool BoolValue
			{
				get { return this.boolValue; }
				set { this.boolValue = value; }
			}

			public string StringValue
			{
				get { return this.stringValue; }
				set { this.stringValue = value; }
			}

			public int Id
			{
				get { return this.id; }
				set { this.id = value; }
			}

			public bool LinkChildConditions
			{
				get { return this.linkChildConditions; }
				set { this.linkChildConditions = value; }
			}

			/// <summary>
			/// Together with the fields below, this is the state that InitAs resets and that
			/// ConditionConverter reads and writes; id is not written out, so a loaded node keeps
			/// the id that InitAs draws.
			/// </summary>
			private ConditionType type;

			int id = -1;
			string valueKey = string.Empty;
			/// <summary>
			/// InitAs resets this to 1 only for Event nodes, so other types keep whatever value
			/// they held before a type change.
			/// </summary>
			int neededForReadiness = 1;
			ComparisonType comparison;
			int intValue;
			float floatValue;
			bool boolValue;
			string stringValue;

			bool linkChildConditions;

			Condition leftHandCondition;
			Condition rightHandCondition;

			/// <summary>
			/// Builds the default state for a type. The id comes from Unity's integer Random.Range,
			/// whose upper bound is exclusive, so it falls in 0 to int.MaxValue - 1 and two nodes
			/// may share one.
			/// </summary>
			public void InitAs(ConditionType conditionType)
			{
				this.type = conditionType;
				this.id = UnityEngine.Random.Range(0, int.MaxValue);
				this.valueKey = string.Empty;
				this.intValue = 0;
				this.floatValue = 0f;
				this.boolValue = false;
				this.comparison = ComparisonType.Equals;
				this.LinkChildConditions = false;

				switch(conditionType)
				{
					case ConditionType.Event:
						this.neededForReadiness = 1;
						this.leftHandCondition = null;
						this.rightHandCondition = null;
						break;
					case ConditionType.Undefined:
						this.leftHandCondition = null;
						this.rightHandCondition = null;
						break;
					// Operator nodes get two Undefined children so the editing side always has
					// slots to fill; Not gets a right child too, though the validator visits only
					// the left one.
					case ConditionType.And:
						this.leftHandCondition = new Condition(ConditionType.Undefined);
						this.rightHandCondition = new Condition(ConditionType.Undefined);
						break;
					case ConditionType.Or:
						this.leftHandCondition = new Condition(ConditionType.Undefined);
						this.rightHandCondition = new Condition(ConditionType.Undefined);
						break;
					case ConditionType.Not:
						this.leftHandCondition = new Condition(ConditionType.Undefined);
						this.rightHandCondition = new Condition(ConditionType.Undefined);
						break;
					case ConditionType.IntValue:
						this.leftHandCondition = null;
						this.rightHandCondition = null;
						break;
					case ConditionType.FloatValue:
						this.leftHandCondition = null;
						this.rightHandCondition = null;
						break;
					case ConditionType.BoolValue:
						this.leftHandCondition = null;
						this.rightHandCondition = null;
						break;
					case ConditionType.StringValue:
						this.leftHandCondition = null;
						this.rightHandCondition = null;
						break;
					case ConditionType.SetValue:
						this.leftHandCondition = null;
						this.rightHandCondition = null;
						break;
					case ConditionType.TriggerDisposed:
						this.leftHandCondition = null;
						this.rightHandCondition = null;
						break;
				}
			}
		}

		/// <summary>
		/// Converts a Condition tree to and from a flat fsData dictionary, recursing into the two
		/// child slots by calling its own methods directly.
		/// </summary>
		public class ConditionConverter : fsDirectConverter
		{
			public override System.Type ModelType
			{
				get { return typeof(Condition); }
			}

			/// <summary>
			/// FullSerializer fills this instance through TryDeserialize, which overwrites its type
			/// and fields.
			/// </summary>
			public override object CreateInstance(fsData data, Type storageType)
			{
				return new Condition(ConditionType.Undefined);
			}

			public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
			{
				if(instance == null)
				{
					serialized = fsData.Null;
					return fsResult.Success;
				}

				var condition = instance as Condition;

				// An Undefined node is stored as null, the same as a missing node, so a
				// placeholder leaves nothing behind in the JSON.
				if(condition.Type == ConditionType.Undefined)
				{
					serialized = fsData.Null;
					return fsResult.Success;
				}

				serialized = new fsData(new Dictionary<string, fsData>());

				serialized.AsDictionary.Add("type", new fsData(condition.Type.ToString()));
				serialized.AsDictionary.Add("valueKey", new fsData(condition.ValueKey));
				serialized.AsDictionary.Add("neededForReadiness", new fsData(condition.NeededForReadiness));
				serialized.AsDictionary.Add("comparisonType", new fsData(condition.Comparison.ToString()));
				serialized.AsDictionary.Add("intValue", new fsData(condition.IntValue));
				serialized.AsDictionary.Add("floatValue", new fsData(condition.FloatValue));
				serialized.AsDictionary.Add("boolValue", new fsData(condition.BoolValue));
				serialized.AsDictionary.Add("stringValue", new fsData(condition.StringValue));
				serialized.AsDictionary.Add("linkChildConditions", new fsData(condition.LinkChildConditions));

				// Children default to null, and stay null for an absent or Undefined child, so
				// both keys are always present in the output dictionary.
				fsData left = fsData.Null, right = fsData.Null;

				if(condition.LeftHandCondition != null && condition.LeftHandCondition.Type != ConditionType.Undefined)
				{
					// The child result is ignored; a child written through this converter can only
					// produce Success, so nothing is lost.
					TrySerialize(condition.LeftHandCondition, out left, storageType);
				}

				if(condition.RightHandCondition != null && condition.RightHandCondition.Type != ConditionType.Undefined)
				{
					TrySerialize(condition.RightHandCondition, out right, storageType);
				}

				serialized.AsDictionary.Add("leftHandCondition", left);
				serialized.AsDictionary.Add("rightHandCondition", right);

				return fsResult.Success;
			}

			/// <summary>
			/// Reads the dictionary that TrySerialize writes; a missing required key, or an enum
			/// name that does not parse, throws instead of returning a failed result.
			/// </summary>
			public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
			{
				if(!data.IsDictionary)
				{
					return fsResult.Fail("Condition must be object : " + data);
				}

				var type = (ConditionType) Enum.Parse(typeof(ConditionType), data.AsDictionary["type"].AsString);

				// Mirrors the serializer: a stored Undefined type loads as a null reference rather
				// than a placeholder node.
				if(type == ConditionType.Undefined)
				{
					instance = null;
					return fsResult.Success;
				}

				var comparison = (ComparisonType) Enum.Parse(typeof(ComparisonType), data.AsDictionary["comparisonType"].AsString);

				var condition = instance as Condition;
				// Type must come first, because its setter calls InitAs, which would reset every
				// value assigned before it.
				condition.Type = type;
				condition.ValueKey = data.AsDictionary["valueKey"] != null ? data.AsDictionary["valueKey"].AsString : null;
				condition.NeededForReadiness = (int)data.AsDictionary["neededForReadiness"].AsInt64;
				condition.Comparison = comparison;
				condition.IntValue = (int)data.AsDictionary["intValue"].AsInt64;
				condition.FloatValue = (float)data.AsDictionary["floatValue"].AsDouble;
				condition.BoolValue = data.AsDictionary["boolValue"].AsBool;
				condition.StringValue = !data.AsDictionary["stringValue"].IsNull ? data.AsDictionary["stringValue"].AsString : null;
				// Data without a linkChildConditions entry loads as false, while every other key
				// is required.
				condition.LinkChildConditions = data.AsDictionary.ContainsKey("linkChildConditions") ? data.AsDictionary["linkChildConditions"].AsBool : false;

				// Each child starts as an Undefined placeholder; for a child stored as null, the
				// nested call fails on the IsDictionary check, its result is ignored and the
				// placeholder stays. A null child therefore reloads as an Undefined node, as
				// InitAs would build it.
				object left = new Condition(ConditionType.Undefined);
				object right = new Condition(ConditionType.Undefined);

				TryDeserialize(data.AsDictionary["leftHandCondition"], ref left, typeof(Condition));
				TryDeserialize(data.AsDictionary["rightHandCondition"], ref right, typeof(Condition));

				condition.LeftHandCondition = left as Condition;
				condition.RightHandCondition = right as Condition;

				return fsResult.Success;
			}
		}

		/// <summary>
		/// Triggers have no custom converter, so FullSerializer handles their public fields, while
		/// each condition in the sequence goes through ConditionConverter.
		/// </summary>
		public class Trigger
		{
			public string key;
			public bool lastInBlock;
			/// <summary>
			/// Not read from the JSON's meaning; Parse rewrites it after loading to the trigger's
			/// position in its block.
			/// </summary>
			public int indexInBlock;
			public List<Condition> conditionsSequence = new List<Condition>();
		}

		public class TriggerBlock
		{
			public string key;
			public bool isDelimiter;
			public bool isActive;
			public bool isDynamic;
			public List<Trigger> triggers = new List<Trigger>();
			/// <summary>
			/// Written by Save and read back by Parse, with -1 as the default.
			/// </summary>
			public int index = -1;
		}

		[Serializable]
		public class TriggerIntValue
		{
			public string key;
			public int   value;
			public bool resetOnStart = true;
		}

		[Serializable]
		public class TriggerFloatValue
		{
			public string key;
			public float value;
			public bool resetOnStart = true;
		}

		[Serializable]
		public class TriggerBoolValue
		{
			public string key;
			public bool   value;
			public bool resetOnStart = true;
		}

		[Serializable]
		public class TriggerStringValue
		{
			public string key;
			public string value;
			public bool resetOnStart = true;
		}

		[Serializable]
		public class TriggerSetValue
		{
			public string   key;
			public bool     resetOnStart;
			public List<string> values = new List<string>();
		}

		/// <summary>
		/// Root of the database: blocks, the declared event names, and the named int, float, bool,
		/// string and set values that conditions may refer to by key.
		/// </summary>
		[Serializable]
		public class TriggerInfo
		{
			public bool isActive;
			public bool logsActive;
			public List<TriggerBlock> blocks = new List<TriggerBlock>();
			public List<string>       events = new List<string>();
			public List<TriggerIntValue>   intValues = new List<TriggerIntValue>();
			public List<TriggerFloatValue>   floatValues = new List<TriggerFloatValue>();
			public List<TriggerBoolValue>   boolValues = new List<TriggerBoolValue>();
			public List<TriggerStringValue>   stringValues = new List<TriggerStringValue>();
			public List<TriggerSetValue>   setValues = new List<TriggerSetValue>();
		}

		public TriggerInfo info = new TriggerInfo();

		/// <summary>
		/// Built lazily on the first TrySave and kept afterwards; IsValid clears its own state on
		/// every run, so reuse across saves is expected.
		/// </summary>
		public TriggersDBValidator Validator
		{
			private set; get;
		}

		/// <summary>
		/// Reads the built-in database from the "triggers" asset bundle at "common/base_db"; a
		/// missing asset only logs an error and leaves info as it was.
		/// </summary>
		public void Load()
		{
			var textAsset = AssetBundleManager.Instance.ResourceLoad<TextAsset> ("triggers", "common/base_db");

			string text = null;
			if(textAsset != null)
				text = textAsset.text;

			if(text != null)
				Parse(text);
			else
				Log.Error("Cannot load trigger db!");
		}

		/// <summary>
		/// Always returns a new database; with null input it logs an error and keeps the default
		/// empty info.
		/// </summary>
		public static TriggersDB LoadFromJson( string json )
		{
			var res = new TriggersDB();

			if(json != null)
				res.Parse(json);
			else
				Log.Error("Cannot load trigger db from null!");
			
			return res;
		}

		/// <summary>
		/// Deserializes into the existing info object. Blocks are cleared first so loaded blocks
		/// replace the current ones rather than being appended, and a parse failure is logged but
		/// the indexing pass below still runs.
		/// </summary>
		void Parse(string json)
		{
			var data = fsJsonParser.Parse(json);
			info.blocks.Clear();

			var result = new fsSerializer().TryDeserialize(data,ref info);
			if(result.Failed)
				Log.Error("Cannot parse trigger db: " + result.FormattedMessages);

			// Assigns indexInBlock from list order, so after loading the triggers of a block are
			// numbered 0, 1, 2 and so on.
			foreach(TriggerBlock block in info.blocks)
			{
				for(int i = 0; i != block.triggers.Count; ++i)
				{
					block.triggers[i].indexInBlock = i;
				}
			}
		}

		/// <summary>
		/// Returns false and skips saving when any condition refers to an undeclared key; the
		/// reasons are then in Validator.ValidationError.
		/// </summary>
		public bool TrySave()
		{
			if(Validator == null)
			{
				Validator = new TriggersDBValidator();
			}

			if(Validator.IsValid(this))
			{
				Save();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Builds the root dictionary in a fixed key order: isActive, logsActive, blocks, then
		/// events and the five value lists, each turned into fsData by its own helper.
		/// </summary>
		void Save()
		{
			var serializer = new fsSerializer();

			// One serializer is shared by every block.
			var triggerBlocks = info.blocks.Select(block =>
				{
					return SaveTriggerBlock(serializer, block);
				}).ToList();

			var rootSerialized = new fsData(
				new Dictionary<string, fsData> {
				{ "isActive", new fsData(info.isActive) },
				{ "logsActive", new fsData(info.logsActive) },
				{ "blocks", new fsData(triggerBlocks)}
			});

			rootSerialized.AsDictionary.Add("events", SaveEvents(info.events));
			rootSerialized.AsDictionary.Add("intValues", SaveIntValue(info.intValues));
			rootSerialized.AsDictionary.Add("floatValues", SaveFloatValue(info.floatValues));
			rootSerialized.AsDictionary.Add("boolValues", SaveBoolValues(info.boolValues));
			rootSerialized.AsDictionary.Add("stringValues", SaveStringsValue(info.stringValues));
			rootSerialized.AsDictionary.Add("setValues", SaveSetValues(info.setValues));

			var json = fsJsonPrinter.PrettyJson(rootSerialized);
		}

		/// <summary>
		/// Lets FullSerializer handle the triggers list, with conditions passing through
		/// ConditionConverter, then wraps it with the block's own fields.
		/// </summary>
		static fsData SaveTriggerBlock(fsSerializer serializer, TriggerBlock triggerBlock )
		{
			fsData blockSerialized;       

			var result = serializer.TrySerialize(triggerBlock.triggers.GetType(), triggerBlock.triggers, out blockSerialized);
			// Demands that the list serialized with no failure and no warnings before the block is
			// assembled.
			result.AssertSuccessWithoutWarnings();

			var serialized = new fsData(new Dictionary<string, fsData>());

			serialized.AsDictionary["key"] = new fsData(triggerBlock.key);
			serialized.AsDictionary["isDelimiter"] = new fsData(triggerBlock.isDelimiter);
			serialized.AsDictionary["isActive"] = new fsData(triggerBlock.isActive);
			serialized.AsDictionary["triggers"] = blockSerialized;
			serialized.AsDictionary["isDynamic"] = new fsData(triggerBlock.isDynamic);
			serialized.AsDictionary["index"] = new fsData(triggerBlock.index);

			return serialized;
		}

		/// <summary>
		/// Events are plain names, stored as a JSON array of strings.
		/// </summary>
		static fsData SaveEvents(List<string> values)
		{
			return new fsData(values.Select(value => new fsData(value)).ToList());
		}

		/// <summary>
		/// Each value becomes an object with key, value and resetOnStart; the float, bool and
		/// string helpers below use the same layout.
		/// </summary>
		static fsData SaveIntValue(List<TriggerIntValue> values)
		{
			var intValues = new List<fsData>();

			foreach(var serializable in values)
			{
				var intValueSerialized = new fsData(new Dictionary<string, fsData>());

				intValueSerialized.AsDictionary.Add("key", new fsData(serializable.key));
				intValueSerialized.AsDictionary.Add("value", new fsData(serializable.value));
				intValueSerialized.AsDictionary.Add("resetOnStart", new fsData(serializable.resetOnStart));

				intValues.Add(intValueSerialized);
			}

			return new fsData(intValues);
		}

		static fsData SaveFloatValue(List<TriggerFloatValue> values)
		{
			var floatValues = new List<fsData>();

			foreach(var serializable in values)
			{
				var floatValueSerialized = new fsData(new Dictionary<string, fsData>());

				floatValueSerialized.AsDictionary.Add("key", new fsData(serializable.key));
				floatValueSerialized.AsDictionary.Add("value", new fsData(serializable.value));
				floatValueSerialized.AsDictionary.Add("resetOnStart", new fsData(serializable.resetOnStart));

				floatValues.Add(floatValueSerialized);
			}

			return new fsData(floatValues);
		}

		static fsData SaveBoolValues(List<TriggerBoolValue> values)
		{
			var boolValues = new List<fsData>();

			foreach(var serializable in values)
			{
				var boolValueSerialized = new fsData(new Dictionary<string, fsData>());

				boolValueSerialized.AsDictionary.Add("key", new fsData(serializable.key));
				boolValueSerialized.AsDictionary.Add("value", new fsData(serializable.value));
				boolValueSerialized.AsDictionary.Add("resetOnStart", new fsData(serializable.resetOnStart));

				boolValues.Add(boolValueSerialized);
			}

			return new fsData(boolValues);
		}

		static fsData SaveStringsValue(List<TriggerStringValue> values)
		{
			var stringValues = new List<fsData>();

			foreach(var serializable in values)
			{
				var stringValueSerialized = new fsData(new Dictionary<string, fsData>());

				stringValueSerialized.AsDictionary.Add("key", new fsData(serializable.key));
				stringValueSerialized.AsDictionary.Add("value", new fsData(serializable.value));
				stringValueSerialized.AsDictionary.Add("resetOnStart", new fsData(serializable.resetOnStart));

				stringValues.Add(stringValueSerialized);
			}

			return new fsData(stringValues);
		}

		/// <summary>
		/// Same layout as the other value helpers, except that value is a nested string array named
		/// values, written in list order.
		/// </summary>
		static fsData SaveSetValues(List<TriggerSetValue> values)
		{
			var setValues = new List<fsData>();

			foreach(var serializable in values)
			{
				var setValueSerialized = new fsData(new Dictionary<string, fsData>());

				setValueSerialized.AsDictionary.Add("key", new fsData(serializable.key));

				var setElements = new fsData(new List<fsData>());
				foreach(var element in serializable.values)
				{
					setElements.AsList.Add(new fsData(element));
				}

				setValueSerialized.AsDictionary.Add("values", setElements);
				setValueSerialized.AsDictionary.Add("resetOnStart", new fsData(serializable.resetOnStart));

				setValues.Add(setValueSerialized);
			}

			return new fsData(setValues);
		}
	}

	/// <summary>
	/// Walks every condition tree in a database and collects one message per reference to an
	/// undeclared key. ValidationStack holds the path to the current node for those messages.
	/// </summary>
	public class TriggersDBValidator
	{
		List<string> ValidationErrors = new List<string>();
		Stack<string> ValidationStack = new Stack<string>();

		List<string> possibleEvents;
		List<string> possibleInts;
		List<string> possibleFloats;
		List<string> possibleBools;
		List<string> possibleStrings;
		List<string> possibleSets;
		List<string> possibleTriggers;

		public string ValidationError
		{
			get;
			private set;
		}

		/// <summary>
		/// Rebuilds the lists of declared keys from the database on every call, so results never
		/// come from an earlier database. The return value is true only when no error was
		/// collected.
		/// </summary>
		public bool IsValid(TriggersDB triggersDb)
		{
			ValidationErrors.Clear();
			ValidationStack.Clear();

			possibleEvents = new List<string>(triggersDb.info.events);
			possibleInts = new List<string>(triggersDb.info.intValues.Select(x => x.key).ToArray());
			possibleFloats = new List<string>(triggersDb.info.floatValues.Select(x => x.key).ToArray());
			possibleBools = new List<string>(triggersDb.info.boolValues.Select(x => x.key).ToArray());
			possibleStrings = new List<string>(triggersDb.info.stringValues.Select(x => x.key).ToArray());
			possibleSets = new List<string>(triggersDb.info.setValues.Select(x => x.key).ToArray());

			var allTriggers = new List<TriggersDB.Trigger>();
			foreach(var block in triggersDb.info.blocks)
			{
				allTriggers.AddRange(block.triggers);
			}

			// Trigger keys come from every block, so a TriggerDisposed condition may name a
			// trigger in any block.
			possibleTriggers = new List<string>(allTriggers.Select(x => x.key).ToArray());

			foreach(var block in triggersDb.info.blocks)
			{
				// Each push is paired with a pop once that level is done, so the stack again holds
				// only the block key when the next trigger starts.
				ValidationStack.Push(block.key);

				foreach(var trigger in block.triggers)
				{
					ValidationStack.Push(trigger.key);

					foreach(var condition in trigger.conditionsSequence)
					{
						ValidateCondition(condition);
					}

					ValidationStack.Pop();
				}

				ValidationStack.Pop();
			}


			if(ValidationErrors.Count == 0)
			{
				ValidationError = null;
				return true;
			}

			// All errors are joined into one string, divided by a dashed line between each pair of
			// messages.
			ValidationError = string.Join("\r\n   ----------------------   \r\n", ValidationErrors.ToArray());
			return false;
		}

		/// <summary>
		/// Recurses through operator nodes, pushing a label for each side, and checks ValueKey of
		/// leaf nodes against the list of declared keys for that type. Null and Undefined nodes
		/// pass without checks.
		/// </summary>
		void ValidateCondition(TriggersDB.Condition condition)
		{
			if(condition == null)
				return;
	
			var type = condition.Type;

			switch( type )
			{
				case ConditionType.Undefined:
				{
					break;
				}
			
				case ConditionType.And:
				{
					ValidationStack.Push("AND_LEFT");
					ValidateCondition(condition.LeftHandCondition);
					ValidationStack.Pop();
					ValidationStack.Push("AND_RIGHT");
					ValidateCondition(condition.RightHandCondition);
					ValidationStack.Pop();
					break;
				}

				case ConditionType.Or:
				{
					ValidationStack.Push("OR_LEFT");
					ValidateCondition(condition.LeftHandCondition);
					ValidationStack.Pop();
					ValidationStack.Push("OR_RIGHT");
					ValidateCondition(condition.RightHandCondition);
					ValidationStack.Pop();
					break;
				}
	
				// Only the left child is checked for Not, matching the single operand it takes.
				case ConditionType.Not:
				{
					ValidationStack.Push("NOT");
					ValidateCondition(condition.LeftHandCondition);
					ValidationStack.Pop();
					break;
				}
		
				case ConditionType.Event:
				{
					if(!possibleEvents.Contains(condition.ValueKey))
					{
						var valResultPath = GenerateValidationPath();
						var error = string.Format("Event key {0} inside condition at {1}", condition.ValueKey, valResultPath);
						ValidationErrors.Add(error);
					}
					break;
				}

				case ConditionType.IntValue:
				{
					if( !possibleInts.Contains(condition.ValueKey) )
					{
						var valResultPath = GenerateValidationPath();
						var error = string.Format("Int key {0} inside condition at {1}", condition.ValueKey, valResultPath);
						ValidationErrors.Add(error);

					}

					// An IntValue of int.MaxValue marks that the right operand is given by key in
					// StringValue, so only then is StringValue checked against the int keys.
					bool simpleValueIsInt = condition.IntValue != int.MaxValue;

					if(condition.StringValue != null && !simpleValueIsInt && !possibleInts.Contains(condition.StringValue))
					{
						var valResultPath = GenerateValidationPath();
						var error = string.Format("Right hand int key {0} inside condition at {1}", condition.StringValue, valResultPath);
						ValidationErrors.Add(error);
					}

					break;
				}

				case ConditionType.FloatValue:
				{
					if(!possibleFloats.Contains(condition.ValueKey) )
					{
						var valResultPath = GenerateValidationPath();
						var error = string.Format("Float key {0} inside condition at {1}", condition.ValueKey, valResultPath);
						ValidationErrors.Add(error);
					}

					// The float case follows the same rule, with float.MaxValue as the marker.
					bool simpleValueIsFloat = condition.FloatValue != float.MaxValue;

					if(condition.StringValue != null && !simpleValueIsFloat && !possibleFloats.Contains(condition.StringValue))
					{
						var valResultPath = GenerateValidationPath();
						var error = string.Format("Right hand float key {0} inside condition at {1}", condition.StringValue, valResultPath);
						ValidationErrors.Add(error);
					}

					break;
				}

				case ConditionType.BoolValue:
				{
					if(!possibleBools.Contains(condition.ValueKey))
					{
						var valResultPath = GenerateValidationPath();
						var error = string.Format("Bool key {0} inside condition at {1}", condition.ValueKey, valResultPath);
						ValidationErrors.Add(error);
					}
					break;
				}

				case ConditionType.StringValue:
				{
					if(!possibleStrings.Contains(condition.ValueKey))
					{
						var valResultPath = GenerateValidationPath();
						var error = string.Format("String key {0} inside condition at {1}", condition.ValueKey, valResultPath);
						ValidationErrors.Add(error);
					}
					break;
				}

				case ConditionType.SetValue:
				{
					if(!possibleSets.Contains(condition.ValueKey))
					{
						var valResultPath = GenerateValidationPath();
						var error = string.Format("Set key {0} inside condition at {1}", condition.ValueKey, valResultPath);
						ValidationErrors.Add(error);
					}
					break;
				}

				case ConditionType.TriggerDisposed:
				{
					if(!possibleTriggers.Contains(condition.ValueKey))
					{
						var valResultPath = GenerateValidationPath();
						var error = string.Format("Trigger key {0} inside condition at {1}", condition.ValueKey, valResultPath);
						ValidationErrors.Add(error);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Stack.ToArray returns the newest entry first, so it is reversed to read from the root.
		/// For block "B", trigger "T" and the left side of an And, the path is
		/// "B&gt;T&gt;AND_LEFT".
		/// </summary>
		string GenerateValidationPath()
		{
			var array = ValidationStack.ToArray();
			Array.Reverse(array);
			return string.Join(">", array);
		}
	}
}
