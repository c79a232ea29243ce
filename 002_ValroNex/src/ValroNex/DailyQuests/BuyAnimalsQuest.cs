/*
 * A daily quest tied to the animal-bought event. Its fresh constructor sets CanBeChosen from how
 * many shop animals are available, while the ready-value constructor always allows it. BuildUp
 * must run before shopItems is read, because the field is filled only by injection.
 */
using System;
using System.Linq;
using ValroNex.Farm;
using ValroNex.Farm.Info;
using ValroNex.Farm.Shop;
using UnityDI;

namespace ValroNex.DailyQuests {
   public class BuyAnimalsQuest : DailyQuest {
      [Dependency] protected ShopItemsInfo shopItems;
      public BuyAnimalsQuest(DailyQuestSettings.Item parameters,
                             int ready) : base( parameters,
                                                ready ) {
         Discord.Core.BuildUp( this );
         CanBeChosen = true;
      }

      public BuyAnimalsQuest(DailyQuestSettings.Item parameters) : base( parameters,
                                                                         0 ) {
         Discord.Core.BuildUp( this );
         
         // Counts shop animals that are not hard-locked; for example, five shop animals with two
         // hard-locked give 3.
         int count = shopItems.ShopAnimals.Count( shopAnimal => !shopAnimal.LockStatus.HardLocked() );
         
         // CanBeChosen is true only when at least intParameter2 such animals exist, so 3 against a
         // threshold of 4 rules the quest out.
         CanBeChosen = count >= parameters.intParameter2;
      }

      protected override DailyQuestEvent EventType => DailyQuestEvent.AnimalBought;
   }
}
