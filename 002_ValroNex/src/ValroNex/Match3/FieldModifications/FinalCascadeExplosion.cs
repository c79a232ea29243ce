/*
 * Blasts a rectangular area of the field. It sends the animal jumping toward a point chosen by
 * side, locks mechanics, and plays the explosion at the area's center. Then it dismisses each chip
 * and clears each blocker and crash tile inside the area. Every view step waits for the dog-jump
 * duration on top of this modification's delay, through DismissDelays.
 */
using System;
using Discord;
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Wishes;
using UnityDI;

namespace ValroNex.Match3.FieldModifications
{
	public class FinalCascadeExplosion : FieldModification
	{
		private Point topLeftAngle;
		private Point damageZone;
		private int side;

		public FinalCascadeExplosion(Point topLeftAngle, Point size, int side)
		{
			this.topLeftAngle = topLeftAngle;
			this.damageZone = size;
			this.side = side;
		}

		int StartX { get { return topLeftAngle.x; } }
		int StartY { get { return topLeftAngle.y; } }

		int EndX { get { return topLeftAngle.x + damageZone.x; } }
		int EndY { get { return topLeftAngle.y + damageZone.y; } }

		/// <summary>
		/// These use integer halves: size (5, 8) from origin (0, 0) gives center (2, 4), while
		/// LeftPoint takes a quarter of the height, (2, 2), and RightPoint three quarters, (2, 6).
		/// </summary>
		Point CenterPoint { get { Point center = Point.Zero; center.x = damageZone.x/2; center.y = damageZone.y/2; return topLeftAngle + center; } }
		Point LeftPoint { get { Point center = Point.Zero; center.x = damageZone.x/2; center.y = damageZone.y/4; return topLeftAngle + center; } }
		Point RightPoint { get { Point center = Point.Zero; center.x = damageZone.x/2; center.y = damageZone.y-(damageZone.y/4); return topLeftAngle + center; } }
		Point Target { get
			{ 
				switch (side)
				{
					case 1: return LeftPoint;
					case 2: return RightPoint;
					default: return CenterPoint;
				}
			}
		}

		public override void Modify(Field field, PositionMechanicsBox mechanics)
		{
			Animal.OnFinalCascadeJump(viewController.GetWorldPosition(Target), Before);
			GameController.LockMechanics(true);
			viewController.FinalCascadeExplosion(CenterPoint, DismissDelays.AddDelays).OnStart(PlayExplosionSound);

			// Covers x in [StartX, EndX) and y in [StartY, EndY), so size counts cells, and points
			// without a cell are skipped.
			for (int x = StartX; x < EndX; x++)
			{
				for (int y = StartY; y < EndY; y++)
				{
					Point point = new Point(x, y);

					if (!field.HasCell(point))
						continue;

					var chip = field.Chips[point];
					if (chip.Type != ChipType.None)
					{
						// Coin chips are credited through CollectCoin only when the collect
						// animation finishes, flagged expensive for ExpensiveCoin, while other
						// chips just jump out.
						viewController.DismissChip(point, DismissDelays.AddDelays).OnStart(() =>
						{
							if (chip.Type.IsCoinChip())
							{
								viewController.AnimateCoinCollected(point, IgnoreDelays)
								.OnFinish(() =>
								{
									GameController.CollectCoin(chip.Type == ChipType.ExpensiveCoin);
								});
							}
							else
							{
								viewController.JumpOutField(chip.BaseChip, point, IgnoreDelays);
							}
						});
					}

					Cell cell = field.Cells[point];
					var hasBlocker = cell.HasBlocker;
					var hasTile = cell.HasTile;
					var oldBlockerValue = cell.Blocker.Value;
					var oldTileValue = cell.CrashTile.Value;
					// Zeroes the blocker and crash tile values only where they are present and
					// writes the old value back otherwise. The break calls below rely on the flags
					// read beforehand.
					cell.Blocker.Value = !hasBlocker ? oldBlockerValue : 0;
					cell.CrashTile.Value = !hasTile ? oldTileValue : 0;
					
					if (hasBlocker)
					{
						viewController.CellBreakBlocker(point, cell, DismissDelays.AddDelays);
					}

					if (hasTile)
					{
						viewController.CellBreakCrashTile(point, cell, DismissDelays.AddDelays);
					}
				}
			}
		}

		Delays DismissDelays { get { return new DelaysDecorator(this, durations.DogJumpDuration, 0f); } }
		void PlayExplosionSound()
		{
			audioManager.PlaySound("match3_finalCascade_explosion", false, null);
		}

	}
}
