/*
 * Graph linecast contract; the overloads progressively add a start node hint, out hit information
 * and a list receiving traced nodes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public interface IRaycastableGraph
	{
		Boolean Linecast(Vector3 start, Vector3 end);

		Boolean Linecast(Vector3 start, Vector3 end, GraphNode hint);

		Boolean Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);

		Boolean Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
	}
}
