/*
 * Notified when an animal fades in, with a flag for whether this happens instantly.
 */
namespace ValroNex.Farm.MapObjects.Animals
{
	public interface AnimalFadeInHandler
	{
		void OnAnimalFadingIn( bool instantly );
	}
}
