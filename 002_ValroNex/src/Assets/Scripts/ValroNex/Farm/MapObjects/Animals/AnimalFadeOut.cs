/*
 * Notified when an animal fades out, with a flag for whether this happens instantly.
 */
namespace ValroNex.Farm.MapObjects.Animals
{
	public interface AnimalFadeOutHandler
	{
		void OnAnimalFadingOut( bool instantly );
	}
}
