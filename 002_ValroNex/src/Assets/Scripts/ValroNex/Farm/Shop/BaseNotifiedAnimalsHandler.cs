/*
 * Tracks notices about animal types in the shop: the list of types that can be notified, a call to
 * notify about one, and whether a type has not yet been shown in the shop.
 */
using System.Collections.Generic;

using ValroNex.Farm.Info;

namespace ValroNex.Farm.Shop
{
  public interface BaseNotifiedAnimalsHandler
  {
    List<AnimalType> AnimalsThatCanBeNotified { get; }

    void NotifyAboutAnimal( AnimalType animalType );

    bool IsNotShownInShopAnimal( AnimalType animalType );

    void NotifyShownInShopAnimal( AnimalType animalType );
  }
}
