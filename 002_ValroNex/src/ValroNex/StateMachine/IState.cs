/*
 * A state with its machine, generic start arguments, a finish hook, and a generic event handler
 * keyed by EventsType.
 */
using System;

namespace ValroNex.StateMachine
{
	public interface IState<EventsType>
	{
		StateMachine<EventsType> StateMachine { get; }
		
		void OnStart<T>(T args);
		void OnFinish();
		void EventHandler<T>(EventsType eventType, T args);
	}
}
