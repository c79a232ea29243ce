/*
 * Serializable special chip definition with a mutable type and bonus, a move number and spawn
 * points. It exposes its kind as a fresh BaseChip.
 */
using UnityEngine;
using System;
using System.Linq;

namespace ValroNex.Match3
{
	[Serializable]
	public class SpecialChipImpl : SpecialChip, ICloneable, DropItem
	{
		[SerializeField]
		private ChipType type;

		[SerializeField]
		private ChipBonusType bonusType;

		[SerializeField]
		private int moveNumber;

		[SerializeField]
		private Point[] portals;

		/// <summary>
		/// The bonus is not a constructor argument; it keeps its default until it is set through
		/// BonusType, as Clone does.
		/// </summary>
		public SpecialChipImpl(ChipType type, int moveNumber, Point[] portals = null)
		{
			this.type = type;
			this.moveNumber = moveNumber;
			this.portals = (portals == null) ? new Point[0] : portals;
		}

		public ChipType Type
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

		public ChipBonusType BonusType
		{
			get
			{
				return bonusType;
			}
			set
			{
				bonusType = value;
			}
		}

		public BaseChip BaseChip
		{
			get
			{
				return new BaseChip(type, bonusType);
			}
		}

		public int MoveNumber
		{
			get
			{
				return moveNumber;
			}
			set
			{
				moveNumber = value;
			}
		}

		public Point[] Spawns
		{
			get
			{
				return portals;
			}
			set
			{
				portals = value;
			}
		}

		public SpecialChipImpl clone
		{
			get
			{
				return (SpecialChipImpl)Clone();
			}
		}

		public object Clone()
		{
			// The clone gets the same portals array object, so element changes show through both.
			return new SpecialChipImpl(type, moveNumber, portals) { BonusType = bonusType };
		}

		public override bool Equals(object obj)
		{
			SpecialChipImpl other = obj as SpecialChipImpl;
			if(other == null)
				return false;

			// The bonus type is not compared, so two specials that differ only in bonus are equal.
			return type == other.type && moveNumber == other.moveNumber && portals.SequenceEqual(other.portals);
		}
	}
}
