/*
 * Adds its own delays to a parent's and reads the parent each time, so a parent Before of 0.3 plus
 * its own 0.5 gives 0.8.
 */
using System;

namespace ValroNex.Match3.FieldModifications
{
	public class DelaysDecorator : Delays
	{
		private ModificationParent Delegate;

		public DelaysDecorator(ModificationParent parent, float before, float after = 0f) : base(before, after)
		{
			Delegate = parent;
		}

		public override float Before { get { return base.Before + Delegate.Before; } }
		public override float After { get { return base.After + Delegate.After; } }
	}
}
