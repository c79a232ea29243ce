/*
 * Ends an interaction session. With InteractionsCompletionEventArgs it stops the animator's
 * interaction behaviour, passing true, and at once raises StartEvolution with fresh
 * EvolutionEventArgs. Its handler turns that event into AnimalStateEvolution, so this state only
 * passes control on.
 */
using ValroNex.StateMachine;
using ValroNex.Farm.MapObjects.Animals.Args;

namespace ValroNex.Farm.MapObjects.Animals.States
{
    public class AnimalStateInteractionsCompletion : State<AnimalStateMachineEvent>
    {
        private AnimalView view;

        public AnimalStateInteractionsCompletion(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
        {
            this.view = view;
        }

        public override void OnStart<T>(T eventArgs)
        {
            if (!TypeIsRight<T, InteractionsCompletionEventArgs>(eventArgs))
            {
                return;
            }
            // Runs before the event, so the interaction behaviour has stopped by the time
            // evolution begins.
            view.AnimalAnimator.InteractionBehaviour.OnInteractionStopped(true);
            // Raised from OnStart itself, so nothing has to happen from outside for the session to
            // move on to evolution.
            StateMachine.EventHandler(AnimalStateMachineEvent.StartEvolution, new EvolutionEventArgs());
        }

        public override void OnFinish()
        {
        }

        public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
        {
            switch (eventType)
            {
                case AnimalStateMachineEvent.StartEvolution:
                    StateMachine.ChangeState(new AnimalStateEvolution(StateMachine, view), args);
                    break;
            }
        }
    }
}
