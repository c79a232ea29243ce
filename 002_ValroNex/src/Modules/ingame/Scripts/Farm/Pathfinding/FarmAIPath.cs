/*
 * Extends the A* AIPath follower with per-request speed and callbacks. SearchPath picks the speed
 * from a MovementType, stores the found and end callbacks and starts a Seeker search; the base
 * class then follows the result. The OnPathComplete and OnTargetReached overrides run the base
 * logic first and then the stored callbacks, the latter after starting a random yaw tween. The
 * elevation overrides add the vertical difference to the base result.
 */
using Pathfinding;
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using DG.Tweening;

namespace ValroNex.Farm.Pathfinding
{
	public class FarmAIPath : AIPath
    {
        private OnPathDelegate onPathFound;
        private Action onEndMove;
        private float movingSpeed = 5.0f;
        private float runningSpeed = 10.0f;

        public void SetSpeedParams(float movingSpeed, float runningSpeed)
        {
            this.movingSpeed = movingSpeed;
            this.runningSpeed = runningSpeed;
        }

        public void ResetEndMoveAction()
        {
            onEndMove = null;
        }

        public void SearchPath(MovementType type, Vector3? targetPosition, OnPathDelegate onPathFound, Action onEndMove)
        {
            // A null target only logs, so speed and the previous request's callbacks stay as they
            // were.
            if (!targetPosition.HasValue)
            {
                Debug.Log("TargetPosition is null");
                return;
            }

            // Records the request time and clears canSearchAgain, the base class fields for a
            // pending search, before the search starts.
            lastRepath = Time.time;
            canSearchAgain = false;

            this.speed = GetSpeedByType(type);
            this.onPathFound = onPathFound;
            this.onEndMove = onEndMove;

            seeker.StartPath(GetFeetPosition(), targetPosition.Value);
        }

        private float GetSpeedByType(MovementType type)
        {
            // Stopping moves at walking speed; Standing or any other value gives 0, so the agent
            // stays put.
            switch (type)
            {
                case MovementType.Moving:
                    return movingSpeed;
                case MovementType.Running:
                    return runningSpeed;
                case MovementType.Stopping:
                    return movingSpeed;

                default:
                    return 0;
            }
        }

        public override void OnPathComplete(Path _p)
        {
            base.OnPathComplete(_p);

            if(onPathFound != null)
            {
                onPathFound(_p);
            }
        }

        public override void OnTargetReached()
        {
            base.OnTargetReached();

            // Random yaw between -40 and 140 degrees over half a second, started before the end
            // callback runs.
            transform.DORotate(new Vector3(0, UnityEngine.Random.Range(-40.0f, 140.0f), 0), 0.5f); 

            if(onEndMove != null)
            {
                onEndMove();
            }
        }

        protected override float GetRVOElevation(Vector3 difference)
        {
            return difference.y;
        }

        protected override float GetPointElevation(Vector3 difference, float deltaTime)
        {
            return base.GetPointElevation(difference, deltaTime) + difference.y;
        }
    }
}
