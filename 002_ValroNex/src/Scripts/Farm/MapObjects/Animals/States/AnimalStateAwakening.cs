/*
 * Plays an animal's wake-up and routes the events that follow it. A player-triggered wake hides
 * the wish indicator and plays AwakeningByPlayer. It then tries to say a phrase with no delay, and
 * that call's callback shows the indicator and refreshes the wish. An ordinary wake plays
 * Awakening and then raises CompleteAwakening itself. EventHandler moves to the static state on
 * CompleteAwakening or CanNotSayPhrase, and to the looking state on SetPhraseToSay.
 */
using ValroNex.StateMachine;
using ValroNex.Farm.MapObjects.Animals.Args;
using ValroNex.Farm.Settings;

namespace ValroNex.Farm.MapObjects.Animals.States
{
    public class AnimalStateAwakening : State<AnimalStateMachineEvent>
    {
        private AnimalView view;

        public AnimalStateAwakening(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
        {
            this.view = view;
        }

        public override void OnStart<T>(T eventArgs)
        {
            // Arguments of any other type leave the state idle: nothing plays and no event is
            // raised.
            if (!TypeIsRight<T, AwakeningEventArgs>(eventArgs))
            {
                return;
            }
            var args = eventArgs as AwakeningEventArgs;
            if (args.ByPlayer)
            {
                view.HideWishIndicator();
                view.ChangeBehaviour(AnimalBehaviour.AwakeningByPlayer, true,
                    onComplete: () =>
                    {
                        // This branch raises no event itself. The state only leaves it when
                        // CanNotSayPhrase or SetPhraseToSay arrives through the state machine.
                        view.TryToSayPhraseAfterDelay(view.Info.Type, AnimalPhrases.PhraseType.AwakeningByPlayer, () =>
                        {
                            view.ShowWishIndicator();
                            view.UpdateWish();
                        }, 0);
                    });
            }
            else
            {
                view.ChangeBehaviour(AnimalBehaviour.Awakening, true,
                    onComplete: () =>
                    {
                        // The fresh StaticEventArgs travel with the event and are forwarded by
                        // this state's handler to the new AnimalStateStatic.
                        StateMachine.EventHandler(AnimalStateMachineEvent.CompleteAwakening, new StaticEventArgs());
                    });
            }
            
        }

        public override void OnFinish()
        {
        }

        /// <summary>
        /// Each transition builds a new state object with the same view and passes args on
        /// unchanged. Events not listed here are ignored while this state is current.
        /// </summary>
        public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
        {
            switch (eventType)
            {
                case AnimalStateMachineEvent.CompleteAwakening:
                    StateMachine.ChangeState(new AnimalStateStatic(StateMachine, view), args);
                    break;
                case AnimalStateMachineEvent.CanNotSayPhrase:
                    StateMachine.ChangeState(new AnimalStateStatic(StateMachine, view), args);
                    break;
                case AnimalStateMachineEvent.SetPhraseToSay:
                    StateMachine.ChangeState(new AnimalStateLooking(StateMachine, view), args);
                    break;
            }
        }
    }
}
