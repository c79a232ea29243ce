/*
 * Runs an animal to a world position with the same steps as walking, but with the Running movement
 * type and behaviour. On arrival it also shows the wish indicator and tries to say a running
 * phrase; the callback passed with the phrase hides the indicator and updates the wish. Unlike
 * walking, it sets no OccupyRandomMovement flag, and it leaves for static with
 * isInstantDeferredEnter false.
 */
using System;
using ValroNex.Farm.Pathfinding;
using ValroNex.StateMachine;
using ValroNex.Wishes;
using UnityEngine;

using ValroNex.Farm.MapObjects.Animals.Args;
using ValroNex.Farm.Settings;


namespace ValroNex.Farm.MapObjects.Animals.States
{
	public class AnimalStateRunning :  State<AnimalStateMachineEvent>
	{
		private AnimalView view;



		public AnimalStateRunning(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
		{
			this.view = view;
		}

		public override void OnStart<T>(T eventArgs)
		{
			if(!TypeIsRight<T, MovingEventArgs>(eventArgs)) return;
			var arg = eventArgs as MovingEventArgs;
			var destination = view.Terrain.WorldToAnimalGrid(arg.Position);
			var path = view.Terrain.SetAnimalToGrid(destination, view);
			view.SelectionIndicator.Hide();
			view.AstarMove.ResetEndMoveAction();

			// A repath builds no settings here; it only calls Repath on the mover.
			if (!arg.IsRepath)
			{
				var moveSettings = new MovingBuilder()
					.SetMovementType(MovementType.Running)
					.SetMovementDestination(path)
					.SetOnPathFound(() =>
					{
						view.ChangeBehaviour(AnimalBehaviour.Running, true);
						view.NotifyMovingTo(arg.Position);
						view.IsMovementWasStarted = true;
					})
					.SetOnEndMoveOnPath(() =>
					{
						view.SelectionIndicator.Show();
						// The indicator is shown before ReachPosition and OnFinished run; hiding
						// it and updating the wish are left to the phrase's callback.
						view.ShowWishIndicator();
						view.TryToSayPhraseAfterDelay(view.Info.Type, 
							AnimalPhrases.PhraseType.Running, 
							() =>
							{
								view.HideWishIndicator();
								view.UpdateWish();
							}, 
							1f); //last number seconds delay to destroy indicator on delay.
						view.ReachPosition();
						arg.OnFinished?.Invoke();
					})
					.SetOnRepathFound(() =>
					{
						view.ChangeBehaviour(AnimalBehaviour.Running, true, null, null, null, Resource.Nothing, false);
					})
					.SetOnEndMoveOnRepath(() =>
					{
						view.ReachPosition();
						arg.OnFinished?.Invoke();
					})
					.SetOnStuck((position) =>
					{
						view.NotifyMovingTo(position);
					});
				view.AstarMove.Move(moveSettings);
			}
			else
			{
				view.AstarMove.Repath();
			}
		}
		public override void OnFinish()
		{

		}
		
		public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
		{
			// There is no SetMoveToPosition case, so a walk request during a run is ignored, while
			// a new run request restarts this state with its args.
			switch (eventType)
			{
				case AnimalStateMachineEvent.SetRunToPosition:
					StateMachine.ChangeState(new AnimalStateRunning(StateMachine, view), args);
					break;
				case AnimalStateMachineEvent.SuspendMoving:
					StateMachine.ChangeState(new AnimalStateRepathWaiting(StateMachine, view), args);
					break;
				case AnimalStateMachineEvent.ReachPosition:
					StateMachine.ChangeState(new AnimalStateStatic(StateMachine, view), new StaticEventArgs()
					{
						isInstantStartEnter = false,
						isInstantDeferredEnter = false
					});
					break;
				case AnimalStateMachineEvent.StartZoomIn:
					StateMachine.ChangeState(new AnimalStateZoomingIn(StateMachine, view), args);
					break;
			}
		}
	}	
}
