/*
 * Receives the start of an interaction with optional data, its stop with a finished flag, and the
 * animal zooming in and out.
 */
namespace ValroNex.Farm.Animals
{
	public interface AnimalAnimatorInteractionBehaviour
	{
		void OnInteractionStarted( object data = null );
    
    void OnInteractionStopped( bool isFinished );

    void OnAnimalZoomedIn();
    void OnAnimalZoomedOut();
	}
}
