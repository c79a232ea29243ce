/*
 * Keyed count store with a get and set indexer, a call returning all counts as a dictionary, and a
 * change event carrying the key and two ints.
 */
using System;
using System.Collections.Generic;

namespace ValroNex.Inventories
{
	public interface Inventory<K>
	{
		event Action<K, int, int> OnChanged;
		
		Dictionary<K, int> GetAll();
		
		int this[K key]
		{
			get;
			set;
		}
	}
}
