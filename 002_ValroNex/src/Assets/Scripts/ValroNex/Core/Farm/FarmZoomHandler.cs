/*
 * Drives camera zoom on buildings and animals. It zooms into and out of a building with an
 * optional follow-up action, and zooms to an animal either for a wish interaction or for one of
 * two FarmZoomActionType actions. It also unlocks the camera from an animal and declares an event
 * for an animal unlock.
 */
using System;
using ValroNex.Farm.MapObjects.Buildings;
using UnityEngine;
using ValroNex.Wishes;
using ValroNex.Farm.MapObjects.Animals;

namespace ValroNex.Farm
{

  /// <summary>
  /// Rename is 0 and so is the default value; AccessorySelect is 1.
  /// </summary>
  public enum FarmZoomActionType
  {
    Rename,
    AccessorySelect
  }

  public interface FarmZoomHandler : FarmViewActivatedBehaviour
  {
    void ZoomInBuilding( BuildingView building, Action afterZoomAction = null );
    void OnZoomOutBuilding( );
	void OnZoomInBuilding( BuildingView building);

    void ZoomAnimal( AnimalView animalView, WishInteractor interactor );
    void ZoomAnimalToAction( AnimalView owner, FarmZoomActionType type, bool saveZoom = false);
    void UnZoomAnimalToAction();

    void UnlockCamera( AnimalView obj, Action onComplete = null );

    void ZoomOutBuilding();

    event Action AnimalUnlocked;
    
    void PerformBuyZoom( AnimalView av, string key, Action onComplete = null );
  }
}
