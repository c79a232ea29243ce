/*
 * Extension methods that rotate a Direction a quarter turn. Clockwise goes Down, Left, Up, Right
 * and back to Down; counter-clockwise walks the same cycle backwards, so applying one after the
 * other returns the starting value. None maps to itself.
 */
using System;
using UnityEngine;

namespace ValroNex
{
    public static class DirectionExtension
    {
        public static Direction GetClockWise(this Direction direction)
        {
            switch (direction)
            {
                case Direction.Down:
                    return Direction.Left;
                case Direction.Left:
                    return Direction.Up;
                case Direction.Up:
                    return Direction.Right;
                case Direction.Right:
                    return Direction.Down;
                case Direction.None:
                    return Direction.None;
                // Reached only by Direction values outside the five listed, such as a cast
                // integer; it throws NotImplementedException naming that value.
                default:
                    string message = string.Format("Can not find clockWise direction for {0}", direction);
                    throw new NotImplementedException(message);
            }
        }

        public static Direction GetCounterClockWise(this Direction direction)
        {
            switch (direction)
            {
                case Direction.Down:
                    return Direction.Right;
                case Direction.Right:
                    return Direction.Up;
                case Direction.Up:
                    return Direction.Left;
                case Direction.Left:
                    return Direction.Down;
                case Direction.None:
                    return Direction.None;
                default:
                    string message = string.Format("Can not find counterClockWise direction for {0}", direction);
                    throw new NotImplementedException(message);
            }
        }
    }
}
