/*
 * Marker event data, with no fields, that AnimalStateHappiness requires; evolution sends it on
 * completion.
 */
using System;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class HappinessEventArgs : EventArgs
    {
        public HappinessEventArgs()
        {
        }
    }
}
