/*
 * Plays the animal's "flowerpot" particle, then runs the base slot interaction.
 */
namespace ValroNex.Farm.MapObjects.Buildings.SlotInteractors
{
	public class FlatPotSlotInteractor : SlotInteractor
	{
		public override void Interact()
		{
			Animal.PlayParticle ( "flowerpot", 7f );
			base.Interact();
		}
	}
}
