/*
 * Event data for AnimalStateLooking. TextKey is the phrase passed to Say, and OnFinish, which may
 * be null, runs after the Look behaviour completes.
 */
using System;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class LookingEventArgs : EventArgs
    {
        public LookingEventArgs(string textKey, Action onFinish)
        {
            TextKey = textKey;
            OnFinish = onFinish;
        }

        public string TextKey { get; private set; }
        public Action OnFinish { get; private set; }
    }
}
