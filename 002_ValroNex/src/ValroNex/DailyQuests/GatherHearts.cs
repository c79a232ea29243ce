/*
 * A saga-dependent daily quest keyed to the heart gathering event; both constructors defer to the
 * base, one also forwarding a ready value.
 */
using UnityEngine;

namespace ValroNex.DailyQuests {
   public class GatherHearts : SagaDependentQuest {
      public GatherHearts(DailyQuestSettings.Item parameters) : base( parameters ) { }

      public GatherHearts(DailyQuestSettings.Item parameters, int ready) : base( parameters, ready ) { }

      protected override DailyQuestEvent EventType => DailyQuestEvent.GatherHeart;
   }
}
