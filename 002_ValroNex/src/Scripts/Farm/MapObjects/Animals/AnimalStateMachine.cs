/*
 * Holds one animal's state flow and starts in AnimalStateStatic bound to the given view.
 * PlayDefaultState sends the current state a fresh StaticEventArgs so it runs its entry behaviour.
 */
using ValroNex.StateMachine;
using ValroNex.Farm.MapObjects.Animals.States;
using ValroNex.Farm.MapObjects.Animals.Args;

namespace ValroNex.Farm.MapObjects.Animals
{
    public class AnimalStateMachine : StateMachine<AnimalStateMachineEvent>
    {
        private AnimalView view;

        public AnimalStateMachine(AnimalView view)
        {
            this.view = view;
            if (CurrentState == null)
            {
                CurrentState = new AnimalStateStatic(this, view);
            }
        }

        public void PlayDefaultState()
        {
            CurrentState.OnStart(new StaticEventArgs());
        }
    }
}
