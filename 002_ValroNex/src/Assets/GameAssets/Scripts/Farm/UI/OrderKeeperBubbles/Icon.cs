/*
 * An icon with a fixed type and a replaceable sprite, plus the flag set of icon types.
 */
using System;
using UnityEngine;

namespace ValroNex.Farm.UI.OrderKeeperBubbles
{
	public interface Icon
	{
		IconType Type {get;}
		Sprite Sprite {get; set;}
	}
	
	[Flags]
	public enum IconType
	{
		/// <summary>
		/// None is bit one, not zero, so a zero IconType carries none of the named flags.
		/// </summary>
		None = 1 << 0,
		Chip = 1 << 1,
		CrashTile = 1 << 2
	}
}
