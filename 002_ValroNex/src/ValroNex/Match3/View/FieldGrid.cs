/*
 * Converts between board coordinates and positions in the container's local, world and screen
 * space, using a fixed cell spacing and the board size given at construction.
 */
using UnityEngine;

namespace ValroNex.Match3.View
{
    // Cell positions of the board: rows (Point.x) go down, columns (Point.y) go right, the board
    // is centred on its container.
    public class FieldGrid
    {
        public const float CellSize = 0.6f;

        private readonly Point size;
        private readonly Transform container;

        public FieldGrid(Point size, Transform container)
        {
            this.size = size;
            this.container = container;
        }

        public Vector2 FieldToLocal(Point position)
        {
            return FieldToLocal(position.x, position.y);
        }

        public Vector3 FieldToWorld(Point position)
        {
            return container.TransformPoint(FieldToLocal(position));
        }

        public Vector3 FieldToScreen(float row, float column)
        {
            // Uses Camera.main and takes fractional rows and columns, so positions between cells
            // map too.
            return Camera.main.WorldToScreenPoint(container.TransformPoint(FieldToLocal(row, column)));
        }

        public Point WorldToField(Vector2 world)
        {
            Vector2 local = container.InverseTransformPoint(world);
            // Inverse of FieldToLocal, rounded to the nearest cell; points off the board give rows
            // or columns outside 0..size-1, since nothing clamps them.
            var column = Mathf.RoundToInt(local.x / CellSize + (size.y - 1) / 2f);
            var row = Mathf.RoundToInt((size.x - 1) / 2f - local.y / CellSize);
            return new Point(row, column);
        }

        private Vector2 FieldToLocal(float row, float column)
        {
            // The centring offset is (count-1)/2. On a 5x7 board, column 0 gives x = -3*0.6 =
            // -1.8, row 0 gives y = 2*0.6 = 1.2, and cell (2,3) sits at (0,0).
            return new Vector2((column - (size.y - 1) / 2f) * CellSize, ((size.x - 1) / 2f - row) * CellSize);
        }
    }
}
