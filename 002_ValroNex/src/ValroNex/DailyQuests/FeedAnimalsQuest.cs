/*
 * A daily quest on the animal-fed event. When built fresh, it decides CanBeChosen by counting
 * simple-resource wishes that are still open across owned farm animals and unlocked shop animals.
 * BuildUp fills the three injected fields before the count reads them. The ready-value constructor
 * skips the count and sets CanBeChosen to true.
 */
using System;
using System.Linq;
using ValroNex.Farm;
using ValroNex.Farm.Info;
using ValroNex.Farm.Shop;
using ValroNex.Wishes;
using UnityDI;

namespace ValroNex.DailyQuests {
   public class FeedAnimalsQuest : DailyQuest {
      [Dependency( "MyFarm" )] protected FarmControllerAnimalHandler animalHandler;
      [Dependency] protected ShopItemsInfo shopItems;
      [Dependency] protected WishController wishController;

      public FeedAnimalsQuest(DailyQuestSettings.Item parameters,
                              int ready) : base( parameters,
                                                 ready ) {
         Discord.Core.BuildUp( this );
         CanBeChosen = true;
      }

      public FeedAnimalsQuest(DailyQuestSettings.Item parameters) : base( parameters,
                                                                          0 ) {
         Discord.Core.BuildUp( this );

         int availableFoodCount = 0;
         
         foreach ( var animal in animalHandler.FarmAnimals ) {
            var needResources = wishController.GetAllWishResources( animal.Info.Type );
            // Drops the first Level entries from the animal's wish list and stops early if the
            // list empties; for example, Level 2 with four wishes leaves the last two.
            for ( int i = 0; i != animal.Info.Level; i++ ) {
               if ( needResources.Count > 0 ) {
                  needResources.RemoveAt( 0 );
               }
            }
            // Only the remaining entries that Tools.IsSimpleResource accepts add to the total.
            availableFoodCount += needResources.Count( Tools.IsSimpleResource );
         }

         // Each shop animal that is not hard-locked adds every simple wish of its type, with no
         // level trimming.
         availableFoodCount += shopItems.ShopAnimals
                                        .Where( shopAnimal => !shopAnimal.LockStatus.HardLocked() )
                                        .SelectMany( shopAnimal => wishController.GetAllWishResources( shopAnimal.Type ) )
                                        .Count( Tools.IsSimpleResource );
         
         // For example, 3 from owned animals plus 2 from the shop against an intParameter2 of 6
         // leaves CanBeChosen false.
         CanBeChosen = availableFoodCount >= parameters.intParameter2;
      }

      protected override DailyQuestEvent EventType => DailyQuestEvent.AnimalFeeded;
   }
}
