/*
 * Plays the Happy behaviour once HappinessEventArgs arrive. When it completes, CompleteHappiness
 * is raised with fresh StaticEventArgs and the handler turns it into AnimalStateStatic. A
 * StartZoomOut received while this state is current moves to AnimalStateZoomingOut instead.
 */
using UnityEngine;
using ValroNex.StateMachine;
using ValroNex.Farm.MapObjects.Animals.Args;

namespace ValroNex.Farm.MapObjects.Animals.States
{
    public class AnimalStateHappiness : State<AnimalStateMachineEvent>
    {
        private AnimalView view;

        public AnimalStateHappiness(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
        {
            this.view = view;
        }

        public override void OnStart<T>(T eventArgs)
        {
            // Arguments of any other type leave the state idle: no behaviour plays and nothing
            // moves on.
            if (!TypeIsRight<T, HappinessEventArgs>(eventArgs))
            {
                return;
            }

            view.ChangeBehaviour(AnimalBehaviour.Happy, true, onComplete: ()=>
            {
                // The event goes through the state machine, so whichever state is current at that
                // moment handles it.
                StateMachine.EventHandler(AnimalStateMachineEvent.CompleteHappiness, new StaticEventArgs());
            });
        }

        public override void OnFinish()
        {
        }

        public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
        {
            switch (eventType)
            {
                case AnimalStateMachineEvent.CompleteHappiness:
                    StateMachine.ChangeState(new AnimalStateStatic(StateMachine, view), args);
                    break;
                case AnimalStateMachineEvent.StartZoomOut:
                    StateMachine.ChangeState(new AnimalStateZoomingOut(StateMachine, view), args);
                    break;
            }
        }
    }
}
