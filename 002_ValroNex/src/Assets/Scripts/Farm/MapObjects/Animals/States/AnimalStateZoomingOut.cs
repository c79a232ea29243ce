/*
 * Transient zoom-out state. Entry tells the interaction behaviour, stops the "zoomlight" particle
 * started on zoom-in and shows the banner again. It then raises CompleteZoomOut with default
 * StaticEventArgs, which its own handler turns into the static state, so entering here leads
 * straight on to static.
 */
using System;
using ValroNex.StateMachine;
using ValroNex.Wishes;

using ValroNex.Farm.MapObjects.Animals.Args;
using DG.Tweening;

namespace ValroNex.Farm.MapObjects.Animals.States
{
	public class AnimalStateZoomingOut :  State<AnimalStateMachineEvent>
	{
		private AnimalView view;



		public AnimalStateZoomingOut(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
		{
			this.view = view;
		}
		
		public override void OnStart<T>(T args)
		{
			if(!TypeIsRight<T, ZoomingOutEventArgs>(args)) return;
			view.AnimalAnimator.InteractionBehaviour.OnAnimalZoomedOut();
			view.StopParticle("zoomlight");
			view.AnimalNameBanner.Show();

			StateMachine.EventHandler(AnimalStateMachineEvent.CompleteZoomOut, new StaticEventArgs());
		}
		public override void OnFinish()
		{

		}

		public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
		{
			switch (eventType)
			{
				case AnimalStateMachineEvent.CompleteZoomOut:
					StateMachine.ChangeState(new AnimalStateStatic(StateMachine, view), args);
					break;
			}
		}
	}	
}
