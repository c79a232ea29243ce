// Stand-in for the A* Pathfinding Project's Path, Seeker, AIPath, GraphUpdateScene and RVOController.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Imitates the A* Pathfinding Project's Seeker, AIPath, GraphUpdateScene and RVOController.
    /// StartPath here finds the nodes at once through the active graph and calls the callback
    /// before it returns, where the library queues the search and calls back later.
    /// </summary>
    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public List<GraphNode> path = new List<GraphNode>();
        public bool error;
        public PathCompleteState CompleteState;
    }

    public class Seeker : MonoBehaviour
    {
        public int traversableTags = -1;
        public OnPathDelegate pathCallback;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            var p = new Path();
            var graph = AstarPath.active != null ? AstarPath.active.graph : null;
            var nodes = graph != null ? graph.FindPath(start, end, traversableTags) : null;
            if (nodes == null || nodes.Count == 0)
            {
                p.error = true;
                p.CompleteState = PathCompleteState.Error;
            }
            else
            {
                p.path = nodes;
                p.vectorPath.Add(start);
                for (int i = 1; i < nodes.Count; i++)
                {
                    p.vectorPath.Add((Vector3)nodes[i].position);
                }
                var last = nodes[nodes.Count - 1];
                bool reached = last == graph.GetNearest(end);
                if (reached)
                {
                    p.vectorPath.Add(new Vector3(end.x, start.y, end.z));
                }
                p.CompleteState = reached ? PathCompleteState.Complete : PathCompleteState.Partial;
            }
            var cb = callback ?? pathCallback;
            if (cb != null)
            {
                cb(p);
            }
            return p;
        }
    }

    /// <summary>Follows the path the seeker found, at speed, and reports the end.</summary>
    public class AIPath : MonoBehaviour
    {
        public float speed = 3f;
        public bool canMove = true;
        public bool canSearch = true;
        public float endReachedDistance = 0.2f;
        public bool TargetReached { get; private set; }

        protected float lastRepath = -9999f;
        protected bool canSearchAgain = true;
        protected Seeker seeker;
        protected Path path;
        private int waypoint;

        protected virtual void Awake()
        {
            seeker = GetComponent<Seeker>();
            if (seeker != null)
            {
                seeker.pathCallback += OnPathComplete;
            }
        }

        public virtual Vector3 GetFeetPosition()
        {
            return transform.position;
        }

        public virtual void OnPathComplete(Path _p)
        {
            canSearchAgain = true;
            if (_p.error)
            {
                return;
            }
            path = _p;
            waypoint = 1;
            TargetReached = false;
        }

        public virtual void OnTargetReached()
        {
        }

        protected virtual float GetRVOElevation(Vector3 difference)
        {
            return 0f;
        }

        protected virtual float GetPointElevation(Vector3 difference, float deltaTime)
        {
            return 0f;
        }

        /// <summary>
        /// This AIPath never starts a search itself and counts the target as reached only at the
        /// last waypoint, ignoring canSearch and endReachedDistance. The library's AIPath searches
        /// again on its own at intervals while canSearch is set and uses endReachedDistance to
        /// decide arrival.
        /// </summary>
        protected virtual void Update()
        {
            if (!canMove || path == null || TargetReached)
            {
                return;
            }
            float step = speed * Time.deltaTime;
            var position = transform.position;
            while (waypoint < path.vectorPath.Count && step > 0f)
            {
                var target = path.vectorPath[waypoint];
                var difference = target - position;
                difference.y = GetPointElevation(difference, Time.deltaTime);
                float distance = difference.magnitude;
                if (distance <= step)
                {
                    position = position + difference;
                    step -= distance;
                    waypoint++;
                }
                else
                {
                    position = position + difference * (step / distance);
                    step = 0f;
                }
            }
            transform.position = position;
            if (waypoint >= path.vectorPath.Count)
            {
                TargetReached = true;
                path = null;
                OnTargetReached();
            }
        }
    }

    /// <summary>Marks the nodes under it, on every scan, with a tag or a walkability.</summary>
    public class GraphUpdateScene : MonoBehaviour
    {
        internal static readonly List<GraphUpdateScene> All = new List<GraphUpdateScene>();

        public bool modifyTag;
        public int setTag;
        public bool modifyWalkability;
        public bool setWalkability = true;
        public Vector3 size = Vector3.one;

        private void OnEnable()
        {
            All.Add(this);
        }

        private void OnDisable()
        {
            All.Remove(this);
        }

        internal void Apply(GridGraph graph)
        {
            foreach (var node in graph.NodesInside(new Bounds(transform.position, size)))
            {
                if (modifyTag)
                {
                    node.Tag = (uint)setTag;
                }
                if (modifyWalkability)
                {
                    node.Walkable = setWalkability;
                }
            }
        }
    }
}

namespace Pathfinding.RVO
{
    /// <summary>Moves its object at the velocity it is given each frame, unless locked.</summary>
    public class RVOController : MonoBehaviour
    {
        public float radius = 0.5f;
        public bool locked;
        private Vector3 velocity;

        public void Move(Vector3 velocity)
        {
            this.velocity = velocity;
        }

        private void Update()
        {
            if (!locked)
            {
                // Moves at exactly the given velocity and ignores radius, unlike the library's
                // controller, which adjusts the velocity by local avoidance of other agents.
                transform.position += velocity * Time.deltaTime;
            }
        }
    }
}
