/*
 * A daily quest on the decoration-upgraded event. When built fresh, it sets CanBeChosen from the
 * count of possible upgrade actions: buildings open for upgrade plus blockers that could be
 * removed now. BuildUp injects the three farm handlers before they are read. The ready-value
 * constructor always sets CanBeChosen to true.
 */
using System;
using System.Linq;
using ValroNex.Farm;
using ValroNex.Farm.Info;
using ValroNex.Farm.Shop;
using UnityDI;

namespace ValroNex.DailyQuests {
   public class UpgradeBuildingQuest : DailyQuest {
      [Dependency( "MyFarm" )] protected FarmControllerBuildingHandler   buildingHandler;
      [Dependency( "MyFarm" )] protected FarmControllerBlockerHandler    blockerHandler;
      [Dependency( "MyFarm" )] protected UpgradeBuildingHandler upgradeBuildingHandler;

      public UpgradeBuildingQuest(DailyQuestSettings.Item parameters,
                                  int ready) : base( parameters,
                                                     ready ) {
         Discord.Core.BuildUp( this );
         CanBeChosen = true;
      }

      public UpgradeBuildingQuest(DailyQuestSettings.Item parameters) : base( parameters,
                                                                              0 ) {
         Discord.Core.BuildUp( this );

         // Only upgradable buildings that are not hard-locked count.
         int buildingsForUpgradeCount = upgradeBuildingHandler.BuildingsForUpgrade.Count( building => !building.LockStatus.HardLocked() );
         // Counts owned buildings whose type is a blocker that both has enough animals and has its
         // adjacent blockers removed; failing either check excludes it.
         int removableBlockersCount   = buildingHandler.Buildings.Select(b => b.Info.Type)
                                                           .Where( t => blockerHandler.IsBlocker(t) )
                                                           .Where(t => blockerHandler.IsEnoughAnimalsCountToRemoveBlocker(t) && blockerHandler.IsAdjacentBlockersRemoved(t))
                                                           .Count();
         // For example, 2 upgradable buildings and 1 removable blocker meet an intParameter2 of 3,
         // so CanBeChosen is true.
         CanBeChosen = buildingsForUpgradeCount + removableBlockersCount >= parameters.intParameter2;
      }
      
      protected override DailyQuestEvent EventType => DailyQuestEvent.DecorationUpgraded;
   }
}
