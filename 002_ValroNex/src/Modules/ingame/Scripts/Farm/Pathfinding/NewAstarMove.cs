/*
 * Moves an agent through FarmAIPath using MovingBuilder requests. Move stores the builder as
 * current and asks FarmAIPath for a path with its type, destination and callbacks; Repath repeats
 * the search with the repath callbacks. When a move ends, its end callback runs and the current
 * builder falls back to a Standing default. Each frame StuckingCheck measures real speed while
 * moving. After too many slow frames it replaces the request with a Stopping move to the current
 * position, whose end callback reports the stuck position and then runs the original end callback.
 */
using UnityEngine;
using Time = UnityEngine.Time;
using System;
using Pathfinding;
using Discord;
using Object = UnityEngine.Object;

namespace ValroNex.Farm.Pathfinding
{
    public class NewAstarMove : BaseMonoBehaviour
    {
        [SerializeField]
        private int stuckUpdatesThreshold = 20;

        [GetComponent(ComponentLocation.Self)]
        private global::Pathfinding.RVO.RVOController rvoController;

        [GetComponent(ComponentLocation.Self)]
        private Seeker seeker;

        [GetComponent(ComponentLocation.Self)]
        private FarmAIPath aiPath;

        private MovingBuilder currentBuilder;
        private Vector3 lastPosition;
        private int stuckUpdates = 0;

        private void Awake()
        {
            BuildUp();

            SetDefaultBuilder();
        }

        private void SetDefaultBuilder()
        {
            // Standing has speed 0 in FarmAIPath and does not count as moving, so the stuck check
            // stays idle.
            currentBuilder = new MovingBuilder().SetMovementType(MovementType.Standing);
        }

        void Update()
        {
            StuckingCheck();
        }

        private void StuckingCheck()
        {
            Vector3 position = transform.position;

            // Only Moving or Running with canMove set are checked; paused, locked and Stopping
            // moves are skipped, but lastPosition is still updated below.
            if (IsMoving())
            {
                Vector3 velocity = position - lastPosition;
                float velocityMagnitude = velocity.magnitude / Time.deltaTime;
                float speed = aiPath.speed;
                
                // Under 20% of the current aiPath speed is a slow frame: at speed 10, below 2
                // units per second. One faster frame resets the count.
                if (velocityMagnitude <= speed * 0.2f)
                {
                    stuckUpdates += 1;
                }
                else
                {
                    stuckUpdates = 0;
                }                

                if (stuckUpdates > stuckUpdatesThreshold)
                {
                    Log.Info("{0} stuck", name);

                    // The Stopping move keeps the stuck check off until it ends, since Stopping is
                    // not a moving type.
                    Move(GetStuckBuilder());

                    stuckUpdates = 0;
                }
            }

            lastPosition = position;
        }

        private MovingBuilder GetStuckBuilder()
        {
            // Copied out because Move replaces currentBuilder with the new builder.
            Action onPathFound = currentBuilder.OnPathFound;
            Action<Vector3> onStuck = currentBuilder.OnStuck;
            Action onEndMove = currentBuilder.OnEndMoveOnPath;

            MovingBuilder builder = new MovingBuilder()
                .SetMovementType(MovementType.Stopping)
                .SetMovementDestination(transform.position)
                .SetOnPathFound(onPathFound)
                .SetOnEndMoveOnPath(() =>
                {
                    if (onStuck != null)
                    {
                        onStuck(transform.position);
                    }

                    if(onEndMove != null)
                    {
                        onEndMove();
                    }
                });

            return builder;
        }

        private bool IsMoving()
        {
            return (currentBuilder.Type == MovementType.Moving
                || currentBuilder.Type == MovementType.Running) && aiPath.canMove;
        }

        internal void SetAstarTag(int tagId)
        {
            int tagsSum = 1 | tagId;
            seeker.traversableTags = tagsSum;
        }

        public void SetSpeed(float movingSpeed, float runningSpeed)
        {
            aiPath.SetSpeedParams(movingSpeed, runningSpeed);
        }

        public void ResetEndMoveAction()
        {
            aiPath.ResetEndMoveAction();
        }

        public void Move(MovingBuilder builder)
        {
            currentBuilder = builder;

            Move(currentBuilder.OnPathFound, currentBuilder.OnEndMoveOnPath);
        }

        public void Repath()
        {
            Move(currentBuilder.OnRepathFound, currentBuilder.OnEndMoveOnRepath);
        }

        private void Move(Action onPathFound, Action onEndMove)
        {
            // Re-enables movement cleared by Pause or SetLocked(true).
            aiPath.canMove = true;

            aiPath.SearchPath(currentBuilder.Type, currentBuilder.Destination, (path) =>
            {
                if (onPathFound != null)
                {
                    onPathFound();
                }
            },
            () =>
            {
                if (onEndMove != null)
                {
                    onEndMove();
                }

                // After the end callback the request is Standing again, so a later Repath searches
                // to the origin at speed 0 with no callbacks.
                SetDefaultBuilder();
            });
        }

        internal void Pause()
        {
            // Only Moving or Running requests are paused; the next Move sets canMove again.
            if(IsMoving())
            {
                aiPath.canMove = false;
            }
        }

        public void SetLocked(bool locked)
        {
            rvoController.locked = locked;
            aiPath.canMove = !locked;
            aiPath.canSearch = !locked;
        }
    }
}
