/*
 * Holds a cell barrier as a type, a strength value and a runtime state. Only type and value are
 * serialized, compared, hashed and carried over by Clone and the copy constructor, so state always
 * starts at Stop. Break lowers the value, and once it reaches zero or below it clears the barrier
 * to type None with value 0.
 */
using UnityEngine;
using System;

namespace ValroNex.Match3
{
	[Serializable]
	public class Barrier : ICloneable
	{
		#region Public Properties

		/// <summary>
		/// Returns a new instance on each read, so callers may change it without affecting anyone
		/// else.
		/// </summary>
		public static Barrier Default
		{
			get
			{
				return new Barrier();
			}
		}

		public BarrierType Type
		{
			get
			{
				return type;
			}
		}

		public int Value
		{
			get
			{
				return value;
			}
		}

		public BarrierState State
		{
			get
			{
				return state;
			}
		}

		#endregion

		#region Constructors

		public Barrier() : this(BarrierType.None, 0)
		{

		}

		public Barrier(BarrierType type = BarrierType.None, int value = 0)
		{
			this.type = type;
			this.value = value;
			this.state = BarrierState.Stop;
		}

		public Barrier(Barrier bar) : this(bar.type, bar.value)
		{

		}

		#endregion

		public bool IsIdle
		{
			get
			{
				return state == BarrierState.Stop;
			}
		}

		[SerializeField]
		private BarrierType type;
		[SerializeField]
		private int value;
		private BarrierState state;

		public object Clone()
		{
			return new Barrier(type, value);
		}

		public override bool Equals(object obj)
		{
			if(!(obj is Barrier))
				return false;

			return Equals((Barrier)obj);
		}

		public bool Equals(Barrier other)
		{
			return type == other.type && value == other.value;
		}

		public override int GetHashCode()
		{
			var hash = 13;
			hash = (hash * 7) ^ type.GetHashCode();
			hash = (hash * 7) ^ value.GetHashCode();
			return hash;
		}

		public static bool operator ==(Barrier left, Barrier right)
		{
			bool leftIsNull = ReferenceEquals(left, null);
			bool rightIsNull = ReferenceEquals(right, null);

			if(leftIsNull || rightIsNull)
				return leftIsNull && rightIsNull;

			return left.Equals(right);
		}

		public static bool operator !=(Barrier left, Barrier right)
		{
			return !(left == right);
		}

		/// <summary>
		/// The sign of delta is ignored, so Break(2) and Break(-2) both subtract 2. Value 3 becomes
		/// 1, and Break(5) on value 3 gives -2, which OnBarrierChange resets to type None and value
		/// 0.
		/// </summary>
		public void Break(int delta)
		{
			if(delta > 0)
				delta *= -1;
			OnBarrierChange(delta);
		}

		private void OnBarrierChange(int delta)
		{
			value += delta;
			if(value <= 0)
			{
				type = BarrierType.None;
				value = 0;
			}
		}

		public void SetState(BarrierState state)
		{
			this.state = state;
		}
	}
}
