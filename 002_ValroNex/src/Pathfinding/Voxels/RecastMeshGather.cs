/*
 * Plain data holders for voxel mesh vertices, triangles and areas, and for a contour's vertices,
 * region and area.
 */
using System;
using Pathfinding.Util;
using Pathfinding.Voxels;

namespace Pathfinding.Voxels
{
	public struct VoxelMesh
	{
		public Int3[] verts;

		public Int32[] tris;

		public Int32[] areas;
	}

	public struct VoxelContour
	{
		public Int32 nverts;

		public Int32[] verts;

		public Int32[] rverts;

		public Int32 reg;

		public Int32 area;
	}
}
