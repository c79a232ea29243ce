/*
 * Asset that configures field-modification logging: a master switch, format strings looked up by
 * key, and per-type switches looked up by type name. The lookups do not consult the master switch,
 * so callers read LogsEnabled separately.
 */
using System;
using Discord;
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
	/// <summary>
	/// Field modifications log settings.
	/// </summary>
	[Discord.InjectableAsset(Discord.InjectableScope.Dialog, "GameDesign/FieldModsLogSettings", AssetBundle="match3/base")]
	[CreateAssetMenu(fileName="FieldModsLogSettings", menuName="ValroNex/Match3/FieldModsLogSettings", order=0)]
	public class LogSettings : BaseScriptableObject
	{
		/// <summary>
		/// Serialized pair linking a lookup key to its format string.
		/// </summary>
		[System.Serializable]
		public class Entry
		{
			[SerializeField]
			private string key;
			[SerializeField]
			private string format;

			public string Key { get { return key; } }
			public string Format { get { return format; } }
		}

		[System.Serializable]
		public class TypeLog
		{
			[SerializeField]
			private string typeName;
			[SerializeField]
			private bool enabled;

			public TypeLog(string typeName, bool enabled)
			{
				this.typeName = typeName;
				this.enabled = enabled;
			}

			public string TypeName { get { return typeName; } }
			public bool Enabled { get { return enabled; } }
		}

		[SerializeField]
		private bool enabled;

		[SerializeField]
		private Entry[] entries;

		[SerializeField]
		private TypeLog[] types;

		public bool LogsEnabled { get { return enabled; } }
		
		/// <summary>
		/// Linear scan with case-sensitive ordinal matching, where the first entry with the key
		/// wins and string.Empty comes back when none match.
		/// </summary>
		public string GetFormat(string key)
		{
			for (var i = 0; i < entries.Length; i++)
			{
				var entry = entries[i];
				if (entry.Key.Equals(key))
				{
					return entry.Format;
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// The first matching type name decides, and a type that is not listed counts as disabled.
		/// </summary>
		public bool CanLogMod(string typeName)
		{
			for (int i = 0; i < types.Length; i++)
			{
				var type = types[i];
				if (type.TypeName.Equals(typeName))
				{
					return type.Enabled;
				}
			}
			return false;
		}
	}
}
