/*
 * Processes one field position under a modification parent with process info; chipsRemoved is an
 * optional nullable int that defaults to null.
 */
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
	public interface PositionMechanic
	{
		void ProcessPosition(FieldModifications.ModificationParent parent, Point position, Field field, ProcessInfo info, int? chipsRemoved = null);
	}
}
