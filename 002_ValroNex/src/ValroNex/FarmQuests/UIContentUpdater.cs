/*
 * A single settable callback; assigning to Updated replaces any earlier listener, while += adds
 * one.
 */
using System;
using UnityEngine.Assertions;

namespace ValroNex.FarmQuests
{
	public interface UIContentUpdater
	{
		Action Updated { get; set; } 
	}
}
