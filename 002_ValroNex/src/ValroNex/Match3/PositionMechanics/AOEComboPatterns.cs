/*
 * Builds the area explosions for bomb bonuses. Each pattern collects the fieldish cells around the
 * activated position, reads the chip there and queues a start-explosion modification through the
 * AddModification callback. AOEStage1 also schedules a second stage.
 */
using System.Linq;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
	public class AOEComboStage2 : ExplosionPattern
	{
		public AOEComboStage2(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field activeField, Point position)
		{
			// SquareDouble gives the 5x5 block minus the centre, so at most 24 positions. A bomb
			// in the corner of a fully fieldish board reaches only 8.
			var bombPostions = SquareDouble(position, activeField).ToArray();
			var chip = activeField.Chips[position];
			var modif = new StartExplosionAOEComboStage2(position, chip.BaseChip, bombPostions);
			AddModification(modif, activeField);
		}
	}
	
	public class AOEStage1 : ExplosionPattern
	{
		public AOEStage1(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field activeField, Point position)
		{
			var bombPostions = Square(position, activeField).ToArray();
			var chip = activeField.Chips[position];
			// The first blast leaves an AOEStage2 chip of the same type. The timer holds it for
			// AoeStage2Delay, after which AOEStage2 repeats the 3x3 blast from here.
			var stageTwoBomb = new BaseChip(chip.Type, ChipBonusType.AOEStage2);
			FieldModification modif = new StartExplosionBomb(position, chip.BaseChip, stageTwoBomb, bombPostions);
			AddModification(modif, activeField);
			AddModification(new StartTimer(position, durations.Value.AoeStage2Delay), activeField);
		}
	}
	
	public class AOEStage2 : ExplosionPattern
	{
		public AOEStage2(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field activeField, Point position)
		{
			var bombPostions = Square(position, activeField).ToArray();
			var chip = activeField.Chips[position];
			FieldModification modif = new StartExplosionBombStage2(position, chip.BaseChip, bombPostions);
			AddModification(modif, activeField);
		}
	}
}
