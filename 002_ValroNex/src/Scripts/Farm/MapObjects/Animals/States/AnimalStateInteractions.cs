/*
 * A waiting state between single interactions: OnStart only checks for InteractionsEventArgs and
 * starts nothing. StartInteraction opens AnimalStateInteraction, CompleteInteractions opens
 * AnimalStateInteractionsCompletion, and StartZoomOut opens AnimalStateZoomingOut. Any other event
 * is ignored.
 */
using ValroNex.StateMachine;
using ValroNex.Farm.MapObjects.Animals.Args;

namespace ValroNex.Farm.MapObjects.Animals.States
{
    public class AnimalStateInteractions : State<AnimalStateMachineEvent>
    {
        private AnimalView view;

        public AnimalStateInteractions(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
        {
            this.view = view;
        }

        public override void OnStart<T>(T eventArgs)
        {
            if (!TypeIsRight<T, InteractionsEventArgs>(eventArgs))
            {
                return;
            }
            var args = eventArgs as InteractionsEventArgs;
        }

        public override void OnFinish()
        {
        }

        public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
        {
            switch (eventType)
            {
                case AnimalStateMachineEvent.StartInteraction:
                    // StartInteraction must carry InteractionEventArgs, because that is the only
                    // type AnimalStateInteraction acts on.
                    StateMachine.ChangeState(new AnimalStateInteraction(StateMachine, view), args);
                    break;
                case AnimalStateMachineEvent.CompleteInteractions:
                    // Needs InteractionsCompletionEventArgs, because the completion state checks
                    // for that type before it stops the interactions.
                    StateMachine.ChangeState(new AnimalStateInteractionsCompletion(StateMachine, view), args);
                    break;
                case AnimalStateMachineEvent.StartZoomOut:
                    StateMachine.ChangeState(new AnimalStateZoomingOut(StateMachine, view), args);
                    break;

            }
        }
    }
}
