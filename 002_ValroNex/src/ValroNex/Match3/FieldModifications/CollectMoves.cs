/*
 * Collects a chip that adds moves: the chip is dismissed silently and the move counter grows at
 * once by the amount its type maps to. The UI count is refreshed only when the collection
 * animation reaches iteration 0.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.View;
using ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
	public static class ChipMoveTypeExtension
	{
		/// <summary>
		/// Move1, Move2, Move3 and Move5 give 1, 2, 3 and 5 extra moves. Any other type gives 0, so
		/// adding it leaves the count unchanged.
		/// </summary>
		public static int GetAdditionalMoves(this ChipType type)
		{
			switch (type)
			{
				case ChipType.Move1: return 1;
				case ChipType.Move2: return 2;
				case ChipType.Move3: return 3;
				case ChipType.Move5: return 5;
				default: return 0;
			}
		}
	}
	
	/// <summary>
	/// Collect special chip that increases count of moves.
	/// </summary>
	public class CollectMoves : FieldModification
	{
		private Point position;

		public CollectMoves(Point position)
		{
			this.position = position;
		}

		public override void Modify(Field field, PositionMechanicsBox mechanics)
		{
			var chip = field.Chips[position];
			var type = chip.Type;
			Discord.Check.True(chip.IsMovesChip, "Collect Moves: Chip at position {0} has type {1} and state {2}", position, type, chip.State);
			chip.State = ChipState.Dismiss;
			viewController.DismissChipSilently(position, AddDelays)
				.OnIteration(0, () => { chip.State = ChipState.DismissEnd; });

			GameState.Moves += type.GetAdditionalMoves();
			viewController.AnimateMovesChipCollected(position, type, AddDelays)
				.OnIteration(0, () =>
				{
					uiController.MovesUpdate(GameState.Moves, notifyDanger: true);
				});
		}
	}
}
