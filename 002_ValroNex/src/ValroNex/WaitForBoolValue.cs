using System;
using UnityEngine;

namespace ValroNex
{
	/// <summary>
	/// Custom instruction for coroutines that keeps waiting while the result of the specified action's result stays false.
	/// </summary>
	public class WaitForBoolValue : CustomYieldInstruction
	{
		readonly Func<bool> getter;
		readonly bool       targetValue;

		/// <param name="getter">Action that provides boolean value to be checked in a loop.</param>
		/// <param name="targetValue">Wait until the getter invocation result is equal to this value.</param>
		public WaitForBoolValue(Func<bool> getter, bool targetValue) {
			this.getter      = getter;
			this.targetValue = targetValue;
		}

		/// <summary>
		/// Invokes the getter each frame until the target value is met.
		/// </summary>
		public override bool keepWaiting {
			get {
				bool currentvalue = getter();
				return currentvalue != targetValue;
			}
		}
	}
}
