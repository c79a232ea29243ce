/*
 * Splits access to animal views in two. FarmViewAnimalsInfo offers lookups by type or by predicate
 * and a read-only selection. FarmViewAnimalsHandler extends it with the animal list, selection
 * based on wishes, and refreshes of paths and selection.
 */
using System.Collections.Generic;

using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Animals;

namespace ValroNex.Farm
{
	public interface FarmViewAnimalsInfo
	{
    AnimalView SelectedAnimal { get; }
    AnimalView GetAnimalByType( AnimalType type );
    List<AnimalView> FindAnimals( System.Predicate<AnimalView> predicate );
    AnimalView FindAnimal( System.Predicate<AnimalView> predicate );
	}

	public interface FarmViewAnimalsHandler : FarmViewAnimalsInfo
	{
		List<AnimalView> Animals { get; }

    void SelectAnimalWithWish();

    AnimalView GetNearestAnimalWithWish();
    bool HasAnimalsWithWish( List<AnimalView> excluding );

    void RepathAnimals();
    void HideAnimalSelection();
    void UpdateAnimalSelection();

    /// <summary>
    /// Redeclares the inherited getter and adds a setter. Code that holds the object as
    /// FarmViewAnimalsInfo still sees only the getter.
    /// </summary>
    new AnimalView SelectedAnimal { get; set; }
	}
}
