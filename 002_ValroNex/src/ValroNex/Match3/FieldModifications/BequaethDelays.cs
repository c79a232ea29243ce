/*
 * Delegate with the same shape as ModificationParent.BequeathDelays, handing delays on to a
 * successor modification.
 */
namespace ValroNex.Match3.FieldModifications
{
	public delegate void BequaethDelays(FieldModification successor);
}
