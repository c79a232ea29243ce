/*
 * Marker event data that AnimalStateInteractionsCompletion requires before it stops interactions.
 */
using System;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class InteractionsCompletionEventArgs : EventArgs
    {
        public InteractionsCompletionEventArgs()
        {
        }
    }
}
