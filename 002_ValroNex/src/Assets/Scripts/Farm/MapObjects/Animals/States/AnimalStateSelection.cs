/*
 * Shows an animal as selected: on entry with SelectionEventArgs it shows the selection ring and
 * the name banner. Deselecting returns to the static state, and phrases, runs, zoom-ins and
 * happiness each switch to their own state.
 */
using System;
using ValroNex.StateMachine;
using ValroNex.Wishes;

using ValroNex.Farm.MapObjects.Animals.Args;
using ValroNex.Farm.Pathfinding;
using ValroNex.Farm.Settings;
using DG.Tweening;
using Pathfinding.RVO;

namespace ValroNex.Farm.MapObjects.Animals.States
{
	public class AnimalStateSelection :  State<AnimalStateMachineEvent>
	{
		private AnimalView view;



		public AnimalStateSelection(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
		{
			this.view = view;
		}
		
		public override void OnStart<T>(T args)
		{
			if(!TypeIsRight<T, SelectionEventArgs>(args)) return;
			view.SelectionIndicator.Show();
			view.AnimalNameBanner.Show();
		}
		public override void OnFinish()
		{
			
		}

		public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
		{
			// Walk requests have no case here, so a selected animal ignores them, while run
			// requests are accepted.
			switch (eventType)
			{
				case AnimalStateMachineEvent.DeselectAnimal:
					// The deselect args go straight to the static state, whose OnStart acts only
					// when they pass as StaticEventArgs.
					StateMachine.ChangeState(new AnimalStateStatic(StateMachine, view), args);
					break;
				
				case AnimalStateMachineEvent.SetPhraseToSay:
					StateMachine.ChangeState(new AnimalStateLooking(StateMachine, view), args);
					break;
				
				case AnimalStateMachineEvent.SetRunToPosition:
					StateMachine.ChangeState(new AnimalStateRunning(StateMachine, view), args);
					break;
				
				case AnimalStateMachineEvent.StartZoomIn:
					StateMachine.ChangeState(new AnimalStateZoomingIn(StateMachine, view), args);
					break;
				
				case AnimalStateMachineEvent.StartHappiness:
					StateMachine.ChangeState(new AnimalStateHappiness(StateMachine, view), args);
					break;
			}
		}
	}
}
