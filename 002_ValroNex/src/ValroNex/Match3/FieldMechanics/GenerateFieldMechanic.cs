using ValroNex.Match3.FieldMechanics.CreateBonus;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// Fills the level's random cells with colours that make no match, and puts every chip on the
	// board.
	public class GenerateFieldMechanic : FieldMechanic, GenerateField
	{
		public void Process(Field tempField)
		{
			var grid = new MatchGrid(tempField);
			tempField.ForEach((point, chip, cell) =>
			{
				if (chip.Type != ChipType.Random)
					return;
				if (!cell.CanContainChip)
				{
					chip.Type = ChipType.None;
					return;
				}
				var type = tempField.GetRandomChipType();
				for (int i = 0; i < 20; i++)
				{
					grid.Set(point, type);
					if (grid.MatchAt(point).IsEmpty)
						break;
					type = tempField.GetRandomChipType();
				}
				chip.Type = type;
			});
			tempField.ForEach((point, chip, cell) =>
			{
				if (chip.Exists && cell.CanContainChip)
					Modify(new AddChip(point, chip), tempField);
			});
		}
	}
}
