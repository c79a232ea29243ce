/*
 * Gives each animal archetype one accessory per AccessoryKeys value, fixed the first time it is
 * set and saved to cloud storage. The pool is loaded when the core starts, and later calls for an
 * archetype keep its earlier choice.
 */
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.Extensions;
using ValroNex.Farm.Info;
using UnityDI;

namespace ValroNex.Farm
{
	[InjectableObject(InjectableScope.Singleton, typeof(AccessoryGenerator), null)]
	public class AccessoryController : AccessoryGenerator, IDependent
	{
		/// <summary>
		/// Null until OnStart runs, so both public methods need the core to have started.
		/// </summary>
		private Dictionary<AnimalArcheType, Dictionary<AccessoryKeys, string>> accessoryPool;
		
		[Dependency]
		protected CloudStorage storage;

		[Dependency]
		protected Core core;

		private const string ACCESSORY_POOL_STORAGE_KEY = "accessory_pool";

		public void SetAccessoryListForAnimal(AnimalArcheType animalType, IList<string> accessories)
		{
			if (accessoryPool.ContainsKey(animalType))
			{
				return;
			}
			
			// The list must hold at least one entry per AccessoryKeys value, otherwise indexing
			// throws. Any extra entries are ignored.
			var shuffledAccessories = accessories.OrderByRandom().ToList();
			int counter = 0;
			
			accessoryPool[animalType] = new Dictionary<AccessoryKeys, string>();
			foreach (AccessoryKeys key in System.Enum.GetValues(typeof(AccessoryKeys)))
			{
				accessoryPool[animalType][key] = shuffledAccessories[counter];
				counter++;
			}
			
			// Stores the whole pool each time a new archetype is added.
			storage.Put(ACCESSORY_POOL_STORAGE_KEY, accessoryPool);
		}
		
		/// <summary>
		/// Results follow the order of keys. Missing keys are skipped, and an unknown archetype
		/// yields an empty list.
		/// </summary>
		public List<string> GetAccessoriesByType(AnimalArcheType animalType, AccessoryKeys[] keys)
		{
			var accessories = new List<string>();
			
			if (accessoryPool.ContainsKey(animalType))
			{
				foreach (AccessoryKeys key in keys)
				{
					if (accessoryPool[animalType].ContainsKey(key))
					{
						accessories.Add(accessoryPool[animalType][key]);
					}
				}
			}

			return accessories;
		}

		public void OnInjected()
		{
			core.onStart += OnStart;
		}

		private void OnStart()
		{
			// With nothing stored, it starts from an empty pool.
			accessoryPool = storage.Get<Dictionary<AnimalArcheType, Dictionary<AccessoryKeys, string>>>(ACCESSORY_POOL_STORAGE_KEY)
				?? new Dictionary<AnimalArcheType, Dictionary<AccessoryKeys, string>>();
		}
	}
}
