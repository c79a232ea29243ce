/*
 * Routes events to the current state and switches states by finishing the current one and then
 * starting the new one with arguments. CurrentState starts null and only a subclass can set it, so
 * EventHandler and ChangeState throw NullReferenceException until one does.
 */
namespace ValroNex.StateMachine
{
    public class StateMachine<EventsType> : IStateMachine<EventsType>
    {
        public StateMachine()
        {
        }

        public State<EventsType> CurrentState { get; protected set; }
        
        public virtual void EventHandler<T>(EventsType eventType, T args) 
        {
            this.CurrentState.EventHandler(eventType, args);
        }

        public virtual void ChangeState<T>(State<EventsType> newState, T args)
        {
            // The old state finishes before CurrentState changes, so during its OnFinish it is
            // still the current state.
            this.CurrentState.OnFinish();

            this.SetNewState<T>(newState, args);
        }

        public virtual void ChangeState<T, U>(State<EventsType> newState, T newStateArgs, U prevStateArgs)
        {
            // Passes data to the leaving state's OnFinish overload; the other ChangeState calls
            // the parameterless one.
            this.CurrentState.OnFinish(prevStateArgs);

            this.SetNewState<T>(newState, newStateArgs);
        }

        private void SetNewState<T>(State<EventsType> newState, T args)
        {
            // Assigned before OnStart, so a state that changes state inside OnStart is already the
            // current one.
            this.CurrentState = newState;
            this.CurrentState.OnStart(args);
        }
    }
}
