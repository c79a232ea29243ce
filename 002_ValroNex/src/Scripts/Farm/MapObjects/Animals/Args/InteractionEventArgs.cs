/*
 * Event data for one interaction. Data is untyped and is passed unchanged to the interaction
 * behaviour.
 */
using System;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class InteractionEventArgs : EventArgs
    {
        public InteractionEventArgs(object data)
        {
            Data = data;
        }

        public object Data { get; private set; }
    }
}
