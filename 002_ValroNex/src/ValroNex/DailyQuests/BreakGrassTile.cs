/*
 * A saga-dependent daily quest keyed to the grass tile breaking event; both constructors defer
 * entirely to the base, one also forwarding a ready value.
 */
using UnityEngine;

namespace ValroNex.DailyQuests {
   public class BreakGrassTile : SagaDependentQuest {
      public BreakGrassTile(DailyQuestSettings.Item parameters) : base( parameters ) { }

      public BreakGrassTile(DailyQuestSettings.Item parameters, int ready) : base( parameters, ready ) { }

      protected override DailyQuestEvent EventType => DailyQuestEvent.BreakGrassTile;
   }
}
