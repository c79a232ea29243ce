/*
 * A machine with the current state, a typed event handler, and a switch to a new state with
 * arguments.
 */
using System;

namespace ValroNex.StateMachine
{
	public interface IStateMachine<EventsType>
	{
		State<EventsType> CurrentState { get; }
		void EventHandler<T>(EventsType eventType, T args);
		void ChangeState<T>(State<EventsType> newState, T args);
	}
}
