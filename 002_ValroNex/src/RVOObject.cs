/*
 * Moves an object through an RVOController along a path from its start to start plus delta. Start
 * requests the path, OnPathReady stores it, and Update steers toward one waypoint at a time until
 * the last one is passed. In the editor, only a cyan gizmo line is drawn.
 */
using Pathfinding;
using UnityEngine;
using Pathfinding.RVO;

[ExecuteInEditMode]
public class RVOObject : MonoBehaviour
{
    [SerializeField]
    private Vector3 delta;
    private RVOController controller;
    private Seeker seeker;
    private Path currentPath;
    private Vector3 destination;
    private int currentPathIndex = -1;
    void Start()
    {
        // Under ExecuteInEditMode, Start also runs outside play mode, where no path is requested.
        if (!Application.isPlaying)
        {
            return;
        }

        controller = GetComponent<RVOController>();
        seeker = GetComponent<Seeker>();
        seeker.StartPath(transform.position, transform.position + delta, OnPathReady);
    }

    private void OnPathReady(Path p)
    {
        destination = transform.position + delta;
        // Paths that failed or have fewer than two points are ignored; starting at index 1 skips
        // the first point.
        if (p.error || p.vectorPath == null || p.vectorPath.Count < 2)
        {
            return;
        }
        currentPath = p;
        currentPathIndex = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (currentPath == null)
        {
            return;
        }
        var directionToContinue = currentPath.vectorPath[currentPathIndex] - transform.position;
        controller.Move(directionToContinue.normalized * 5.0f);
        // A waypoint counts as reached within twice the controller radius; with radius 0.5 that is
        // 1 unit. After the last point the path is dropped and Update stops calling Move.
        if (directionToContinue.magnitude < controller.radius * 2f)
        {
            ++currentPathIndex;
            if (currentPathIndex >= currentPath.vectorPath.Count)
            {
                currentPathIndex = -1;
                currentPath = null;
            }
        }
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(transform.position, transform.position + delta);
    }
}
