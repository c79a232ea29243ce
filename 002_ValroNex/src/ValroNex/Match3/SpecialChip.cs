/*
 * A drop item that also carries a bonus type and its base chip.
 */
namespace ValroNex.Match3
{
	public interface SpecialChip : DropItem
	{
		ChipBonusType BonusType { get; }
		
		BaseChip BaseChip { get; }
	}
}
