/*
 * Event data for the awakening state. ByPlayer picks the player-triggered branch over the plain
 * wake-up.
 */
using System;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class AwakeningEventArgs : EventArgs
    {
        public AwakeningEventArgs(bool byPlayer = false)
        {
            ByPlayer = byPlayer;
        }

        public bool ByPlayer { get; private set; }
    }
}
