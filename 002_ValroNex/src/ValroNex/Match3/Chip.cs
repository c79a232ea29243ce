/*
 * Combines a BaseChip with runtime play state: movement state, bonus state, explosion override
 * flags, two timers, an optional child chip, combo and birth descriptors, and a Barrier that is
 * never null after construction. Its boolean properties read these fields together to decide
 * whether the chip may match, swap, fall, be shuffled, activate its bonus or have its barrier
 * exploded. Clone copies the BaseChip, the barrier and the child but shares the ComboChip and
 * BirthChip references. ChipBonusTypeExtension groups bonus kinds into line, seeker and area
 * families.
 */
using UnityEngine;
using System;
using Discord;

namespace ValroNex.Match3
{
	[Serializable]
	public class Chip : ICloneable
	{
		#region Data

		[SerializeField]
		private BaseChip baseChip;
		private ChipState state;

		private ChipBonusState bonusState;
		/// <summary>
		/// Explosion overrides: forse is set by AllowRemoveByExplosion and wins over block in
		/// Blocked, IsRemovableByExplosion and CanExplodeBarrier. Nothing in this class sets either
		/// flag back to false.
		/// </summary>
		private bool forseRemoveByExplosion;
		private bool blockRemoveByExplosion;

		private ComboChip comboChip;
		private BaseChip child;

		private BirthChip birthChip;

		private Barrier barrier;

		private int timer;
		private int moveTimer;

		#endregion

		#region Constructors

		public Chip()
		{
			baseChip = new BaseChip(ChipType.None, ChipBonusType.None);
			state = ChipState.Stop;
			bonusState = ChipBonusState.Inactive;
			comboChip = null;
			birthChip = null;

			barrier = new Barrier();
		}

		public Chip(BaseChip baseChip) : this(baseChip.Type, baseChip.BonusType, ChipState.Stop, ChipBonusState.Inactive, null, null, null)
		{

		}

		/// <summary>
		/// The given barrier instance is stored rather than copied, so later Break calls on it
		/// affect this chip.
		/// </summary>
		public Chip(BaseChip baseChip, Barrier barrier) : this(baseChip.Type, baseChip.BonusType, ChipState.Stop, ChipBonusState.Inactive, null, barrier, null)
		{

		}

		public Chip(ChipType type,
				    ChipBonusType bonusType = ChipBonusType.None,
				    ChipState state = ChipState.Stop,
				    ChipBonusState bonusState = ChipBonusState.Inactive,
				    ComboChip comboChip = null,
				    Barrier barrier = null,
					BirthChip birthChip = null)
		{
			// Init this;
			this.baseChip = new BaseChip(type, bonusType);
			this.state = state;
			this.bonusState = bonusState;
			this.comboChip = comboChip;
			this.birthChip = birthChip;
			// A null barrier is replaced with an empty one, so that HasBarrier and BarrierStoped
			// can read it.
			this.barrier = (barrier != null) ? (barrier) : new Barrier();
		}

		#endregion

		#region Timer

		public int Timer
		{
			get
			{
				return timer;
			}
			set
			{
				// Timer must not go negative, and Check.True guards that rule; MoveTimer has no
				// such check.
				Check.True(value >= 0, "Timer can not be less than zero");
				timer = value;
			}
		}

		public int MoveTimer
		{
			get
			{
				return moveTimer;
			}

			set
			{
				moveTimer = value;
			}
		}

		#endregion

		#region Child

		public BaseChip Child
		{
			get
			{
				return child;
			}

			set
			{
				child = value;
			}
		}

		#endregion

		#region PublicProperties

		public ChipType Type
		{
			get
			{
				return baseChip.Type;
			}

			set
			{
				baseChip.Type = value;
			}
		}

		public ChipBonusType BonusType
		{
			get
			{
				return baseChip.BonusType;
			}

			set
			{
				baseChip.BonusType = value;
			}
		}

		/// <summary>
		/// Returns a fresh copy, so edits to it do not reach this chip; use Type or BonusType to
		/// change the chip itself.
		/// </summary>
		public BaseChip BaseChip
		{
			get
			{
				return new BaseChip(this.Type, this.BonusType);
			}
		}

		public ChipState State
		{
			get
			{
				return state;
			}

			set
			{
				state = value;
			}
		}

		public ChipBonusState BonusState
		{
			get
			{
				return bonusState;
			}

			set
			{
				bonusState = value;
			}
		}

		public ComboChip ComboChip
		{
			get
			{
				return comboChip;
			}

			set
			{
				comboChip = value;
			}
		}

		public BirthChip BirthChip
		{
			get
			{
				return birthChip;
			}
			set
			{
				birthChip = value;
			}
		}

		public bool Exists
		{
			get
			{
				return Type != ChipType.None;
			}
		}

		public bool NonExist
		{
			get
			{
				return Type == ChipType.None;
			}
		}

		public bool IsAllowState
		{
			get
			{
				return (state == ChipState.Stop ||
						state == ChipState.FallFinishingEnd ||
						state == ChipState.MoveEnd ||
						state == ChipState.MoveInRoadEnd);
			}
		}

		public bool IsStop
		{
			get
			{
				return this.State == ChipState.Stop;
			}
		}

		/// <summary>
		/// A chip is matchable when it is a simple chip or a Secateurs, HorseShoe or Trigger.
		/// Matching is denied unless it is also at rest and its bonus is inactive. For example, a
		/// stopped Red chip with an inactive bonus gives false, while the same chip with BonusState
		/// Activated gives true.
		/// </summary>
		public bool IsMatchDenied
		{
			get
			{
				var type = baseChip.Type;
				var isMatchable = (type.IsSimpleChip());
				switch(type)
				{
					case ChipType.Secateurs:
					case ChipType.HorseShoe:
					case ChipType.Trigger:
						isMatchable = true;
					break;
				}

				var result = (
					this.IsAllowState &&
					isMatchable != false &&
					this.BonusState == ChipBonusState.Inactive
				);

				return !result;
			}
		}

		public bool IsBonusActivationAllowed
		{
			get
			{
				return this.IsBonus && this.IsRemovableByExplosion && !this.HasBarrier;
			}
		}

		public bool IsBoosterActivateAllowed
		{
			get
			{
				return this.IsAllowState && this.BonusState == ChipBonusState.Inactive;
			}
		}

		public bool IsCombinationAllowed
		{
			get
			{
				return this.Type != ChipType.None					&&
					   !this.IsDropItem								&&
					   !this.IsColorBomb							&&
					   this.BonusState == ChipBonusState.Inactive	&&
					   !this.HasBarrier;
			}
		}

		/// <summary>
		/// Besides the at-rest states, a chip may also fall from FallEnd, and a Waiting bonus does
		/// not stop it.
		/// </summary>
		public bool CanFall
		{
			get
			{
				return
					this.Type != ChipType.None && 
					(
						((IsAllowState) || (state == ChipState.FallEnd)) &&
						(this.BonusState == ChipBonusState.Inactive || this.BonusState == ChipBonusState.Waiting)
					);
			}
		}

		public bool IsSwapAllowed
		{
			get
			{
				return this.IsStop && this.BonusState == ChipBonusState.Inactive && !this.HasBarrier;
			}
		}

		public void AllowRemoveByExplosion()
		{
			forseRemoveByExplosion = true;
		}

		public void BlockRemoveByExplosion()
		{
			blockRemoveByExplosion = true;
		}

		/// <summary>
		/// True only for an existing chip that BlockRemoveByExplosion has marked and
		/// AllowRemoveByExplosion has not.
		/// </summary>
		public bool Blocked
		{
			get
			{
				return this.Exists && blockRemoveByExplosion && !forseRemoveByExplosion;
			}
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, this reads: not a drop item, and either (not a
		/// colour bomb and not blocked) or forced. A forced colour bomb is therefore removable,
		/// while a drop item never is, even when forced.
		/// </summary>
		public bool IsRemovableByExplosion
		{
			get
			{
				return !this.IsDropItem && (!this.IsColorBomb && !blockRemoveByExplosion || forseRemoveByExplosion);
			}
		}

		/// <summary>
		/// Needs a live barrier, a chip at rest, no block unless forced, and a bonus that is not in
		/// the Activated state.
		/// </summary>
		public bool CanExplodeBarrier
		{
			get
			{
				return this.HasBarrier && IsAllowState && (!blockRemoveByExplosion || forseRemoveByExplosion) && !IsBonusActivated;
			}
		}

		public bool IsBonus
		{
			get
			{
				return baseChip.IsBonus;
			}
		}

		public bool IsBonusActivated
		{
			get
			{
				return this.BonusState == ChipBonusState.Activated;
			}
		}

		public bool IsDropItem
		{
			get
			{
				return this.Type == ChipType.DropItem;
			}
		}

		public bool IsMovingBox
		{
			get
			{
				return ChipTypeExtension.IsMovingBox(this.Type);
			}
		}

		public bool IsColorBomb
		{
			get
			{
				return this.Type == ChipType.ColorBomb && this.BonusType == ChipBonusType.ColorBomb;
			}
		}

		public bool IsMovesChip
		{
			get
			{
				return ChipTypeExtension.IsMovesChip(this.Type);
			}
		}

		public bool IsCoin
		{
			get
			{
				return ChipTypeExtension.IsCoinChip(this.Type);
			}
		}

		/// <summary>
		/// Only plain existing chips are reshuffled; any bonus, drop item, moving box, moves chip
		/// or barrier excludes the chip.
		/// </summary>
		public bool IsShufflable
		{
			get
			{
				return this.Type != ChipType.None && !this.IsBonus && !this.IsDropItem && !this.IsMovingBox && !this.IsMovesChip && !this.HasBarrier;
			}
		}

		public Chip clone
		{
			get
			{
				return (Chip)Clone();
			}
		}

		#endregion

		#region Clone
		/// <summary>
		/// Starts from new Chip() and overwrites every field. BaseChip, barrier and child are
		/// cloned, so the barrier's runtime state resets to Stop, while ComboChip and BirthChip
		/// stay the same objects as in the source.
		/// </summary>
		public object Clone()
		{			
			Chip chip = new Chip();

			chip.baseChip = this.baseChip.clone;
			chip.state = this.State;
			chip.bonusState = this.BonusState;
			chip.comboChip = this.ComboChip;
			chip.birthChip = this.BirthChip;
			chip.Timer = this.Timer;
			chip.MoveTimer = this.MoveTimer;
			chip.barrier = barrier.Clone() as Barrier;
			chip.child = (this.child != null) ? this.child.clone : null;
			chip.forseRemoveByExplosion = this.forseRemoveByExplosion;
			chip.blockRemoveByExplosion = this.blockRemoveByExplosion;

			return chip;
		}

		public static Chip None
		{
			get
			{
				return new Chip();
			}
		}

		public Barrier Barrier
		{
			get
			{
				return barrier;
			}
		}

		public bool HasBarrier
		{
			get 
			{
				// A barrier counts only when its type is not None and its value is positive;
				// Barrier.Break clears both together.
				return barrier != null && barrier.Type != BarrierType.None && barrier.Value > 0;
			}
		}

		public bool BarrierStoped
		{
			get
			{
				return this.Barrier.IsIdle;
			}
		}
		#endregion

		public override string ToString()
		{
			return string.Format("T:{0}/B:{1}/S:{2}", Type, BonusType, state);
		}
	}

	public static class ChipBonusTypeExtension
	{
		public static bool IsLineType(this ChipBonusType bonusType)
		{
			switch(bonusType)
			{
				case ChipBonusType.Horizontal:
				case ChipBonusType.Vertical:
					return true;
			}
			return false;
		}

		public static bool IsSeekerType(this ChipBonusType bonusType)
		{
			switch(bonusType)
			{
				case ChipBonusType.Seeker:
				case ChipBonusType.BoxWithSeekers:
					return true;
			}
			return false;
		}

		public static bool IsAOEType(this ChipBonusType bonusType)
		{
			switch(bonusType)
			{
				case ChipBonusType.AOEStage1:
				case ChipBonusType.AOEStage2:
				case ChipBonusType.AOEComboStage2:
					return true;
			}
			return false;
		}
	}
}
