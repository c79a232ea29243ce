/*
 * Zoom-in state for an animal. Entry refreshes highlighting, plays the "zoomlight" particle,
 * pauses the A* mover and hides the bubble and banner. With an interactor in the args, the
 * behaviour and resource come from it and the interaction behaviour is told of the zoom; without
 * one, the animal plays Look. Only zoom-out and interaction events leave the state.
 */
using System;
using ValroNex.StateMachine;
using ValroNex.Wishes;

using ValroNex.Farm.MapObjects.Animals.Args;
using DG.Tweening;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Animals.States
{
	public class AnimalStateZoomingIn :  State<AnimalStateMachineEvent>
	{
		private AnimalView view;



		public AnimalStateZoomingIn(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
		{
			this.view = view;
		}
		
		public override void OnStart<T>(T eventArgs)
		{
			if(!TypeIsRight<T, ZoomingInEventArgs>(eventArgs)) return;
			var arg = eventArgs as ZoomingInEventArgs;

			view.UpdateHighlightState();
			view.PlayParticle("zoomlight");
			view.AstarMove.Pause();
			view.HideBubble();
			view.AnimalNameBanner.Hide();
			if (arg.Interactor != null)
			{
				view.ChangeBehaviour(
					arg.Interactor.AnimatorBehaviour, 
					true, null, null, null, 
					arg.Interactor.Resource, false);
				view.AnimalAnimator.InteractionBehaviour.OnAnimalZoomedIn();
			}
			else
			{
				// onLooked goes in as ChangeBehaviour's fourth argument and, when invoked, sets
				// the Static behaviour.
				Action onLooked = () =>
				{
					view.ChangeBehaviour(AnimalBehaviour.Static, true, null, null, null, Resource.Nothing, false);
				};
				view.ChangeBehaviour(AnimalBehaviour.Look, true, null, onLooked, null, Resource.Nothing, false);

			}
		}
		public override void OnFinish()
		{
			
		}

		public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
		{
			switch (eventType)
			{
				case AnimalStateMachineEvent.StartZoomOut:
					StateMachine.ChangeState(new AnimalStateZoomingOut(StateMachine, view), args);
					break;
				case AnimalStateMachineEvent.StartInteractions:
					StateMachine.ChangeState(new AnimalStateInteractions(StateMachine, view), args);
					break;
			}
		}
	}	
}
