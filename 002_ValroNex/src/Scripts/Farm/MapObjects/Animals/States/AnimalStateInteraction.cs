/*
 * Handles one interaction. With InteractionEventArgs it plays the hearts particle and passes the
 * untyped Data to the animator's interaction behaviour. OnFinish stops the hearts again. This
 * state raises no event itself: CompleteInteraction returns it to AnimalStateInteractions, and
 * CompleteInteractions moves it to AnimalStateInteractionsCompletion.
 */
using ValroNex.StateMachine;
using ValroNex.Farm.MapObjects.Animals.Args;

namespace ValroNex.Farm.MapObjects.Animals.States
{
    public class AnimalStateInteraction : State<AnimalStateMachineEvent>
    {
        private AnimalView view;

        public AnimalStateInteraction(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
        {
            this.view = view;
        }

        public override void OnStart<T>(T eventArgs)
        {
            if (!TypeIsRight<T, InteractionEventArgs>(eventArgs))
            {
                return;
            }
            var args = eventArgs as InteractionEventArgs;

            view.PlayParticle("hearts");
            view.AnimalAnimator.InteractionBehaviour.OnInteractionStarted(args.Data);
        }

        public override void OnFinish()
        {
            // Pairs with the PlayParticle in OnStart, so the hearts do not keep playing in the
            // next state.
            view.StopParticle("hearts");
        }

        public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
        {
            switch (eventType)
            {
                case AnimalStateMachineEvent.CompleteInteraction:
                    // The forwarded args must be InteractionsEventArgs for the next state's type
                    // check to pass.
                    StateMachine.ChangeState(new AnimalStateInteractions(StateMachine, view), args);
                    break;
                case AnimalStateMachineEvent.CompleteInteractions:
                    // The forwarded args must be InteractionsCompletionEventArgs, or the
                    // completion state does nothing.
                    StateMachine.ChangeState(new AnimalStateInteractionsCompletion(StateMachine, view), args);
                    break;
            }
        }
    }
}
