/*
 * Puts an animal to sleep. Entry sets the Sleep behaviour, plays the additive "sleep" animation
 * and sets Sleeping; OnFinish stops that animation and clears the flag.
 */
using System;
using ValroNex.StateMachine;
using ValroNex.Wishes;

using ValroNex.Farm.MapObjects.Animals.Args;


namespace ValroNex.Farm.MapObjects.Animals.States
{
	public class AnimalStateSleeping :  State<AnimalStateMachineEvent>
	{
		private AnimalView view;

		public AnimalStateSleeping(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
		{
			this.view = view;
		}

		public override void OnStart<T>(T args)
		{
			if(!TypeIsRight<T, SleepingEventArgs>(args)) return;
			view.ChangeBehaviour(AnimalBehaviour.Sleep, true, null, null, null, Resource.Nothing, false);
			view.PlayAdditiveAnimation("sleep");
			view.Sleeping = true;
		}
		public override void OnFinish()
		{
			view.StopAdditiveAnimation("sleep");
			view.Sleeping = false;
		}

		public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
		{
			// Only StartAwakening leaves this state; every other event is dropped while the animal
			// sleeps.
			switch (eventType)
			{
				case AnimalStateMachineEvent.StartAwakening:
					StateMachine.ChangeState(new AnimalStateAwakening(StateMachine, view), args);
					break;
			}
		}
	}
}
