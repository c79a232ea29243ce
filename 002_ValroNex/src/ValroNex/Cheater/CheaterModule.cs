/*
 * Describes one page of the developer menu: a module supplies an array of Cheat rows, each with a
 * name, a click action and an optional custom draw callback.
 */
using System;
using UnityEngine;

namespace ValroNex.Cheater
{
	public class Cheat
	{
		public string Name;
		public Action OnClicked;
		public Action<Rect> OnDraw;
		/// <summary>
		/// Row height in pixels; the view stacks rows by this value and sums it for the scroll
		/// area.
		/// </summary>
		public int Height = 75;
		public bool DrawClickOverlay = true;
	}

	public abstract class CheaterModule
	{
		public Cheat[] Cheats { get; protected set; }

		public abstract string Name { get; }
		public virtual int Priority { get { return 0; } }
		public virtual bool IsActive { get { return true; } }
		public virtual CheaterModuleType Type { get { return CheaterModuleType.Ordinary; } }

		public virtual void Activate () { }

		public virtual void DrawCustomModule (Rect rect) { }

		public virtual void OnSelect ()
		{
		}

		public virtual void OnDeselect ()
		{
		}
	}
}
