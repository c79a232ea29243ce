/*
 * Turns the animal to a fixed yaw of 80 degrees over 0.5 s, keeping its current pitch and roll. It
 * then shows the phrase for TextKey with a value of 3.5 and plays Look. When Look completes it
 * raises CompletePhrase with fresh StaticEventArgs, which EventHandler maps to AnimalStateStatic,
 * and only then calls OnFinish. StartZoomIn while looking moves to AnimalStateZoomingIn.
 */
using ValroNex.StateMachine;
using ValroNex.Farm.MapObjects.Animals.Args;
using UnityEngine;
using DG.Tweening;

namespace ValroNex.Farm.MapObjects.Animals.States
{
    public class AnimalStateLooking : State<AnimalStateMachineEvent>
    {
        private AnimalView view;

        public AnimalStateLooking(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
        {
            this.view = view;
        }

        public override void OnStart<T>(T eventArgs)
        {
            if (!TypeIsRight<T, LookingEventArgs>(eventArgs))
            {
                return;
            }
            var args = eventArgs as LookingEventArgs;

            Vector3 defaultEuler;
            Vector3 rot = view.transform.eulerAngles;
            // Only the yaw is replaced; with a rotation of (10, 200, 0) the target is (10, 80, 0).
            defaultEuler = new Vector3(rot.x, 80.0f, view.transform.eulerAngles.z);
            
            // The phrase and the Look behaviour start only after the turn has finished.
            view.transform.DORotate(defaultEuler, 0.5f).OnComplete(() =>
            {
                view.Say(args.TextKey, 3.5f);
                view.ChangeBehaviour(AnimalBehaviour.Look, true, onComplete: () =>
                {
                    // The state change is requested before the caller's OnFinish runs, so the
                    // callback sees the transition already under way.
                    StateMachine.EventHandler(AnimalStateMachineEvent.CompletePhrase, new StaticEventArgs());
                    if(args.OnFinish != null)
                    {
                        args.OnFinish();
                    }
                });
            });
            
        }

        public override void OnFinish()
        {
        }

        /// <summary>
        /// Transitions pass args on unchanged; StartZoomIn therefore needs to carry the
        /// ZoomingInEventArgs it comes with.
        /// </summary>
        public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
        {
            switch(eventType)
            {
                case AnimalStateMachineEvent.CompletePhrase:
                    StateMachine.ChangeState(new AnimalStateStatic(StateMachine, view), args);
                    break;
                case AnimalStateMachineEvent.StartZoomIn:
                    StateMachine.ChangeState(new AnimalStateZoomingIn(StateMachine, view), args);
                    break;
            }
        }
    }
}
