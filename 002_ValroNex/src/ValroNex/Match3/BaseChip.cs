/*
 * Describes a chip by its ChipType and ChipBonusType, with setters for both, equality on both
 * fields and predicates that group bonus kinds. Chip, BirthChip and ComboChip build on it.
 */
using UnityEngine;
using System;

namespace ValroNex.Match3
{
	[Serializable]
	public class BaseChip : ICloneable
	{
		[SerializeField]
		private ChipType type;
		[SerializeField]
		private ChipBonusType bonusType;

		public BaseChip()
		{
			type = ChipType.None;
			bonusType = ChipBonusType.None;
		}

		public BaseChip(ChipType type, ChipBonusType bonusType = ChipBonusType.None)
		{
			this.type = type;
			this.bonusType = bonusType;
		}

		#region PublicProperties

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

		/// <summary>
		/// None and Random build a new chip on every read, so setting Type or BonusType on the
		/// result never changes later reads.
		/// </summary>
		public static BaseChip None
		{
			get
			{
				return new BaseChip(ChipType.None, ChipBonusType.None);
			}
		}

		public static BaseChip Random
		{
			get
			{
				return new BaseChip(ChipType.Random, ChipBonusType.None);
			}
		}

		public bool IsBonus
		{
			get
			{
				return BonusType != ChipBonusType.None;
			}
		}

		/// <summary>
		/// True for the line bonuses Horizontal and Vertical. ThirdBonusType is AOEStage1 only, and
		/// FourthBonusType needs both the type and the bonus to be ColorBomb.
		/// </summary>
		public bool SecondBonusType
		{
			get
			{
				return (BonusType == ChipBonusType.Horizontal || BonusType == ChipBonusType.Vertical);
			}
		}

		public bool ThirdBonusType
		{
			get
			{
				return BonusType == ChipBonusType.AOEStage1;
			}
		}

		public bool FourthBonusType
		{
			get
			{
				return (BonusType == ChipBonusType.ColorBomb && Type == ChipType.ColorBomb);
			}
		}

		public BaseChip clone
		{
			get
			{
				return (BaseChip)Clone();
			}
		}

		#endregion

		public object Clone()
		{
			return new BaseChip(type, bonusType);
		}

		/// <summary>
		/// A null or non-BaseChip argument gives false, because the as cast yields null.
		/// </summary>
		public override bool Equals(object obj)
		{
			BaseChip chip = obj as BaseChip;
			if(chip == null)
				return false;

			return Type == chip.Type && BonusType == chip.BonusType;
		}

		/// <summary>
		/// Mixes both enum hashes as ((13*7) ^ type) * 7 ^ bonusType, covering the same two fields
		/// that Equals compares.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 13;
			hash = (hash * 7) ^ type.GetHashCode();
			hash = (hash * 7) ^ bonusType.GetHashCode();
			return hash;
		}

		public override string ToString()
		{
			return string.Format("(Type: {0}. Bonus: {1})", this.type, this.bonusType);
		}
	}
}
