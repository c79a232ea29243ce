/*
 * Event data for a move: a target Position, an OnFinished callback and an IsRepath flag that
 * defaults to false. All three are set in the constructor and are read-only afterwards.
 */
using System;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Animals.Args
{
    public class MovingEventArgs : EventArgs
    {
        public MovingEventArgs(Vector3 position, Action onFinished, bool isRepath = false)
        {
            Position = position;
            OnFinished = onFinished;
            IsRepath = isRepath;
        }

        public Vector3 Position { get; private set; }
        public Action OnFinished { get; private set; }
        public bool IsRepath { get; private set; }
    }
}
