/*
 * Holds a rectangular grid of cloneable elements as an array of rows, with bounds checks, swaps,
 * forward and reverse traversal (with or without early exit), deep cloning and element-wise
 * equality. The first coordinate (x) always picks the row and runs up to Height. The second
 * coordinate (y) picks the column and runs up to Width. Constructors allocate every row up front,
 * and copying constructors and Clone clone each element. Two grids never share element objects
 * unless the caller stores the same object in both.
 */
using System;
using Discord;
using UnityEngine;

namespace ValroNex.Match3
{
	public class GridField<T> : ICloneable
		where T: ICloneable, new()
	{
		public GridField(int x = 0, int y = 0)
		{
			// x becomes the row count and y the column count. A Point(3, 5) therefore gives 3 rows
			// of 5 columns.
			height = x;
			width = y;

			grid = new T[height][];
			for (int i = 0; i < height; ++i)
				grid[i] = new T[width];
		}

		public GridField(Point size)
			: this(size.x, size.y)
		{
		}

		public GridField(GridField<T> other)
			: this(other.Size)
		{
			// Each element is cloned, so changing the source grid's elements later does not touch
			// this grid.
			for (int i = 0; i < height; ++i)
				for (int j = 0; j < width; ++j)
					grid[i][j] = (T)other[i, j].Clone();
		}

		public static GridField<T> Create<R, F>(R rect)
			where R: Settings.FieldRect<F, T>, new()
			where F: Settings.FieldLine<T>, new()
		{
			var result = new GridField<T>(rect.Size);
			for (int i = 0; i < result.Height; ++i)
				for (int j = 0; j < result.Width; ++j)
					result.grid[i][j] = (T)rect[i,j].Clone();

			return result;
		}

		public int Height {
			get {
				return height;
			}
		}

		public int Width {
			get {
				return width;
			}
		}

		public Point Size {
			get {
				// The size is returned as (rows, columns), the same order the constructor takes.
				return new Point(height, width);
			}
		}

		public int Lenght {
			get {
				// This is the total cell count. For example, 3 rows by 5 columns gives 15.
				return height * width;
			}
		}

		public virtual bool Contains(int x, int y)
		{
			// x is checked against the row count and y against the column count. For example, on a
			// 3x5 grid, (2, 4) is inside and (4, 2) is not.
			return x >= 0 && x < height && y >= 0 && y < width;
		}

		public virtual bool Contains(Point point)
		{
			return Contains(point.x, point.y);
		}

		public void Swap(int leftX, int leftY, int rightX, int rightY)
		{
			// Both positions are asserted to be on the grid before any element moves, so a bad
			// position never leaves a half-done swap.
			Check.True(Contains(leftX, leftY), "Field Rect doesn't contains position ({0},{1}). Size: {2}", leftX, leftY, Size);
			Check.True(Contains(rightX, rightY), "Field Rect doesn't contains position ({0},{1}). Size: {2}", rightX, rightY, Size);

			var temp = this[leftX, leftY];
			this[leftX, leftY] = this[rightX, rightY];
			this[rightX, rightY] = temp;
		}

		public void Swap(Point left, Point right)
		{
			Check.True(Contains(left), "Field Rect doesn't contains position {0}. Size: {1}", left, Size);
			Check.True(Contains(right), "Field Rect doesn't contains position {0}. Size: {1}", right, Size);

			var temp = this[left];
			this[left] = this[right];
			this[right] = temp;
		}

		public T this[int x, int y]
		{
			get { return grid[x][y]; }
			set { grid[x][y] = value; }
		}

		public T[] this[int x]
		{
			// This returns the stored row array itself, so writing into it changes the grid
			// directly.
			get { return grid[x]; }
		}

		public T this[Point point]
		{
			get { return grid[point.x][point.y]; }
			set { grid[point.x][point.y] = value; }
		}

		public void ForEach(Action<int, int, T> action)
		{
			Check.NotNull(action, "For Each / Null Action");

			for (int i = 0; i < height; ++i)
				for (int j = 0; j < width; ++j)
				{
					T elem = grid[i][j];
					action(i, j, elem);
				}
		}

		public void ForEach(Action<Point, T> action)
		{
			Check.NotNull(action, "For Each / Null Action");

			for (int i = 0; i < height; ++i)
				for (int j = 0; j < width; ++j)
				{
					T elem = grid[i][j];
					action(new Point(i,j), elem);
				}
		}

		public void ForEachReverse(Action<int, int, T> action)
		{
			Check.NotNull(action, "For Each / Null Action");

			// Traversal runs from the last row's last column back to (0, 0).
			for (int i = height-1; i >= 0; --i)
				for (int j = width-1; j >= 0; --j)
				{
					T elem = grid[i][j];
					action(i, j, elem);
				}
		}

		public void ForEachReverse(Action<Point, T> action)
		{
			Check.NotNull(action, "For Each / Null Action");

			for (int i = height - 1; i >= 0; --i)
				for (int j = width - 1; j >= 0; --j)
				{
					T elem = grid[i][j];
					action(new Point(i, j), elem);
				}
		}

		public bool ForEachBreak(Func<int, int, T, bool> action)
		{
			Check.NotNull(action, "For Each / Null Action");
			// The traversal stops as soon as the action returns false. The method returns false in
			// that case, and true when every call returned true. An empty grid also returns true.
			bool result = true;

			for (int i = 0; i < height && result != false; ++i)
				for (int j = 0; j < width && result != false; ++j)
				{
					T elem = grid[i][j];
					result = action(i, j, elem);
				}

			return result;
		}

		public bool ForEachBreak(Func<Point, T, bool> action)
		{
			Check.NotNull(action, "For Each / Null Action");
			bool result = true;

			for (int i = 0; i < height && result != false; ++i)
				for (int j = 0; j < width && result != false; ++j)
				{
					T elem = grid[i][j];
					result = action(new Point(i, j), elem);
				}

			return result;
		}

		public bool ForEachReverseBreak(Func<int, int, T, bool> action)
		{
			Check.NotNull(action, "For Each / Null Action");
			bool result = true;

			for (int i = height - 1; i >= 0 && result != false; --i)
				for (int j = width - 1; j >= 0 && result != false; --j)
				{
					T elem = grid[i][j];
					result = action(i, j, elem);
				}

			return result;
		}

		public bool ForEachReverseBreak(Func<Point, T, bool> action)
		{
			Check.NotNull(action, "For Each / Null Action");
			bool result = true;

			for (int i = height - 1; i >= 0 && result != false; --i)
				for (int j = width - 1; j >= 0 && result != false; --j)
				{
					T elem = grid[i][j];
					result = action(new Point(i, j), elem);
				}

			return result;
		}

		public object Clone()
		{
			// MemberwiseClone copies the other fields. The grid array is then replaced with fresh
			// rows of cloned elements, so the copy does not share the original's rows.
			GridField<T> result = MemberwiseClone() as GridField<T>;

			T[][] newGrid = new T[height][];
			for (int i = 0; i < height; ++i)
			{
				newGrid[i] = new T[width];
				for (int j = 0; j < width; ++j)
					newGrid[i][j] = (T)grid[i][j].Clone();
			}

			result.grid = newGrid;
			result.width = width;
			result.height = height;

			return result;
		}

		public override bool Equals(object obj)
		{
			var other = obj as GridField<T>;
			// The sizes must match first; after that, elements are compared pairwise and the check
			// stops at the first unequal pair.
			return other != null && Size == other.Size && 
				ForEachBreak((x, y, elem) => elem.Equals(other[x, y]));
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private T[][] grid;
		private int width;
		private int height;
	}
}
