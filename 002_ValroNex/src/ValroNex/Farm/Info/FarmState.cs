/*
 * Plain data for one farm: a name, id counters starting at 1, and lists of buildings, animals and
 * unlocked area names, each created empty.
 */
using System.Collections.Generic;

namespace ValroNex.Farm.Info
{
    public class FarmState
    {
        public string name;

        public int nextAnimalId = 1;

        public int nextBuildingId = 1;

        public List<BaseBuildingState> buildings = new List<BaseBuildingState>();

        public List<AnimalState> animals = new List<AnimalState>();

        public List<string> unlockedAreas = new List<string>();

        public FarmState()
        {
        }
    }
}
