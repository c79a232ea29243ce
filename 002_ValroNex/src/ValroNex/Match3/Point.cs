/*
 * Holds a board cell as an integer pair where x is the row and y the column, and supplies value
 * arithmetic, component-wise comparison, rotation about the origin, axis swapping, lengths and
 * distances. Board movement goes through Direction: GetNextPointByDirection steps one cell, and
 * GetNextPointsByDirection lists every cell from a start toward an edge set by zero or by a
 * maximum point. Every operator and helper returns a new Point, so only the setters, Set and the
 * indexer change an instance in place. Sorting order comes from CompareTo, which differs from the
 * component-wise relational operators.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.Match3
{
    /// <summary>
    /// Simple 2d integer vector
    /// </summary>
    [Serializable]
    public struct Point : IComparable<Point>
    {
        /// <summary>
        /// Row index; the row property reads and writes this same field.
        /// </summary>
        public int x;
        /// <summary>
        /// Column index; the col property reads and writes this same field.
        /// </summary>
        public int y;

        /// <summary>
        /// Arguments are taken as row then column, so new Point(2, 5) is row 2, column 5.
        /// </summary>
        public Point(int row, int column)
        {
            this.x = row;
            this.y = column;
        }

        public Point(Point other) : this(other.x, other.y) { }
        public int row
        {
            get { return x; }
            set { x = value; }
        }
        public int col
        {
            get { return y; }
            set { y = value; }
        }
        public void Set(int row, int column)
        {
            this.x = row;
            this.y = column;
        }
        /// <summary>
        /// Clones this instance
        /// </summary>
        public Point Clone()
        {
            // Because Point is a struct, the returned copy shares no storage with this instance.
            return new Point(this);
        }

        public Point Abs
        {
            get
            {
                return new Point(Math.Abs(x), Math.Abs(y));
            }
        }
        /// <summary>
        /// The larger absolute component: (-3, 2) gives 3.
        /// </summary>
        public int MaxLength
        {
            //Chebyshev method 
            get
            {
                return Math.Max(Math.Abs(x), Math.Abs(y));
            }
        }
        public int MinLength
        {
            get
            {
                return Math.Min(Math.Abs(x), Math.Abs(y));
            }
        }

        /// <summary>
        /// Counts the cells in the inclusive rectangle this offset spans: (2, -1) gives 3 * 2 = 6.
        /// </summary>
        public int Square
        {
            get
            {
                return (Math.Abs(x) + 1) * (Math.Abs(y) + 1);
            }
        }
        /// <summary>
        /// Swaps row and column through Invert, leaving this instance unchanged.
        /// </summary>
        public Point Inverted
        {
            get
            {
                return Invert(this);
            }
        }
        public Point Rotate(float degrees)
        {
            return Rotate(this, degrees);
        }

        public Vector2 AsVector2
        {
            get
            {
                return new Vector2(x, y);
            }
        }

        /// <summary>
        /// Squared Euclidean length in integers: (3, 4) gives 25.
        /// </summary>
        public int SquareLenght
        {
            get
            {
                return x * x + y * y;
            }
        }

        /// <summary>
        /// Square root of SquareLenght, so (3, 4) gives 5.
        /// </summary>
        public float Lenght
        {
            get
            {
                return (float)Math.Sqrt(SquareLenght);
            }
        }

        /// <summary>
        /// Splits the offset into its axis-aligned parts and skips zero components: (2, -3) yields
        /// [(2,0),(0,-3)], and Zero yields an empty array.
        /// </summary>
        public Point[] GetDirections()
        {
            List<Point> dirs = new List<Point>();
            if (x != 0)
                dirs.Add(new Point(x, 0));
            if (y != 0)
                dirs.Add(new Point(0, y));
            return dirs.ToArray();
        }

        /// <summary>
        /// Reads only startPoint, not this instance, and walks one cell at a time, leaving
        /// startPoint out. Down and Right stop at maxPoint's row or column inclusive, and Up and
        /// Left stop at index 0. Example: start (1, 2) with max (3, 5) gives (2,2),(3,2) for Down
        /// and (1,1),(1,0) for Left. A start already on that edge, or an unhandled direction, gives
        /// an empty list.
        /// </summary>
        public List<Point> GetNextPointsByDirection(Point startPoint, Point maxPoint, Direction direction)
        {
            List<Point> returnedPoints = new List<Point>();

            switch (direction)
            {
                case Direction.Down:
                    // This local x hides the field, so the loop reads only startPoint.
                    for (int x = startPoint.x; x < maxPoint.x; x++)
                    {
                        returnedPoints.Add(new Point(x + 1, startPoint.y));
                    }
                    break;
                case Direction.Up:
                    for (int x = startPoint.x; x > 0; x--)
                    {
                        returnedPoints.Add(new Point(x - 1, startPoint.y));
                    }
                    break;
                case Direction.Left:
                    for (int y = startPoint.y; y > 0; y--)
                    {
                        returnedPoints.Add(new Point(startPoint.x, y - 1));
                    }
                    break;
                case Direction.Right:
                    for (int y = startPoint.y; y < maxPoint.y; y++)
                    {
                        returnedPoints.Add(new Point(startPoint.x, y + 1));
                    }
                    break;

                default:
                    break;
            }
            return returnedPoints;
        }

        /// <summary>
        /// Down and Up move along x (the row), and Left and Right move along y (the column). There
        /// is no bounds check, so the result can be negative or past the board. An unhandled
        /// direction returns a copy of this point.
        /// </summary>
        public Point GetNextPointByDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.Down:
                    return new Point(x + 1, y);
                case Direction.Up:
                    return new Point(x - 1, y);
                case Direction.Left:
                    return new Point(x, y - 1);
                case Direction.Right:
                    return new Point(x, y + 1);

                default:
                    break;
            }

            return new Point(this);
        }

        /// <summary>
        /// Index 0 is x and index 1 is y; any other index throws IndexOutOfRangeException for both
        /// get and set.
        /// </summary>
        public int this[int coord]
        {
            get
            {
                switch (coord)
                {
                    case 0: return x;
                    case 1: return y;
                    default: throw new IndexOutOfRangeException("Point coordinate could be 0 or 1");
                }
            }
            set
            {
                switch (coord)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    default: throw new IndexOutOfRangeException("Point coordinate could be 0 or 1");
                }
            }
        }

        public static Point operator +(Point left, Point right)
        {
            return new Point(left.x + right.x, left.y + right.y);
        }
        /// <summary>
        /// Adds the scalar to both components: (1, 2) + 3 is (4, 5).
        /// </summary>
        public static Point operator +(Point left, int right)
        {
            return new Point(left.x + right, left.y + right);
        }
        public static Point operator -(Point left, Point right)
        {
            return new Point(left.x - right.x, left.y - right.y);
        }
        public static Point operator -(Point left, int right)
        {
            return new Point(left.x - right, left.y - right);
        }
        /// <summary>
        /// Component-wise product, not a dot product: (2, 3) * (4, 5) is (8, 15).
        /// </summary>
        public static Point operator *(Point left, Point right)
        {
            return new Point(left.x * right.x, left.y * right.y);
        }
        public static Point operator *(Point point, int factor)
        {
            return new Point(point.x * factor, point.y * factor);
        }
        public static Point operator *(int factor, Point point)
        {
            return point * factor;
        }
        /// <summary>
        /// Integer division per component, truncating toward zero, so (7, -7) / (2, 2) is (3, -3);
        /// a zero divisor component throws DivideByZeroException.
        /// </summary>
        public static Point operator /(Point left, Point right)
        {
            return new Point(left.x / right.x, left.y / right.y);
        }
        public static Point operator /(Point left, int right)
        {
            return new Point(left.x / right, left.y / right);
        }
        /// <summary>
        /// The remainder per component keeps the dividend's sign: (7, -7) % (3, 3) is (1, -1).
        /// </summary>
        public static Point operator %(Point left, Point right)
        {
            return new Point(left.x % right.x, left.y % right.y);
        }
        public static bool operator ==(Point left, Point right)
        {
            return left.x == right.x && left.y == right.y;
        }
        public static bool operator !=(Point left, Point right)
        {
            return !(left == right);
        }
        /// <summary>
        /// Each relational operator needs its condition on both components, so (1, 5) and (2, 3)
        /// are neither &lt; nor &gt; each other; this is a partial order, unlike CompareTo.
        /// </summary>
        public static bool operator <(Point left, Point right)
        {
            return left.x < right.x && left.y < right.y;
        }
        public static bool operator >(Point left, Point right)
        {
            return left.x > right.x && left.y > right.y;
        }
        public static bool operator >=(Point left, Point right)
        {
            return left.x >= right.x && left.y >= right.y;
        }
        public static bool operator <=(Point left, Point right)
        {
            return left.x <= right.x && left.y <= right.y;
        }

        /// <summary>
        /// Each of these builds a new value on every read, so changing one result never changes
        /// another.
        /// </summary>
        public static Point Zero { get { return new Point(0, 0); } }
        public static Point One { get { return new Point(1, 1); } }
        public static Point Up { get { return new Point(0, 1); } }
        public static Point Down { get { return new Point(0, -1); } }
        public static Point Left { get { return new Point(-1, 0); } }
        public static Point Right { get { return new Point(1, 0); } }
        public static Point Max { get { return new Point(int.MaxValue, int.MaxValue); } }
        /// <summary>
        /// Default holds the same value as Max, so the two compare equal.
        /// </summary>
        public static Point Default { get { return new Point(int.MaxValue, int.MaxValue); } }

        /// <summary>
        /// Swaps the components: (2, 5) becomes (5, 2).
        /// </summary>
        public static Point Invert(Point point)
        {
            return new Point(point.y, point.x);
        }
        /// <summary>
        /// Rotates a specified point by degrees.
        /// Rotation center in (0,0)
        /// </summary>
        public static Point Rotate(Point point, float degrees)
        {
            double radians = Math.PI * degrees / 180;
            return new Point(
                (int)Math.Round(point.x * Math.Cos(radians) - point.y * Math.Sin(radians)),
                (int)Math.Round(point.x * Math.Sin(radians) + point.y * Math.Cos(radians))
            );
        }

        /// <summary>
        /// Squared length of to - from, with no square root: (0,0) to (3,4) gives 25.
        /// </summary>
        public static int SquateDistance(Point from, Point to)
        {
            var vector = to - from;
            return vector.SquareLenght;
        }

        /// <summary>
        /// Euclidean length of to - from: (0,0) to (3,4) gives 5.
        /// </summary>
        public static float Distance(Point from, Point to)
        {
            var vector = to - from;
            return vector.Lenght;
        }

        public override string ToString()
        {
            // Formats as [x,y], for example [2,5].
            return String.Format("[{0},{1}]", x, y);
        }
        public override bool Equals(object obj)
        {
            // Only a boxed Point can match; any other type, or null, gives false.
            if (obj is Point)
            {
                Point other = (Point)obj;
                return this == other;
            }

            return false;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Orders by x first and uses y only to break ties, so (1, 9) sorts before (2, 0).
        /// List.Sort and other default comparers use this total order, not the relational
        /// operators.
        /// </summary>
        public int CompareTo(Point other)
        {
            var comparer1 = this.x.CompareTo(other.x);
            var comparer2 = this.y.CompareTo(other.y);
            return comparer1 != 0 ? comparer1 : comparer2;
        }
    }
}
