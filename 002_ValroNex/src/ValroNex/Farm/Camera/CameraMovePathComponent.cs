/*
 * Keeps camera positions inside a corridor along an ordered chain of points, each with its own
 * radius. Init must run once to shift the volume center and the points from local offsets to world
 * positions. ClampPoint finds the nearest point; if the position is outside that point's radius,
 * it pulls the position back into a tube whose radius blends between that point and a neighbour.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using FullSerializer;
using System;

namespace ValroNex.Farm.Camera
{
	public class CameraMovePathComponent : BaseMonoBehaviour, CameraMovePath
	{
		[SerializeField]
		private Bounds volume;
		[SerializeField]
		public List<CameraMovePoint> points = new List<CameraMovePoint>();

		/// <summary>
		/// Not repeatable: each call adds the transform position to the points again.
		/// </summary>
		public void Init()
		{
			InitVolume();
			InitPoints();
		}

		private void InitVolume() {
			volume.center = transform.position;
		}

		private void InitPoints()
		{
			Vector3 offset = transform.position;

			for (int i = 0; i < points.Count; i++)
			{
				CameraMovePoint point = points[i];
				// CameraMovePoint is a class, so this changes the stored list entries in place.
				point.point += offset;
			}
		}

		public bool InsideVolume(Vector3 point)
		{
			return volume.Contains(point);
		}

		public Vector3 ClampPoint(Vector3 point)
		{
			// A segment needs two points, so with fewer the position is returned unchanged.
			if (points.Count < 2)
			{
				return point;
			}

			CameraMovePoint[] closest = SortByDistance(point);
			CameraMovePoint firstPoint = closest[0];

			Vector3 distance = point - firstPoint.point;
			bool outsideRadius = distance.magnitude > firstPoint.radius;

			if (outsideRadius)
			{
				int firstIndex = points.IndexOf(firstPoint);
				int secondIndex = points.IndexOf(closest[1]);

				// Picks the neighbour on the side of the second-closest point. If clamping leaves
				// it on the first point itself, the other side is used instead.
				int direction = secondIndex > firstIndex? 1 : -1;
				int thridIndex = Mathf.Clamp(firstIndex + direction, 0, points.Count - 1);

				// out of range
				if (firstIndex == thridIndex)
				{
					thridIndex = Mathf.Clamp(firstIndex - direction, 0, points.Count - 1);
				}

				CameraMovePoint thirdPoint = points[thridIndex];

				Vector3 coreDirection = thirdPoint.point - firstPoint.point;
				Vector3 pointDirection = point - firstPoint.point;

				Vector3 projection = Vector3.Project(pointDirection, coreDirection);
				Vector3 norm = pointDirection - projection;

				float offset = norm.magnitude;
				// The distance along the segment as a fraction of its length. For example, a
				// projection of 4 on a segment of 10 gives 0.4, so radii 5 and 9 blend to 6.6.
				// Mathf.Lerp clamps the fraction to [0,1].
				var projectedRange = projection.magnitude / coreDirection.magnitude;
				float projectedOffset = Mathf.Lerp(firstPoint.radius, thirdPoint.radius, projectedRange);

				if (offset > projectedOffset)
				{
					// Keeps the part along the segment and shortens the sideways part to the
					// allowed radius.
					return firstPoint.point + projection + norm.normalized * projectedOffset;
				}
			}

			return point;
		}

		private CameraMovePoint[] SortByDistance(Vector3 point)
		{
			return points.OrderBy(clampPoint => (clampPoint.point - point).magnitude).ToArray();
		}
	}

	[Serializable]
	public class CameraMovePoint
	{
		[SerializeField]
		public Vector3 point;
		[SerializeField]
		public float radius = 5f;
	}
}
