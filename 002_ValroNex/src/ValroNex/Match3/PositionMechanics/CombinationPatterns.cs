/*
 * Handles two bonuses swapped into each other. Each pattern reads the partner through the
 * activated chip's ComboChip, builds the combined area and queues a start-explosion modification;
 * TwoBombs also queues a timer. ColorBombAndNotBonus reuses ColorBomb's hooks, and SeekerWithBonus
 * reuses the Seeker search with both chips excluded.
 */
using System.Collections.Generic;
using System.Linq;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
	public class ColorBombAndBonus : ExplosionPattern
	{
		public ColorBombAndBonus(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field activeField, Point position)
		{
			var explosionCenter = position;
			var combination = activeField.Chips[position].ComboChip;
			// When the partner is the color bomb, the centre moves to it and combination is
			// rebuilt from this chip. That way combination always describes the other bonus.
			// Example: a red horizontal at A swapped with a color bomb at B and activated at A
			// gives centre B and combination (red, Horizontal, A).
			if (combination.BonusType == ChipBonusType.ColorBomb)
			{
				explosionCenter = combination.Point;
				combination = new ComboChip(activeField.Chips[position].Type,
					activeField.Chips[position].BonusType, position);
			}

			// Both bonus positions are dropped, leaving each other allowed-state chip of the
			// bonus's type on a match-allowed cell.
			var positions = GetSameTypeChipsPositions(activeField, combination.Type)
				.Where(x => x != explosionCenter && x != combination.Point &&
							activeField.Chips[x].IsCombinationAllowed).ToArray();

			FieldModification modif = new StartExplosionColorBombCreatesBonuses(explosionCenter, combination, positions);
			AddModification(modif, activeField);
		}
	}

	public class ColorBombAndNotBonus : ColorBomb
	{
		public ColorBombAndNotBonus(AddModification addModification) : base(addModification)
		{
		}

		public override void Explosion(Field tempField, Point position)
		{
			position = RecalculateActualColorBombPosition(tempField, position);

			var chip = tempField.Chips[position];
			var type = chip.ComboChip.Type;
			var line = new List<Point>(GetSameTypeChipsPositions(tempField, GetChipTypes(type)).Where(x => tempField.Chips[x].IsCombinationAllowed));
			
			line = AddAdditionalPositions(line, tempField, chip);
			
			AddModification(new StartExplosionColorBombNotBonus(position, chip.ComboChip, line.ToArray()), tempField);
		}

		/// <summary>
		/// Both moving box variants count as one type, so a color bomb combined with either one
		/// clears both kinds.
		/// </summary>
		ChipType[] GetChipTypes(ChipType type)
		{
			if (type.IsMovingBox())
				return new ChipType[] { ChipType.MovingBox, ChipType.MovingBox2};
			
			return new ChipType[] { type};
		}
	}

	public class LineAndBomb : ExplosionPattern
	{
		public LineAndBomb(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field field, Point position)
		{
			// Both lines are three wide. CalculateSquare already drops the centre, and the
			// partner's point is dropped here so neither bonus is its own target.
			var combination = field.Chips[position].ComboChip.Point;
			var hLine = HorizontalLine(position, field, 3).Where(x => x != combination);
			var vLine = VerticalLine(position, field, 3).Where(x => x != combination);

			FieldModification modif = new StartExplosionLineAndBomb(position, combination, hLine, vLine);
			AddModification(modif, field);
		}
	}

	public class SeekerWithBonus : Seeker
	{
		public SeekerWithBonus(AddModification AddModification) : base(AddModification)
		{
		}

		/// <summary>
		/// Returns the seeker chip's own type whichever of the pair was activated, and unlike
		/// Seeker it ignores the level goal.
		/// </summary>
		protected override ChipType GetTargetType(Field activeField, Point position)
		{
			var chip = activeField.Chips[position];
			if (chip.BonusType == ChipBonusType.Seeker)
				return chip.Type;
			return chip.ComboChip.Type;
		}

		protected override Point FindPossibleTarget(Field activeField, Point position, ChipType type)
		{
			var combination = activeField.Chips[position].ComboChip;
			return FindPossibleTarget(activeField, type, position, combination.Point);
		}

		/// <summary>
		/// With this false, a blocker under an empty chip is a target only when the field reports
		/// that chip removable by explosion.
		/// </summary>
		protected override bool CanApplyEmptyChips => false;

		protected override void Fire(Field activeField, Point position, Point target, BaseChip baseChip = null)
		{
			var chip = activeField.Chips[position];
			var combo = activeField.Chips[position].ComboChip;
			// If the partner is the seeker, combo is rebuilt from this chip. The modification then
			// always gets the non-seeker bonus, still paired with the partner's point.
			if (combo.BonusType == ChipBonusType.Seeker)
				combo = new ComboChip(chip.Type, chip.BonusType, combo.Point);
			FieldModification modif = new StartExplosionSeekerWithBonus(position, combo, target);
			AddModification(modif, activeField);
		}

		protected override void RemoveActivatedBonus(Field activeField, Point position)
		{
			var combination = activeField.Chips[position].ComboChip;
			// With no target, both chips of the pair are processed without setting off their
			// bonuses.
			var modif = new ProcessPositionIgnoreBonus(new[] {position, combination.Point});
			AddModification(modif, activeField);
		}
	}
	
	public class TwoBombs : ExplosionPattern
	{
		public TwoBombs(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field activeField, Point position)
		{
			var bombPostions = SquareDouble(position, activeField).ToArray();
			var chip = activeField.Chips[position];
			// Two bombs clear a 5x5 block and leave an AOEComboStage2 chip. After AoeStage2Delay,
			// that chip repeats the 5x5 blast.
			var stageTwoBomb = new BaseChip(chip.Type, ChipBonusType.AOEComboStage2);
			FieldModification modif = new StartExplosionTwoBombs(position, chip.BaseChip, stageTwoBomb, bombPostions);
			AddModification(modif, activeField);
			AddModification(new StartTimer(position, durations.Value.AoeStage2Delay), activeField);
		}
	}

	public class TwoColorBombs : ExplosionPattern
	{
		public TwoColorBombs(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field field, Point explosionStart)
		{
			var combination = field.Chips[explosionStart].ComboChip.Point;
			var line = new List<Point>();
			field.ForEach((point, chip, cell) =>
			{
				// Every fieldish cell is hit except the two bombs and any other color bomb,
				// whether it is marked by chip type or by bonus type.
				if (point != explosionStart && point != combination 
					&& chip.Type != ChipType.ColorBomb && chip.BonusType != ChipBonusType.ColorBomb && cell.IsFieldish)
					line.Add(point);
			});

			FieldModification modif = new StartExplosionTwoColorBombs(explosionStart, combination, line.ToArray());
			AddModification(modif, field);
		}
	}

	public class TwoLines : ExplosionPattern
	{
		public TwoLines(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field activeField, Point position)
		{
			var line = new List<Point>();
			// The horizontal and vertical lines meet only at the centre, which both exclude, so
			// the merged list has no duplicates.
			line.AddRange(HorizontalLine(position, activeField));
			line.AddRange(VerticalLine(position, activeField));

			var vLine = line.ToArray();

			var chip = activeField.Chips[position];

			FieldModification modif = new StartExplosionTwoLines(position, chip.BaseChip, vLine);
			AddModification(modif, activeField);
		}
	}
}
