/*
 * Groups the farm controller's animal bookkeeping. Changes go in as AnimalInfo values, and reads
 * come back as AnimalController values, either singly or in ReadOnlyArray collections, along with
 * a free-space check and a shop-name lookup by type.
 */
using ValroNex.Farm.Info;
using ValroNex.Farm.Settings;
using ValroNex.Utils;

namespace ValroNex.Farm
{
	public interface FarmControllerAnimalHandler
	{
    void AddAnimal( AnimalInfo animalInfo );
    void RemoveAnimal( AnimalInfo animalInfo );

    bool HasFreeSpaceForNewAnimal { get; }

    /// <summary>
    /// The only property in this interface with a setter; it holds the animal that is currently
    /// zoomed.
    /// </summary>
    AnimalController ZoomAnimal { get; set; }

    ReadOnlyArray<AnimalController> AllAnimals { get; }
    AnimalController LastUpgradedAnimal { get; }
    ReadOnlyArray<AnimalController> FarmAnimals { get; }
        
		string GetAnimalShopName(AnimalType animalType);
	}
}
