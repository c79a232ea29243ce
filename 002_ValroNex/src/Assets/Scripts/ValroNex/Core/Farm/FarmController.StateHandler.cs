/*
 * StateModified is a settable delegate property rather than an event, so any caller can overwrite
 * the handlers already attached to it.
 */
using System;

namespace ValroNex.Farm
{
	public interface FarmControllerStateHandler
	{
		Action StateModified { get; set; }
	}
}
