/*
 * A saga-dependent daily quest keyed to the heart losing event; both constructors defer to the
 * base, one also forwarding a ready value.
 */
using UnityEngine;

namespace ValroNex.DailyQuests {
   public class LoseHearts : SagaDependentQuest {
      public LoseHearts(DailyQuestSettings.Item parameters) : base( parameters ) {}

      public LoseHearts(DailyQuestSettings.Item parameters,
                         int ready)    : base( parameters,ready ) {}

      protected override DailyQuestEvent EventType => DailyQuestEvent.LoseHeart;
   }
}
