// Stand-in for the A* Pathfinding Project's AstarPath: holds one grid graph over the farm and scans it.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    [SerializeField] private Vector3 center = Vector3.zero;
    [SerializeField] private int width = 40;
    [SerializeField] private int depth = 40;
    [SerializeField] private float nodeSize = 1f;

    public bool isScanning { get; private set; }

    public bool IsAnyGraphUpdatesQueued { get { return false; } }

    public GridGraph graph { get; private set; }

    private void Awake()
    {
        active = this;
        graph = new GridGraph { center = center, width = width, depth = depth, nodeSize = nodeSize };
        Scan((NavGraph[])null);
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    public void Scan(NavGraph[] graphsToScan)
    {
        isScanning = true;
        graph.Scan();
        isScanning = false;
    }

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        return new NNInfo(graph.GetNearest(position));
    }
}
