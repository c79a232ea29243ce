/*
 * Moves one agent along an A* path by hand. Move or Repath ask the Seeker for a path, and
 * OnPathReady may first turn the agent toward the first waypoint before installing the path. Each
 * frame Update then steers the RVOController toward the current waypoint. It moves on to the next
 * waypoint when the agent is close enough or has been slow for too many frames, and ends the move
 * when the waypoints run out or the agent stays on unwalkable ground too long. OnPathComplete
 * clears the path, may tween a final yaw and runs the stored end callback; Pause and Resume only
 * gate Update and keep the path.
 */
using UnityEngine;
using Time = UnityEngine.Time;
using Pathfinding;
using Pathfinding.RVO;
using System;
using Discord;
using DG.Tweening;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace ValroNex.Farm.Pathfinding
{
    public class AstarMove : BaseMonoBehaviour
    {
        [SerializeField]
        private float movingSpeed = 5.0f;

        [SerializeField]
        private float runningSpeed = 10.0f;

        /// <summary>
        /// Number of consecutive slow frames tolerated before Update gives up on the current
        /// waypoint and moves on to the next one.
        /// </summary>
        [SerializeField]
        private int stuckUpdatesThreshold = 20;

        [GetComponent(ComponentLocation.Self)]
        private RVOController rvoController;

        [GetComponent(ComponentLocation.Self)]
        private Seeker _seeker;

        /// <summary>
        /// Null when no path is installed: idle, turning before the first leg, or finished.
        /// </summary>
        public List<Vector3> CurrentPath
        {
            get
            {
                return currentPath == null ? null : currentPath.vectorPath;
            }
        }

        /// <summary>
        /// Kept so Repath can search again to the same point.
        /// </summary>
        private Vector3 _destination;
        /// <summary>
        /// Yaw in degrees that OnPathComplete tweens to, only when _shouldUseDestinationEuler is
        /// set.
        /// </summary>
        private float _destinationRotation;
        private bool _shouldUseDestinationEuler;
        
        private float _speedMultiplier = 1.0f;
        private Path currentPath;
        /// <summary>
        /// Index into vectorPath of the waypoint being steered to; -1 whenever no path is active.
        /// </summary>
        private int currentPathIndex;

        /// <summary>
        /// Position from the previous Update, used to measure actual speed; it starts at the
        /// origin, so the first measured speed is usually large.
        /// </summary>
        private Vector3 lastPosition = Vector3.zero;

        public bool IsMoving
        {
            get;
            set;
        }

        private bool isPaused;

        public bool IsPaused
        {
            get
            {
                return isPaused;
            }
        }

        private void Awake()
        {
            BuildUp();
        }

        /// <summary>
        /// Steering speed passed to the RVO controller; it stays 0 until SetSpeed or
        /// SetRunningEnabled is called.
        /// </summary>
        float currentSpeed;

        private int stuckUpdates = 0;
        private int offMapUpdates = 0;

        private Action _onEndMoveAction;
        private float diffMagnitude;

        public void Update()
        {
            // With no path or while paused the controller gets a zero move each frame, so it stops
            // pushing the agent.
            if (currentPath == null || isPaused)
            {
                rvoController.Move(Vector3.zero);
                return;
            }

            Vector3 velocity = transform.position - lastPosition;

            Vector3 dir = currentPath.vectorPath[currentPathIndex] - transform.position;
                Debug.Log(velocity + " " + dir);

            // Steers at full currentSpeed regardless of distance; the RVO controller handles
            // avoidance.
            rvoController.Move(dir.normalized * currentSpeed);
            diffMagnitude = dir.magnitude;

            float speed = currentSpeed;

            // Displacement over one frame divided by deltaTime gives the measured speed in units
            // per second.
            float velocityMagnitude = velocity.magnitude / Time.deltaTime;

            // Under 20% of the target speed counts as a stuck frame: at speed 5, anything below 1
            // unit per second. One faster frame resets the count.
            if (velocityMagnitude <= speed * 0.2f)
            {
                stuckUpdates += 1;
            }
            else
            {
                stuckUpdates = 0;
            }


            // A waypoint counts as reached within 1.1 agent radii (radius 0.5 means 0.55 units),
            // or is skipped after more than stuckUpdatesThreshold slow frames in a row.
            if (dir.magnitude < rvoController.radius * 1.1f || stuckUpdates > stuckUpdatesThreshold)
            {
                stuckUpdates = 0;
                currentPathIndex += 1;
                // Past the last waypoint the move is over, and the end callback fires from
                // OnPathComplete.
                if (currentPathIndex >= currentPath.vectorPath.Count)
                {
                    //End
                    rvoController.Move(Vector3.zero);
                    OnPathComplete();
                    currentPathIndex = -1;
                    currentPath = null;
                }
            }

            // Still checked on the frame a path ended; it looks at the graph node nearest the
            // agent.
            if (!AstarPath.active.GetNearest(transform.position, NNConstraint.Default).node.Walkable)
            {
                offMapUpdates += 1;
                // More than 30 consecutive frames on an unwalkable node ends the move as if it had
                // completed, including the final rotation and end callback.
                if (offMapUpdates > 30)
                {
                    rvoController.Move(Vector3.zero);
                    OnPathComplete();
                    currentPathIndex = -1;
                    currentPath = null;
                }
            }
            else
            {
                offMapUpdates = 0;
            }

            // Stored last so the next frame's velocity covers exactly one frame.
            lastPosition = transform.position;
        }

        /// <summary>
        /// Searches again from the current position to the last destination; unlike Move, the end
        /// callback is replaced at once, before the path arrives.
        /// </summary>
        public void Repath(Action onPathFound = null, Action onEndMove = null)
        {
            this._onEndMoveAction = onEndMove;

            this._seeker.StartPath(transform.position, _destination, (Path path) =>
            {
                OnPathReady(path);

                if(onPathFound != null)
                {
                    onPathFound();
                }
            });

        }

        public void Move(Vector3 destination, bool rotateToCamera, Action onPathFound = null, Action onEndMoveAction = null)
        {
            this._destination = destination;
            this._shouldUseDestinationEuler = rotateToCamera;
            // Random final yaw between -40 and 140 degrees, applied on arrival only when
            // rotateToCamera is true.
            this._destinationRotation = UnityEngine.Random.Range(-40.0f, 140.0f);

            this._seeker.StartPath(transform.position, _destination, (Path path) =>
                          {
                    OnPathReady(path);

                    // Set only once the path arrives, so a move still running until then keeps its
                    // previous callback.
                    _onEndMoveAction = onEndMoveAction;

                    if(onPathFound != null)
                    {
                        onPathFound();
                    }
              });

        }

        /// <summary>
        /// Uses the target's position and local yaw; the agent turns to that yaw on arrival.
        /// </summary>
        public void Move(Transform destination, Action onPathFound = null, Action onEndMoveAction = null)
        {
            this._destination = destination.position;
            this._shouldUseDestinationEuler = true;
            this._destinationRotation = destination.localEulerAngles.y;

            this._seeker.StartPath(transform.position, _destination, (Path path) =>
            {
                OnPathReady(path);

                _onEndMoveAction = onEndMoveAction;

                if(onPathFound != null)
                {
                    onPathFound();
                }
            });
        }


        public void ResetEndMoveAction()
        {
            _onEndMoveAction = null;
        }

        /// <summary>
        /// Halts without touching the end callback or the pause flag.
        /// </summary>
        internal void Stop()
        {
            IsMoving = false;
            currentPath = null;
            currentPathIndex = -1;
            rvoController.Move(Vector3.zero);
        }

        public void SetLocked(bool locked)
        {
            rvoController.enabled = !locked;
        }

        private void OnPathReady(Path p)
        {
            // Stops the current movement first; a path with fewer than two points leaves the agent
            // idle and no end callback fires.
            Stop();

            if(p.vectorPath.Count < 2)
                return;

            // Replacing the first point with the current position makes the first leg start where
            // the agent actually is.
            p.vectorPath[0] = transform.position;
            
            Vector3 moveDir = p.vectorPath[1];
            moveDir.y = 0;

            float destinationAngle = Tools.Angle(moveDir - p.vectorPath[0]);
            // The turn as a fraction of a full circle, used both as threshold and as tween
            // duration in seconds: a difference of 90 gives 0.25, a quarter-second turn; 0.1 or
            // less starts the path at once.
            float dif = Mathf.Abs(Tools.AngleDiff(transform.eulerAngles.y, destinationAngle) / 360.0f);

            if(dif > 0.1f)
            {
                if(moveDir.magnitude > 0)
                {
                    // The path is installed only when the turn tween completes, so Update idles
                    // during the turn.
                    transform.DOLookAt(moveDir, dif, AxisConstraint.None).OnComplete(()=>
                        {
                            currentPath = p;
                            currentPathIndex = 0;
                        });
                }

            }
            else
            {
                currentPath = p;
                currentPathIndex = 0;
            }
        }


        private void OnPathComplete()
        {
            currentPath = null;
            currentPathIndex = -1;
            

            if(_shouldUseDestinationEuler)
            {
                // Half-second tween to the stored yaw, started before the end callback runs.
                transform.DORotate(new Vector3(0, _destinationRotation, 0), 0.5f); 
            }


            if(_onEndMoveAction != null)
            {
                _onEndMoveAction();
            }
        }

        public void OnDrawGizmos()
        {
            // Draws each leg one unit above the ground, with a sphere on every waypoint except the
            // last.
            if(currentPath != null && currentPath.vectorPath.Count >= 2)
            {
                Gizmos.color = Color.magenta;
                for(int i = 0; i < currentPath.vectorPath.Count - 1; i++)
                {
                    Gizmos.DrawLine(currentPath.vectorPath[i] + new Vector3(0, 1, 0), currentPath.vectorPath[i + 1] + new Vector3(0, 1, 0));
                    Gizmos.DrawWireSphere(currentPath.vectorPath[i], 0.5f);
                }
            }
        }

        internal void SetAstarTag(int tagId)
        {
            // tagId is OR'ed in as a mask, not shifted: tagId 4 gives 5, allowing tags 0 and 2.
            int tagsSum = 1 | tagId;
            _seeker.traversableTags = tagsSum;
        }

        public void SetSpeed(float movingSpeed, float runningSpeed)
        {
            this.movingSpeed = movingSpeed;
            this.runningSpeed = runningSpeed;

            // Also switches back to walking speed, ending any running.
            currentSpeed = movingSpeed;
        }

        public void SetRunningEnabled(bool enabled)
        {
            currentSpeed = enabled ? runningSpeed : movingSpeed;
        }


        public void Pause()
        {
            isPaused = true;
        }

        public void Resume()
        {
            isPaused = false;
        }
    }
}
