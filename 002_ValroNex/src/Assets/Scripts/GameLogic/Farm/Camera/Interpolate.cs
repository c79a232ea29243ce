using System.Collections.Generic;
using UnityEngine;

namespace ValroNex
{
    /// <summary>Curves through points.</summary>
    public static class Interpolate
    {
        /// <summary>
        /// Points of a Catmull-Rom spline through the nodes, slices points per segment (the last node included);
        /// a looped spline also joins the last node back to the first.
        /// </summary>
        public static IEnumerable<Vector3> NewCatmullRom(Vector3[] nodes, int slices, bool loop)
        {
            if (nodes.Length < 2)
            {
                foreach (var node in nodes)
                {
                    yield return node;
                }
                yield break;
            }
            int segments = loop ? nodes.Length : nodes.Length - 1;
            for (int i = 0; i < segments; i++)
            {
                Vector3 p0 = Node(nodes, i - 1, loop), p1 = Node(nodes, i, loop), p2 = Node(nodes, i + 1, loop), p3 = Node(nodes, i + 2, loop);
                for (int s = 0; s < slices; s++)
                {
                    float t = s / (float)slices;
                    float t2 = t * t, t3 = t2 * t;
                    yield return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
                }
            }
            yield return loop ? nodes[0] : nodes[nodes.Length - 1];
        }

        private static Vector3 Node(Vector3[] nodes, int index, bool loop)
        {
            if (loop)
            {
                return nodes[(index % nodes.Length + nodes.Length) % nodes.Length];
            }
            return nodes[Mathf.Clamp(index, 0, nodes.Length - 1)];
        }
    }
}
