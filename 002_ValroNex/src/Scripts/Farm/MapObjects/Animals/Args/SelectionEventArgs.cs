/*
 * Marker event data with no fields; its type alone identifies the event it comes with.
 */
using System;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class SelectionEventArgs : EventArgs
    {
        public SelectionEventArgs()
        {
        }
    }
}
