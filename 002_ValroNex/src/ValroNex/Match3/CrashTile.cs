/*
 * Tracks a breakable tile as a type and a remaining value. Setting Value to zero or below resets
 * the type to None, which makes HasToBreak false.
 */
using System;
using UnityEngine;

namespace ValroNex.Match3
{
	[Serializable]
	public class CrashTile
	{
		public static CrashTile None
		{
			get
			{
				return new CrashTile();
			}
		}

		[SerializeField]
		private CrashTileType type;
		[SerializeField]
		private int value;

		public CrashTile()
		{
			Type = CrashTileType.None;
			Value = 0;
		}

		/// <summary>
		/// Assigns through the properties, so new CrashTile(t, 0) already has type None; the stored
		/// value itself may stay negative.
		/// </summary>
		public CrashTile(CrashTileType type, int value)
		{
			Type = type;
			Value = value;
		}

		public CrashTileType Type
		{
			get
			{
				return type;
			}

			set
			{
				type = value;
			}
		}

		public int Value
		{
			get
			{
				return value;
			}

			set
			{
				this.value = value;
				if(value <= 0)
					Type = CrashTileType.None;
			}
		}

		public bool HasToBreak
		{
			get
			{
				return Type != CrashTileType.None;
			}
		}

		public CrashTile Clone()
		{
			return new CrashTile(Type, Value);
		}

		/// <summary>
		/// A null on either side gives false; otherwise Equals compares type and value.
		/// </summary>
		public static bool operator ==(CrashTile left, CrashTile right)
		{
			if(ReferenceEquals(left, null) || ReferenceEquals(right, null))
				return false;

			return left.Equals(right);
		}

		public static bool operator !=(CrashTile left, CrashTile right)
		{
			return !(left == right);
		}

		public override bool Equals(object obj)
		{
			if(!(obj is CrashTile))
				return false;
			return Equals((CrashTile)obj);
		}

		public bool Equals(CrashTile other)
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
	}
}
