/*
 * Event data for the static state. Both public flags default to true and can be changed after
 * construction.
 */
using System;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class StaticEventArgs : EventArgs
    {
        public bool isInstantStartEnter = true;
        public bool isInstantDeferredEnter = true;

        public StaticEventArgs()
        {
        }
    }
}
