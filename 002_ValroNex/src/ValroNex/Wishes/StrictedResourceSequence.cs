/*
 * Serialized table of per-level entries, each giving a level number, a simple resource and an
 * extra resource. The same type is registered as an injectable asset for the main scope and for an
 * event bundle. Every lookup scans the data array in stored order.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ValroNex.Wishes {
	[Discord.InjectableAsset(Discord.InjectableScope.Main, "Wishes/StrictedResourceSequence", AssetBundle = "farm/base_db", Name = "Farm")]
	[Discord.InjectableAsset(Discord.InjectableScope.Event, "EventStrictResources", AssetBundle = "event/snowadventure", Name = "SnowAdventureEvent")]
	[CreateAssetMenu(fileName = "Stricted Resource Sequence", menuName = "ValroNex/Rewards/StrictedResourceSequence")]
	public class StrictedResourceSequence : BaseScriptableObject {
		[System.Serializable]
		public class Element {
			[SerializeField] int level;
			[SerializeField] Resource simpleResource;
			[SerializeField] Resource extraResource;

			public int Level {
				get { return level; }
			}

			public Resource SimpleResource {
				get { return simpleResource; }
			}

			public Resource ExtraResource {
				get { return extraResource; }
			}
		}

		[SerializeField] Element[] data;

		public Element GetDataForLevel(int levelIndex) {
			// Returns the first entry whose level equals levelIndex, or null if there is none.
			var res = data.FirstOrDefault(x => x.Level == levelIndex);
			return res;
		}

		public int GetNextLevelWithToolBox(int currentLevel) {
			// Takes the first matching entry in array order, not the lowest level. For toolbox
			// entries stored as levels 10 then 5 with currentLevel 3, it returns 10. It returns -1
			// when nothing matches.
			var item = data.FirstOrDefault(x => x.Level >= currentLevel && x.ExtraResource == Resource.Toolbox);
			return item != null ? item.Level : -1;
		}

		public int[] GetLevelsWithToolBox() {
			// Levels come back in array order, and duplicates are kept.
			return data.ToList().FindAll(x => x.ExtraResource == Resource.Toolbox).ToList().ConvertAll(x => x.Level).ToArray();
		}
	}
}
