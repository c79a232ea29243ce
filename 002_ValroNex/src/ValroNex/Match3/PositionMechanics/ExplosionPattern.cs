/*
 * Base for all explosion shapes. It holds the AddModification callback and the injected animation
 * durations. Its geometry helpers return fieldish positions in a rectangle around a point, always
 * minus that point, and it can search for chips of given types.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.Match3.FieldModifications;
using ValroNex.Match3.Settings.Graphics;
using UnityDI;

namespace ValroNex.Match3.PositionMechanics
{
	public abstract class ExplosionPattern
	{
		protected AddModification AddModification;
		
		[Dependency]
		protected Reference<AnimationDurationSettings> durations;
		
		public abstract void Explosion(Field activeField, Point point);

		public ExplosionPattern(AddModification AddModification)
		{
			// Fills the injected fields, durations and any declared by subclasses, before use.
			Core.BuildUp(this);
			this.AddModification = AddModification;
		}

		protected static IEnumerable<Point> HorizontalLine(Point position, Field field, int width = 1)
		{
			Check.True(width % 2 == 1, "Width must be odd, but it is {0}", width);
			// Width 3 gives offsetX 1, so x runs from position.x-1 to position.x+1 and y covers 0
			// to SizeY. Check.True requires the width to be odd.
			var offsetX = width / 2;
			var leftTop = new Point(position.x - offsetX, 0);
			var rightBottom = new Point(position.x + offsetX, field.SizeY);
			return CalculateSquare(field, leftTop, rightBottom, position);
		}

		protected static IEnumerable<Point> VerticalLine(Point position, Field field, int width = 1)
		{
			Check.True(width % 2 == 1, "Width must be odd, but it is {0}", width);
			// Mirrors HorizontalLine: y is held to the band and x spans 0 to SizeX.
			var offsetY = width / 2;
			var leftTop = new Point(0, position.y - offsetY);
			var rightBottom = new Point(field.SizeX, position.y + offsetY);
			return CalculateSquare(field, leftTop, rightBottom, position);
		}

		protected static IEnumerable<Point> Square(Point position, Field field)
		{
			var leftTop = position - Point.One;
			var rightBottom = position + Point.One;
			return CalculateSquare(field, leftTop, rightBottom, position);
		}
		
		protected static IEnumerable<Point> SquareDouble(Point position, Field field)
		{
			var leftTop = position - 2 * Point.One;
			var rightBottom = position + 2 * Point.One;
			return CalculateSquare(field, leftTop, rightBottom, position);
		}

		protected static IEnumerable<Point> CalculateSquare(Field field, Point leftTop, Point rightBottom, params Point[] except)
		{
			var result = new List<Point>();
			field.Cells.ForEach((point, cell) => 
			{
				// Bounds are inclusive. Since only existing cells are visited, bounds past the
				// edge do no harm. Points in except and non-fieldish cells are skipped.
				if (point.row >= leftTop.row && point.col >= leftTop.col && point.row <= rightBottom.row && point.col <= rightBottom.col
				&& !Array.Exists(except, x => x == point)
				&& cell.IsFieldish)
					result.Add(point);
			});
			return result;
		}
		
		protected IEnumerable<Point> GetSameTypeChipsPositions(Field field, params ChipType[] chipTypes)
		{
			var result = new List<Point>();
			field.ForEach((point, chip, cell) =>
			{
				// A chip counts when its type equals any requested type, it is in an allowed state
				// and its cell allows matching. An empty type array finds nothing.
				if (IsEqualSomething(chipTypes, chip.Type) && chip.IsAllowState && cell.IsMatchAllowed)
					result.Add(point);
			});
			return result;
		}

		bool IsEqualSomething(ChipType[] types, ChipType compare)
		{
			for (int i = 0; i < types.Length; i++)
			{
				if (compare == types[i]) return true;
			}
			return false;
		}
	}
}
