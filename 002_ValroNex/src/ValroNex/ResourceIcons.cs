/*
 * Maps each Resource to a set of sprites and offsets kept in a serialized list, loaded as an
 * injectable asset. Every lookup goes through FindItem, which scans the list and returns the first
 * matching entry, or null with a warning. GetSprite and GetWishSprite then pick one sprite from
 * that entry and log a separate warning when that sprite is unset.
 */
using UnityEngine;
using Discord;
using ValroNex.Wishes;
using System.Collections.Generic;

namespace ValroNex {
	[Discord.InjectableAsset(Discord.InjectableScope.Main, "Wishes/ResourceIcons", AssetBundle = "farm/base_db")]
	[CreateAssetMenu(fileName = "ResourceIcons", menuName = "ValroNex/Wishes/ResourceIcons", order = 4)]
	public class ResourceIcons : BaseScriptableObject {
		[System.Serializable]
		public class Item {
			public Resource resource;
			public Sprite icon;
			public Sprite wishIcon;
			public Sprite boxIcon;
			public Vector2 boxOffset;
			public Sprite fillingIcon;
			public Vector2 fillingOffset;
		}

		[SerializeField] List<Item> icons;

		private Item FindItem(Resource res) {
			Item item = null;
			var found = false;
			// The loop stops at the first match, so if a resource is listed twice, the earlier
			// entry wins and the later one is never returned.
			for(var i = 0; i < icons.Count && !found; i++) {
				var it = icons[i];
				if(it.resource == res) {
					found = true;
					item = it;
				}
			}
			if(!found) {
				Discord.Log.Warning("Item for Resource {0} not found", res);
			}
			return item;
		}

		public Sprite GetSprite(Resource res) {
			var item = FindItem(res);
			var ok = item != null;
			if(ok && item.icon == null) {
				Discord.Log.Warning("Icon for Resource {0} is null", res);
			}
			// Null is returned both when the resource has no entry and when its icon is unset;
			// only the logged warning tells the two cases apart.
			return ok ? item.icon : null;
		}

		public Sprite GetWishSprite(Resource res) {
			var item = FindItem(res);
			var ok = item != null;
			if(ok && item.wishIcon == null) {
				Discord.Log.Warning("Wish Icon for Resource {0} is null", res);
			}
			return ok ? item.wishIcon : null;
		}

		public Item GetItem(Resource resource) {
			return FindItem(resource);
		}
	}
}
