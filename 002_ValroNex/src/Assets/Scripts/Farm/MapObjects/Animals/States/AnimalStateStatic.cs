/*
 * Idle state that animals return to after moving, deselection or zoom-out. Entry applies the
 * Static behaviour with the two instant flags from StaticEventArgs, then hides the ring and
 * banner. If the view is still selected, or selected and zoomed, it raises events at once to climb
 * back into selection and zoom.
 */
using System;
using ValroNex.StateMachine;
using ValroNex.Wishes;
using ValroNex.Farm.MapObjects.Animals.Args;
using ValroNex.Farm.Pathfinding;
using ValroNex.Farm.Settings;
using DG.Tweening;

namespace ValroNex.Farm.MapObjects.Animals.States
{
	public class AnimalStateStatic :  State<AnimalStateMachineEvent>
	{
		private AnimalView view;
		


		public AnimalStateStatic(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
		{
			this.view = view;
		}

		public override void OnStart<T>(T eventArgs)
		{
			if(!TypeIsRight<T, StaticEventArgs>(eventArgs)) return;
			var arg = eventArgs as StaticEventArgs;
			view.ChangeBehaviour(AnimalBehaviour.Static, arg.isInstantStartEnter, null, null, null, 
				Resource.Nothing, false, arg.isInstantDeferredEnter);
			view.SelectionIndicator.Hide();
			view.AnimalNameBanner.Hide();



			// The second event is handled by whichever state the first leaves current. Static
			// would ignore StartZoomIn, but Selection turns it into a zoom-in, so the order
			// matters.
			if (view.Selected)
			{
				StateMachine.EventHandler(AnimalStateMachineEvent.SelectAnimal, new SelectionEventArgs());
				
				if (view.Zoomed)
				{
					StateMachine.EventHandler(AnimalStateMachineEvent.StartZoomIn, new ZoomingInEventArgs(null));
				}
			}
		}
		
		public override void OnFinish()
		{

		}
		
		public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
		{
			// StartZoomIn has no case here, so zooming from idle only happens by way of selection.
			switch (eventType)
			{
				case AnimalStateMachineEvent.SelectAnimal:
					StateMachine.ChangeState(new AnimalStateSelection(StateMachine, view), args);
					break;
				
				case AnimalStateMachineEvent.SetMoveToPosition:
					StateMachine.ChangeState(new AnimalStateMoving(StateMachine, view), args);
					break;
				
				case AnimalStateMachineEvent.SetPhraseToSay:
					StateMachine.ChangeState(new AnimalStateLooking(StateMachine, view), args);
					break;
				
				case AnimalStateMachineEvent.StartSleeping:
					StateMachine.ChangeState(new AnimalStateSleeping(StateMachine, view), args);
					break;
				
				case AnimalStateMachineEvent.StartHappiness:
					StateMachine.ChangeState(new AnimalStateHappiness(StateMachine, view), args);
					break;
			}
		}
	}	
}
