/*
 * Counts charge stages between a minimum and a maximum: Charge steps the stage up, clamped to the
 * maximum, and Push drops it back to the minimum. Equality and hashing use all three numbers.
 */
using UnityEngine;
using System;

namespace ValroNex.Match3
{
	[Serializable]
	public sealed class Container
	{
		public static Container None
		{
			get
			{
				return new Container();
			}
		}

		[SerializeField]
		private int stage;
		[SerializeField]
		private int minStage;
		[SerializeField]
		private int maxStage;

		public Container()
		{
			minStage = 0;
			maxStage = 0;
			stage = 0;
		}

		/// <summary>
		/// Overload choice matters: new Container(2, 5) binds here exactly and gives min 2, max 5,
		/// stage 2. By contrast, new Container(3) binds to the next constructor and gives stage 3
		/// with min and max 0.
		/// </summary>
		public Container(int minStage, int maxStage)
		{
			this.minStage = minStage;
			this.maxStage = maxStage;
			this.stage = minStage;
		}

		public Container(int stage, int minStage = 0, int maxStage = 0)
		{
			this.minStage = minStage;
			this.maxStage = maxStage;
			this.stage = stage;
		}

		public int Stage
		{
			get
			{
				return stage;
			}

			private set
			{
				// Clamping keeps Charge in range: with min 0, max 3 and stage 3, Charge leaves the
				// stage at 3.
				value = Mathf.Clamp(value, minStage, maxStage);
				stage = value;
			}
		}

		public int MinStage
		{
			get
			{
				return minStage;
			}

			private set
			{
				minStage = value;
			}
		}

		public int MaxStage
		{
			get
			{
				return maxStage;
			}

			private set
			{
				maxStage = value;
			}
		}

		/// <summary>
		/// Compares the stage with 0, not with MinStage.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return Stage == 0;
			}
		}

		public bool IsCharged
		{
			get
			{
				return MaxStage > 0 && Stage == MaxStage;
			}
		}

		public Container Clone()
		{
			return new Container(stage, minStage, maxStage);
		}

		public void Charge()
		{
			Stage++;
		}

		public void Push()
		{
			Stage = MinStage;
		}

		public override bool Equals(object obj)
		{
			Container container = null;

			try
			{
				container = (Container)obj;
			}
			catch(InvalidCastException)
			{
				return false;
			}

			return this == container;
		}

		/// <summary>
		/// Unchecked, so overflow wraps around. Stage 2, min 0 and max 5 give 62, then 1927.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				int hash = stage;
				hash = hash * 31 + minStage;
				hash = hash * 31 + maxStage;
				return hash;
			}
		}

		public override string ToString()
		{
			return String.Format("Container {0} stage", stage);
		}

		/// <summary>
		/// A null operand on either side yields false; otherwise all three fields must match.
		/// Equals casts its argument and then defers here.
		/// </summary>
		public static bool operator ==(Container left, Container right)
		{
			if(ReferenceEquals(left, null) || ReferenceEquals(right, null))
				return false;
			
			return left.stage == right.stage && left.minStage == right.minStage && left.maxStage == right.maxStage;
		}

		public static bool operator !=(Container left, Container right)
		{
			return !(left == right);
		}
	}
}
