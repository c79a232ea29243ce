/*
 * A combination view set up from a chip that shows an area or line effect, vertical or horizontal,
 * and is destroyed.
 */
namespace ValroNex.Match3.View.Field
{
	public interface CombinationAoeAndLine
	{
		void Initialize(BaseChip chip);
		
		void ShowVerticalAoe();
		void ShowVerticalLine();
		void ShowHorizontalAoe();
		void ShowHorizontalLine();

		void Destroy();
	}
}
