/*
 * Event data for the interactions state. That state checks the type but reads nothing from Data.
 */
using System;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class InteractionsEventArgs : EventArgs
    {
        public InteractionsEventArgs(object data)
        {
            Data = data;
        }

        public object Data { get; private set; }
    }
}
