/*
 * Activates the event view and shows a bought animal from its info.
 */
using ValroNex.Farm.Info;

namespace ValroNex.Events
{
	public interface EventView
	{
		void ActivateView();

		void ShowBoughtAnimal(AnimalInfo animal);
	}
}
