/*
 * Runs an animal's evolution as a chain of callbacks. Unless the controller reports the animal
 * fully upgraded, the upgrade particle is restarted, and then EvolutionStart plays. When that
 * finishes, the view is rebuilt, the wish is reported as met, the accessory is highlighted and
 * EvolutionEnd plays. After that, the highlight fades out while the animal turns back to a yaw of
 * 60.8 degrees. CompleteEvolution then moves the machine to happiness.
 */
using ValroNex.StateMachine;
using ValroNex.Farm.MapObjects.Animals.Args;
using ValroNex.Wishes;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Animals.States
{
    public class AnimalStateEvolution : State<AnimalStateMachineEvent>
    {
        private AnimalView view;

        public AnimalStateEvolution(StateMachine<AnimalStateMachineEvent> stateMachine, AnimalView view) : base(stateMachine)
        {
            this.view = view;
        }

        public override void OnStart<T>(T eventArgs)
        {
            if (!TypeIsRight<T, EvolutionEventArgs>(eventArgs))
            {
                return;
            }
            if(!view.Controller.IsFullyUpgraded)
            {
                view.StopParticle("upgrade");
                view.PlayParticle("upgrade");
            }
            view.ChangeBehaviour(AnimalBehaviour.EvolutionStart, false, onComplete: () =>
            {
                // UpdateView runs only after EvolutionStart has completed, so the new look appears
                // between the start and end animations.
                view.UpdateView();
                view.NotifyWishMeeted();
                view.Graphics.ActivateAccessoryHighlight();
                view.ChangeBehaviour(AnimalBehaviour.EvolutionEnd, true, onComplete: () =>
                {
                    // The highlight stays full for 1 s and then fades over 1.5 s, overlapping the
                    // rotation below.
                    view.Graphics.FadeOutAccessoryHighlight(1.0f, 1.5f);
                    float defaultEulerY = 60.8f;
                    // The value grows with the turn still needed: an angle difference of 90 gives
                    // 0.25, and a half turn gives 0.5.
                    var angleDiff = Mathf.Abs(Tools.AngleDiff(view.EulerAngles.y, defaultEulerY) / 360.0f);
                    view.Rotate(new Vector3(0, defaultEulerY, 0), angleDiff, onComplete: () =>
                    {
                        // HappinessEventArgs is the type AnimalStateHappiness checks for, so the
                        // next state will act on it.
                        StateMachine.EventHandler(AnimalStateMachineEvent.CompleteEvolution, new HappinessEventArgs());
                    });
                });
            });
        }

        public override void OnFinish()
        {
        }

        public override void EventHandler<T>(AnimalStateMachineEvent eventType, T args)
        {
            switch (eventType)
            {
                case AnimalStateMachineEvent.CompleteEvolution:
                    StateMachine.ChangeState(new AnimalStateHappiness(StateMachine, view), args);
                    break;
            }
        }
    }
}
