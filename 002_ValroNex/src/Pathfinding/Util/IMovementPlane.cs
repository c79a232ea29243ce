/*
 * Maps 3D points to 2D plane coordinates with elevation, and back.
 */
using System;
using UnityEngine;

namespace Pathfinding.Util
{
	public interface IMovementPlane
	{
		Vector2 ToPlane(Vector3 p);

		Vector2 ToPlane(Vector3 p, out Single elevation);

		Vector3 ToWorld(Vector2 p, Single elevation = 0f);
	}
}
