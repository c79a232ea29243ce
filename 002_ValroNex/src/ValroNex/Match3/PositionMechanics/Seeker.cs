/*
 * Sends a seeker bonus at one chip. GetTargetType picks a type, FindPossibleTarget gathers
 * candidates from four priority searches and picks one at random, and Fire queues the seeker
 * explosion. When nothing is found, RemoveActivatedBonus clears the bonus instead. Subclasses
 * change the type, the exclusions, the firing and whether empty chips count.
 */
using System;
using System.Collections.Generic;
using ValroNex.Match3.FieldModifications;
using UnityDI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ValroNex.Match3.PositionMechanics
{
	public class Seeker : ExplosionPattern
	{
		[Dependency] protected IMatch3Controller controller;
		[Dependency] protected Discord.Reference<GameState> gameSt;

		protected GameState GameState
		{
			get { return gameSt.Value; }
		}
		
		public Seeker(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field activeField, Point seekerPosition)
		{
			var type = GetTargetType(activeField, seekerPosition);
			var target = FindPossibleTarget(activeField, seekerPosition, type);
			if(target != Point.Default)
				Fire(activeField, seekerPosition, target);
			else
				RemoveActivatedBonus(activeField, seekerPosition);
		}

		protected virtual ChipType GetTargetType(Field activeField, Point seekerPosition)
		{
			// While the simple goal is unfinished and names a chip type, seekers aim at that type;
			// otherwise they use their own chip's type.
			if (!GameState.SimpleGoal.Achieved)
			{
				var type = GameState.SimpleGoal.ChipType;
				if (type != ChipType.None) return type;
			}
			
			return activeField.Chips[seekerPosition].Type;
		}

		protected virtual Point FindPossibleTarget(Field activeField, Point seekerPosition, ChipType type)
		{
			return FindPossibleTarget(activeField, type, seekerPosition);
		}

		protected Point FindPossibleTarget(Field field, ChipType type, params Point[] except)
		{
			var temp = new List<Point>();
			
			// The four lists are merged as they are. A cell found by two searches appears twice
			// and is twice as likely to be picked.
			temp.AddRange(FindTilePriorityTargets(field, except, type));
			temp.AddRange(FindDropItemPriorityTargets(field, except, type));
			temp.AddRange(FindBlockerPriorityTarget(field, except, type));
			temp.AddRange(FindBarrierPriorityTarget(field, except, type));
			
			// Only when all four searches are empty does any removable cell become a candidate.
			if (temp.Count == 0)
			{
				temp = FindRandomPriorityTarget(field, type, except);
			}

			var count = temp.Count;
			if (count > 0)
			{
				if (count == 1)
					return temp[0];
				// Random.Range with ints excludes the upper bound, so the index stays in
				// 0..count-1.
				var index = Random.Range(0, count);
				return temp[index];
			}
			return Point.Default;
		}

		private List<Point> FindTilePriorityTargets(Field field, Point[] except, ChipType type)
		{
			var targets = new List<Point>();
			var typedTargets = new List<Point>();
			field.ForEach((point, chip, cell) =>
			{
				// Cells with a tile and a removable chip qualify. If any hold the target type,
				// only those are returned.
				if (Array.IndexOf(except, point) < 0 && field.IsRemovableByExplosion(chip, cell) && cell.HasTile)
				{
					if (chip.Type == type)
						typedTargets.Add(point);
					else
						targets.Add(point);
				}
			});
			
			if(typedTargets.Count > 0)
				return typedTargets;

			return targets;
		}

		private List<Point> FindDropItemPriorityTargets(Field field, Point[] except, ChipType type)
		{
			var dropItems = new List<Point>();
			
			field.Chips.ForEach((point, chip) =>
			{
				if(chip.IsDropItem)
					dropItems.Add(point);
			});

			var targets = new List<Point>();
			var typedTargets = new List<Point>();
			
			for (var i = 0; i < dropItems.Count; i++)
			{
				var dropItem = dropItems[i];
				var startDir = field.Cells[dropItem].Direction;
				var nextPoint = dropItem;
				var nextDir = startDir;
				var stop = false;
				// The walk goes cell by cell from each drop item along the cell direction, while
				// that direction equals the item's own cell direction, and collects removable
				// chips. Excluded cells are skipped but do not end the walk.
				while (!stop)
				{
					nextPoint = GetNextPoint(nextPoint, nextDir);
					if (field.HasCell(nextPoint))
					{
						if (!Array.Exists(except, x => x == nextPoint))
						{ 
							if (field.IsRemovableByExplosion(nextPoint))
							{
								if (field.Chips[nextPoint].Type == type)
									typedTargets.Add(nextPoint);
								else 
									targets.Add(nextPoint);
							}
						}
						
						// The cell where the direction changes is still checked before the walk
						// stops; leaving the field also stops it.
						nextDir = field.Cells[nextPoint].Direction;
						if (nextDir != startDir)
							stop = true;
					}
					else
						stop = true;
				}
			}
			
			if(typedTargets.Count > 0)
				return typedTargets;

			return targets;
		}

		static Point GetNextPoint(Point point, Direction dir)
		{
			// Up and Down change x, while Left and Right change y. For example, Down from (2,3)
			// gives (3,3).
			switch (dir)
			{
				case Direction.Up:
					point.x -= 1;
					break;
				case Direction.Down:
					point.x += 1;
					break;
				case Direction.Left:
					point.y -= 1;
					break;
				case Direction.Right:
					point.y += 1;
					break;
			}
			return point;
		}

		List<Point> FindBlockerPriorityTarget(Field field, Point[] except, ChipType type)
		{
			var result = new List<Point>();
			field.ForEach((point, chip, cell) =>
			{
				if (Array.IndexOf(except, point) >= 0)
					return;
				var blocker = cell.Blocker;
				var blockerType = blocker.Type;
				var chipType = chip.Type;
				var chipBonusType = chip.BonusType;
				// A SuperStone with value 2 always qualifies. Other blockers need value 1 and a
				// chip that is an extra goal, the target type, a moves chip or a bonus. There is
				// no filter that keeps only the target type here.
				var equalBlockerType = blockerType == BlockerType.SuperStone && blocker.Value == 2;
				// A blocker counts when its chip is removable or has a type. Empty chips count
				// only if CanApplyEmptyChips allows it.
				var isBlocker = blockerType != BlockerType.None && (field.IsRemovableByExplosion(chip, cell) || CanApplyChipType(chipType));
				if (isBlocker)
				{
					if (equalBlockerType || (blocker.Value == 1 && (chipType == ChipType.ExtraGoal || chipType == type || chipType.IsMovesChip() || chipBonusType > ChipBonusType.None)))
						result.Add(point);
				}
			});
			return result;
		}

		protected bool CanApplyChipType(ChipType type)
		{
			return type != ChipType.None || CanApplyEmptyChips;
		}

		protected virtual bool CanApplyEmptyChips => true;

		List<Point> FindRandomPriorityTarget(Field field, ChipType type, Point[] except)
		{
			var targets = new List<Point>();
			var typedTargets = new List<Point>();
			field.ForEach((point, chip, cell) =>
			{
				if (Array.IndexOf(except, point) < 0 && field.IsRemovableByExplosion(chip, cell))
				{
					if (chip.Type == type)
						typedTargets.Add(point);
					else
						targets.Add(point);
				}
			});
			
			if(typedTargets.Count > 0)
				return typedTargets;

			return targets;
		}

		protected virtual void Fire(Field activeField, Point position, Point target, BaseChip baseChip = null)
		{
			var modif = new StartExplosionSeeker(position, target, baseChip);
			AddModification.Invoke(modif, activeField);
		}

		protected virtual void RemoveActivatedBonus(Field activeField, Point position)
		{
			// With no target, the position is processed without setting off its bonus.
			var modif = new ProcessPositionIgnoreBonus(position);
			AddModification.Invoke(modif, activeField);
		}

		List<Point> FindBarrierPriorityTarget(Field field, Point[] except, ChipType type)
		{
			var result = new List<Point>();
			field.Chips.ForEach((point, chip) =>
			{
				if(Array.IndexOf(except, point) >= 0)
					return;
				if (field.IsRemovableByExplosion(point))
				{
					// Chips with barrier value left qualify under the same chip rules as value-1
					// blockers.
					if (chip.HasBarrier && chip.Barrier.Value > 0)
					{
						var chipType = chip.Type;
						var chipBonusType = chip.BonusType;
						if (chipType == type || chipType == ChipType.ExtraGoal || chipType.IsMovesChip() ||
							chipBonusType > ChipBonusType.None)
							result.Add(point);
					}
				}
			});
			return result;
		}
	}
}
