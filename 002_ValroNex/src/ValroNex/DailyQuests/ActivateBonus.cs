/*
 * A saga-dependent daily quest keyed to the Match3 bonus activation event; both constructors pass
 * straight to the base, one also forwarding a ready value.
 */
using UnityEngine;

namespace ValroNex.DailyQuests {
   public class ActivateBonus : SagaDependentQuest {
      public ActivateBonus(DailyQuestSettings.Item parameters) : base( parameters ) { }

      public ActivateBonus(DailyQuestSettings.Item parameters, int ready) : base( parameters, ready ) { }

      protected override DailyQuestEvent EventType => DailyQuestEvent.ActivateMatch3Bonus;
   }
}
