/*
 * Describes where a hidden picture lies: a corner cell, a rotation and a size. Rectangle makes the
 * footprint twice as wide as it is tall. Positions walks each cell of that footprint, rotated
 * about the corner. Contains tests a point against the axis-aligned box between the two corners,
 * so it holds whichever way the rotation turns the diagonal.
 */
using System;
using UnityEngine;

namespace ValroNex.Match3.PositionMechanics.HiddenObjects
{
    [System.Serializable]
    public struct HiddenObjectSettings
    {
        [SerializeField]
        private Point leftTopAngle;
        [SerializeField]
        private int rotation;
        [SerializeField]
        private Size size;

        public HiddenObjectSettings(Point leftTopAngle, int rotation, Size size)
        {
            this.leftTopAngle = leftTopAngle;
            this.size = size;
            this.rotation = rotation;
        }

        /// <summary>
        /// False only when the size equals Size.Undefined.
        /// </summary>
        public bool IsDefined
        {
            get
            {
                return !(this.size == Size.Undefined);
            }
        }

        public Size Size
        {
            get
            {
                return size;
            }
        }

        public float InvertedSize
        {
            get
            {
                // Divides by 3f to keep the fraction. For example, an IntSize of 3 gives 1.0 and 2
                // gives about 0.67.
                return IntSize / 3f;
            }
        }

        public int IntSize
        {
            get
            {
                return (int)size;
            }
        }

        /// <summary>
        /// Footprint in cells, with x as columns and y as rows. For example, IntSize 2 gives (4,
        /// 2), which is eight cells.
        /// </summary>
        public Point Rectangle
        {
            get
            {
                int s = IntSize;
                int x = s * 2;
                return new Point(x, s);
            }
        }

        public Point LeftTopAngle
        {
            get
            {
                return this.leftTopAngle;
            }
        }

        public Point RightBottomAngle
        {
            get
            {
                // The corner is inclusive, so the far corner is the first cell plus the diagonal
                // offset with the rotation applied through Rotate.
                return LeftTopAngle + Diagonal.Rotate(rotation);
            }
        }

        /// <summary>
        /// One less than Rectangle on each axis, because both corners are occupied cells. For
        /// example, a (4, 2) rectangle gives (3, 1).
        /// </summary>
        private Point Diagonal
        {
            get
            {
                return Rectangle - Point.One;
            }
        }

        public int Rotation
        {
            get
            {
                return rotation;
            }
        }

        /// <summary>
        /// Builds a new array on every read, visiting cells column by column. The count is always
        /// Rectangle.x times Rectangle.y.
        /// </summary>
        public Point[] Positions
        {
            get
            {
                var list = new System.Collections.Generic.List<Point>();
                for (int col = 0; col < Rectangle.x; col++)
                {
                    for (int row = 0; row < Rectangle.y; row++)
                    {
                        list.Add(LeftTopAngle + new Point(col, row).Rotate(Rotation));
                    }
                }
                return list.ToArray();
            }
        }

        public bool Contains(Point point)
        {
            Point min = LeftTopAngle;
            Point max = RightBottomAngle;

            // Ordering each axis makes the bounds valid even when the rotation puts
            // RightBottomAngle above or left of LeftTopAngle.
            int minX = Math.Min(min.x, max.x);
            int maxX = Math.Max(min.x, max.x);
            int minY = Math.Min(min.y, max.y);
            int maxY = Math.Max(min.y, max.y);

            bool xCorrect = point.x >= minX && point.x <= maxX;
            bool yCorrect = point.y >= minY && point.y <= maxY;
            return xCorrect && yCorrect;
        }

    }
}
