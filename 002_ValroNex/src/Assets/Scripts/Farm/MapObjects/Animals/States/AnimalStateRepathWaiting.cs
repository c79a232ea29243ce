/*
 * Parks an animal whose movement is suspended. On entry, if TypeIsRight accepts the args as
 * RepathWaitingArgs, the view switches to the Static behaviour. It stays here until a move, run or
 * zoom-in event replaces the state.
 */
using System;
using ValroNex.Farm.Pathfinding;
using ValroNex.StateMachine;
using ValroNex.Wishes;
using UnityEngine;

using ValroNex.Farm.MapObjects.Animals.Args;

namespace ValroNex.Farm.MapObjects.Animals.States
{
	public class AnimalStateRepathWaiting : State<AnimalStateMachineEvent>
	{
		private AnimalView view;



		public AnimalStateRepathWaiting(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
		{
			this.view = view;
		}

		public override void OnStart<T>(T eventArgs)
		{
			if(!TypeIsRight<T, RepathWaitingArgs>(eventArgs)) return;
			var arg = eventArgs as RepathWaitingArgs;
			view.ChangeBehaviour(AnimalBehaviour.Static, true, null, null, null, Resource.Nothing, false);
		}
		public override void OnFinish()
		{

		}
		
		public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
		{
			// Any other event is ignored, ReachPosition and SuspendMoving included, so the animal
			// keeps waiting.
			switch (eventType)
			{
				case AnimalStateMachineEvent.SetMoveToPosition:
					StateMachine.ChangeState(new AnimalStateMoving(StateMachine, view), args);
					break;
				case AnimalStateMachineEvent.SetRunToPosition:
					StateMachine.ChangeState(new AnimalStateRunning(StateMachine, view), args);
					break;
				case AnimalStateMachineEvent.StartZoomIn:
					StateMachine.ChangeState(new AnimalStateZoomingIn(StateMachine, view), args);
					break;
			}
		}
	}	
}
