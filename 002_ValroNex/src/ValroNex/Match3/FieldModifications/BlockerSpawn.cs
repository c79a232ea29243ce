/*
 * Turns a cell into a blocker. It empties the chip slot, writes the type, value and chip flag into
 * the cell's blocker, and keeps the cell animating until the view's spawn animation finishes.
 * BushSpawn is the bush variant: value 1, no chip, and with the spawn animation shown.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
	public class BlockerSpawn: FieldModification
	{
		public BlockerSpawn(Point spawnPoint, 
			BlockerType type, 
			int value = 1,
			bool hasChip = false, 
			bool showSpawnAnim = false)
		{
			this.spawnPoint = spawnPoint;
			this.type = type;
			this.spawnValue = value;
			this.hasChip = hasChip;
			this.showSpawnAnim = showSpawnAnim;
		}

		public override void Modify(Field field, PositionMechanicsBox mechanics)
		{
			// The chip is removed first, so the blocker never shares the cell with a live chip.
			field.Chips[spawnPoint] = Chip.None;
			Cell cell = field.Cells[spawnPoint];
			Blocker blocker = cell.Blocker;
			blocker.Type = type;
			blocker.Value = spawnValue;
			blocker.HasChip = hasChip;
			// The cell stays in its animating state until the view's OnFinish calls EndAnimation.
			cell.StartAnimation();
			viewController.SpawnBlocker(spawnPoint, cell, showSpawnAnim, new AddDelays(AddDelays))
				.OnFinish(cell.EndAnimation);
		}

		Point spawnPoint;
		BlockerType type;
		int spawnValue;
		bool hasChip;
		bool showSpawnAnim;
	}

	public class BushSpawn: BlockerSpawn
	{
		public BushSpawn(Point spawnPoint) :
			base(spawnPoint, BlockerType.Bush, 1, false, true)
		{}
	}
}
