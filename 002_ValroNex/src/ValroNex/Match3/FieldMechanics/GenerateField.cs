/*
 * A single Process call that works on a field passed in.
 */
namespace ValroNex.Match3.FieldMechanics
{
	public interface GenerateField
	{
		void Process(Field tempField);
	}
}
