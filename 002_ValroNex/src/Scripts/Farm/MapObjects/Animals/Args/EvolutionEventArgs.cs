/*
 * Marker event data, with no fields, that AnimalStateEvolution requires before it starts.
 */
using System;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class EvolutionEventArgs : EventArgs
    {
        public EvolutionEventArgs()
        {
        }
    }
}
