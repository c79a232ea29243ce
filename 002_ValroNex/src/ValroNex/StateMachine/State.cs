/*
 * Base state for StateMachine: it keeps the machine it belongs to, and its start, finish and event
 * hooks do nothing until a subclass overrides them. TypeIsRight lets a subclass check a generic
 * argument's runtime type before casting.
 */
namespace ValroNex.StateMachine
{
    using Discord;

    public class State<EventsType> : IState<EventsType>
    {
        public State(StateMachine<EventsType> stateMachine)
        {
            this.StateMachine = stateMachine;
        }

        public StateMachine<EventsType> StateMachine { get; private set; }

        public virtual void OnStart<T>(T args)
        {
        }

        public virtual void OnFinish()
        {
        }

        public virtual void OnFinish<T>(T args)
        {
        }

        public virtual void EventHandler<T>(EventsType eventType, T args)
        {
        }

        protected bool TypeIsRight<RealType, RightType>(RealType realType)
        {
            // A null argument also fails this test, so it logs the warning and returns false.
            if (!(realType is RightType))
            {
                Log.Warning("Arguments type is not {0}", typeof(RightType));
                return false;
            }
            return true;
        }
    }
}
