/*
 * ResourcePair is a copyable resource and count pair. Reward adds up counts per resource in a
 * dictionary and carries two diamond counters. Keys is a list snapshot rebuilt on each AddResource
 * call, but ChangeResources can replace it with any list, so Keys may stop matching the
 * dictionary. ToResourcePairList exports the dictionary contents as pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.Wishes.Rewards {
	[Serializable]
	public class ResourcePair : ICloneable {
		[SerializeField] public Resource resource;
		[SerializeField] public int count;

		public ResourcePair() {}

		public ResourcePair(Resource res, int v) {
			resource = res;
			count = v;
		}

		public ResourcePair clone {
			get { return Clone() as ResourcePair; }
		}

		public object Clone() {
			ResourcePair r = new ResourcePair();
			r.resource = resource;
			r.count = count;
			return r;
		}
	}

	public class Reward {
		[SerializeField] Dictionary<Resource,int> resourceNumbers = new Dictionary<Resource, int>();

		public int Diamonds { get; set; }

		public int ExtraDiamonds { get; set; }

		public List<Resource> Keys { get; private set; }

		public Reward() {
			// The dictionary is still empty here, so Keys starts as an empty list.
			Keys = new List<Resource>(resourceNumbers.Keys);
			Diamonds = 0;
			ExtraDiamonds = 0;
		}

		public void AddResource(Resource resource, int number) {
			// Resource.Nothing is dropped without changing counts or Keys.
			if(resource == Resource.Nothing) {
				return;
			}
			if(resourceNumbers.ContainsKey(resource)) {
				// Counts accumulate, so adding 3 and then 2 of the same resource stores 5. A
				// negative number subtracts.
				resourceNumbers[resource] = resourceNumbers[resource] + number;
			} else {
				resourceNumbers.Add(resource,number);
			}
			Keys = new List<Resource>(resourceNumbers.Keys);
		}

		public void ChangeResources(List<Resource> newResourceList) {
			Keys = newResourceList;
		}

		public bool Contains(Resource res) {
			return resourceNumbers.ContainsKey(res);
		}

		public int this[Resource resource] {
			get {
				// A resource that was never added reads as 0 rather than throwing.
				return resourceNumbers.ContainsKey(resource) ? resourceNumbers[resource] : 0;
			}
		}

		public List<ResourcePair> ToResourcePairList() {
			var list = new List<ResourcePair>();
			foreach(var res in resourceNumbers.Keys) {
				list.Add(new ResourcePair(res, resourceNumbers[res]));
			}
			return list;
		}
	}
}
