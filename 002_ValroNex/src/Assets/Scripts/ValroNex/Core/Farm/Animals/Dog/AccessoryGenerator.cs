/*
 * Declares setting accessory names for each animal archetype and getting a list back by archetype
 * and key array. AccessoryKeys run from A = 0 to E = 4.
 */
using System.Collections.Generic;

using ValroNex.Farm.Info;

namespace ValroNex.Farm
{
	public enum AccessoryKeys : int
	{
		A,
		B,
		C,
		D,
		E
	}
	
	public interface AccessoryGenerator
	{
		void SetAccessoryListForAnimal( AnimalArcheType animalType, IList<string> accessories );
		
		List<string> GetAccessoriesByType( AnimalArcheType animalType, AccessoryKeys[] keys );
	}
}
