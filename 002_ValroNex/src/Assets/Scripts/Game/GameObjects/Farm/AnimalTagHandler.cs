/*
 * Lends animals single-bit integer tags from a pool, one per animal, and takes them back; tags
 * leave from the front of the list and return to its end.
 */
using System.Collections.Generic;
using ValroNex.Farm.MapObjects.Animals;
using UnityEngine;

namespace ValroNex.Farm
{
	public class AnimalTagHandler
	{
		private List<int> freeAnimalTags = new List<int>();
		private Dictionary<AnimalView, int> takenAnimalTags = new Dictionary<AnimalView, int>();
		
		
		
		public void Init(int tagNumber = 10)
		{
			var max = Mathf.Clamp(tagNumber, 0, 32);
			// The loop starts at 1, so bit 0 is never used; the default 10 gives nine tags, 2
			// through 512.
			for (var i = 1; i < max; i++)
			{
				freeAnimalTags.Add(1 << i);
			}
		}

		public int GetFreeAnimalTag(AnimalView animal)
		{
			var tag = 0;
			// An empty pool yields 0 and leaves any tag the animal holds; otherwise a held tag is
			// swapped out and returned.
			if (freeAnimalTags.Count > 0)
			{
				tag = freeAnimalTags[0];
				freeAnimalTags.RemoveAt(0);
				if (takenAnimalTags.ContainsKey(animal))
				{
					freeAnimalTags.Add(takenAnimalTags[animal]);
					takenAnimalTags[animal] = tag;
				}
				else
				{
					takenAnimalTags.Add(animal, tag);
				}
			}

			return tag;
		}
		
		public void FreeAnimalTag(AnimalView animal)
		{
			if (takenAnimalTags.ContainsKey(animal))
			{
				freeAnimalTags.Add(takenAnimalTags[animal]);
				takenAnimalTags.Remove(animal);
			}
		}
	}
}
