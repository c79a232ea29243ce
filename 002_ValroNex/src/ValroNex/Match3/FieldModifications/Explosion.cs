/*
 * Per-point delays for an explosion, plus its smallest and largest delays.
 */
namespace ValroNex.Match3.FieldModifications
{
	public interface Explosion
	{
		Delays GetDelaysFor(Point point);
		Delays Min { get; }
		Delays Max { get; }
	}
}
