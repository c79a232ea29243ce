/*
 * Places and scales a selection marker over a block of building-grid cells. Init must run first:
 * it injects dependencies and copies the grid's cell counts and cell sizes from the farm settings.
 * UpdateBounds then clamps the requested corner so the whole footprint stays inside the grid,
 * scales the graphics to the footprint, and moves the marker to the footprint's centre cell while
 * keeping its current height.
 */
using Discord;
using ValroNex.Farm.Terrain;
using UnityDI;
using UnityEngine;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm
{
	public class BuildingSelectionView : BaseMonoBehaviour
	{
		[SerializeField]
		private MeshRenderer meshRenderer;

		[SerializeField]
		private Transform graphicsObject;

		[SerializeField]
		private Vector3 graphicObjectOffset;

		private int gridMaxSizeX;

		private int gridMaxSizeY;

		private float gridCellSizeX;

		private float gridCellSizeY;

		[Dependency]
		protected Reference<TerrainGrid> terrainGrid;

		public void Init(ValroNex.Farm.Settings.FarmSettings settings)
		{
			BuildUp();

			gridMaxSizeX = settings.gridCellCountX;
			gridMaxSizeY = settings.gridCellCountY;

			gridCellSizeX = settings.gridCellSizeX;
			gridCellSizeY = settings.gridCellSizeY;
		}

		public void SetColor(Color color)
		{
			meshRenderer.material.color = color;
		}

		public Point UpdateBounds(Point pos, Point size)
		{
			// The upper limit leaves room for the footprint: on a grid 20 cells wide, a building 3
			// wide gets x in 0..17.
			pos.x = Mathf.Clamp(pos.x, 0, gridMaxSizeX - size.x);
			pos.y = Mathf.Clamp(pos.y, 0, gridMaxSizeY - size.y);

			graphicsObject.localScale = new Vector3(gridCellSizeX * size.x * 0.01f, 1, gridCellSizeY * size.y * 0.01f);
			graphicsObject.localPosition = graphicObjectOffset;
			
			float delta = transform.position.y;
			Vector3 newPos = terrainGrid.Value.BuildingGridToWorld(
				pos + new Point(size.x / 2, size.y / 2), false);
			newPos.y = delta;

			transform.position = newPos;

			return new Point(pos.x, pos.y);
		}
	}
}
