/*
 * Loads event data with an optional callback. Location is a nullable PlayerLocation, so callers
 * must handle null.
 */
using System;

namespace ValroNex.Events
{
	public interface EventLoader
	{
		PlayerLocation? Location { get; }

		void Load(Action onLoaded = null);
	}
}
