/*
 * Fluent holder for one movement request read by NewAstarMove: each setter stores one value and
 * returns the same instance so calls chain. Unset callbacks stay null and an unset destination is
 * the origin. The path and repath callbacks are kept apart because NewAstarMove.Move uses
 * OnPathFound and OnEndMoveOnPath while Repath uses the repath pair; OnStuck receives the position
 * where the agent got stuck.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

namespace ValroNex.Farm.Pathfinding
{
	public class MovingBuilder
    {
        /// <summary>
        /// Decides the speed in FarmAIPath and whether NewAstarMove's stuck check runs.
        /// </summary>
        public MovementType Type { get; private set; }

        public Vector3 Destination { get; private set; }

        public Action OnPathFound { get; private set; }
        public Action OnRepathFound { get; private set; }

        public Action OnEndMoveOnPath { get; private set; }
        public Action OnEndMoveOnRepath { get; private set; }

        public Action<Vector3> OnStuck { get; private set; }

        public MovingBuilder SetMovementType(MovementType type)
        {
            Type = type;
            return this;
        }

        public MovingBuilder SetMovementDestination(Vector3 destination)
        {
            Destination = destination;
            return this;
        }

        public MovingBuilder SetOnPathFound(Action action)
        {
            OnPathFound = action;
            return this;
        }

        public MovingBuilder SetOnRepathFound(Action action)
        {
            OnRepathFound = action;
            return this;
        }

        public MovingBuilder SetOnEndMoveOnPath(Action action)
        {
            OnEndMoveOnPath = action;
            return this;
        }

        public MovingBuilder SetOnEndMoveOnRepath(Action action)
        {
            OnEndMoveOnRepath = action;
            return this;
        }

        public MovingBuilder SetOnStuck(Action<Vector3> action)
        {
            OnStuck = action;
            return this;
        }
    }
}
