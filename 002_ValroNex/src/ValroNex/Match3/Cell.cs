/*
 * Describes one field cell: its tile, blocker, container, gravity direction and hole flag, plus
 * runtime counters for animations, swap locks and gravity locks. Derived properties such as
 * IsFallAllowed, IsSwapAllowed and IsMatchAllowed combine these values. A cell with running
 * animations, locks, a blocker or a container therefore refuses falls and swaps until they clear.
 * Equality compares only hole state, blocker and tile.
 */
using UnityEngine;
using System;

namespace ValroNex.Match3
{
    [Serializable]
    public class Cell : ICloneable
    {
        [SerializeField]
        private CrashTile crashTile;

        [SerializeField]
        private Blocker blocker;

        [SerializeField]
        private Container container;

        [SerializeField]
        private Direction direction;

        /// <summary>
        /// Runtime-only counters that are not serialized; Clone does not copy the lock counts. Each
        /// Lock call needs a matching Unlock before the cell counts as free again.
        /// </summary>
        int animationsCount;
        int swapLocks;
        int gravityLocks;

        /// <summary>
        /// This initializer also applies to the four-argument constructor, which never sets the
        /// flag, so cells built that way start as holes until IsHole is changed.
        /// </summary>
        [SerializeField]private bool isHole = true;

        public Cell()
        {
            CrashTile = new CrashTile(CrashTileType.None, 0);
            Blocker = new Blocker(BlockerType.None, 0, false);
            container = Container.None;
            Direction = Direction.Down;
            // The parameterless constructor overrides the initializer and produces a playable
            // cell.
            this.IsHole = false;
        }

        public Cell(CrashTile crashTile, Blocker blocker, Container container, Direction direction)
        {
            CrashTile = crashTile;
            Blocker = blocker;
            this.container = container;
            Direction = direction;
        }

        // Поле
        public CrashTile CrashTile { get { return crashTile; } private set { crashTile = value; } }
        public Blocker Blocker { get { return blocker; } private set { blocker = value; } }

        public Direction Direction { get { return direction; } set { direction = value; } }

        // Свойства
        public bool IsHole { get { return isHole; } set { isHole = value; } }
        public bool IsFieldish { get { return !isHole; } }

        public bool IsFrontalCell(Direction direction)
        {
            // True only when the given direction is the exact opposite of this cell's Direction,
            // for example Direction Up with argument Down.
            if (Direction == Direction.Up && direction == Direction.Down || Direction == Direction.Down && direction == Direction.Up
                || Direction == Direction.Left && direction == Direction.Right || Direction == Direction.Right && direction == Direction.Left)
            {
                return true;
            }

            return false;
        }

        public bool CanContainChip { get { return IsFieldish; } }
        public bool HasTile { get { return IsFieldish && CrashTile.Type != CrashTileType.None; } }
        public bool HasBlocker { get { return blocker.Type != BlockerType.None; } }
        public bool IsChainBlocker { get { return blocker.Type == BlockerType.Chain; } }
        public bool IsStoneBlocker { get { return blocker.Type == BlockerType.Stone; } }
        public bool IsSuperStoneBlocker { get { return blocker.Type == BlockerType.SuperStone; } }
        public bool IsBushBlocker { get { return blocker.Type == BlockerType.Bush; } }

        public void LockSwap()
        {
            swapLocks++;
        }

        public void UnlockSwap()
        {
            Discord.Check.True(swapLocks > 0, "Swap locks count becomes less than 0");
            swapLocks--;
        }

        bool SwapLocked { get { return swapLocks != 0; } }

        /// <summary>
        /// Swapping requires everything that falling requires, plus no swap locks.
        /// </summary>
        public bool IsSwapAllowed { get { return IsFallAllowed && !SwapLocked; } }

        public void LockGravity()
        {
            gravityLocks++;
        }

        public void UnlockGravity()
        {
            Discord.Check.True(gravityLocks > 0, "Gravity locks count becomes less than 0");
            gravityLocks--;
        }

        bool GravityLocked { get { return gravityLocks != 0; } }

        /// <summary>
        /// Доступно падение для чипов, если в ячейке три флага:
        /// 1 - это ячейка чипов
        /// 2 - в ячейке нет блокировок
        /// 3 - ячейка не заблокирована
        /// 3.1 - нет контейнеров
        /// 3.1.1 - нет анимаций
        /// 3.1.2 - нет локов гравитации
        /// </summary>
        public bool IsFallAllowed { get { return IsFieldish && IsStopped && !HasBlocker && !HasContainer && !GravityLocked; } }

        ///<summary>
        /// Ячейка не проходима
        /// </summary>
        public bool IsBlocked { get { return IsFieldish && (!IsStopped || GravityLocked); } }

        public bool IsMatchAllowed
        {
            get
            {
                // Relies on the declaration order of BlockerType: kinds declared up to Stone still
                // allow matches and later ones do not. Any container stage other than 0 blocks
                // matching.
                return IsFieldish && IsStopped && blocker.Type <= BlockerType.Stone && container.Stage == 0;
            }
        }

        public bool IsRemovableByExplosion { get { return IsFieldish && IsStopped && !HasContainer; } }
        public void CreateContainer(int minStage, int maxStage)
        {
            container = new Container(minStage, maxStage);
        }

        public void RemoveContainer()
        {
            container = Container.None;
        }

        /// <summary>
        /// A container counts as present at any nonzero stage.
        /// </summary>
        public bool HasContainer { get { return container.Stage != 0; } }

        public int ContainerStage { get { return container.Stage; } }
        public bool IsContainerCharged { get { return container.IsCharged; } }

        public void ChargeContainer()
        {
            container.Charge();
        }

        public void PushContaier()
        {
            container.Push();
        }

        public void StartAnimation()
        {
            UpdateAnimationCount(1);
        }

        public void EndAnimation()
        {
            UpdateAnimationCount(-1);
        }

        void UpdateAnimationCount(int delta)
        {
            // Clamped at zero so extra EndAnimation calls never push the count negative; the cell
            // counts as stopped only at zero.
            animationsCount = Mathf.Clamp(animationsCount + delta, 0, int.MaxValue);
        }

        public bool IsStopped { get { return animationsCount <= 0; } }


        /// <summary>
        /// Клонирование ячейки;
        /// </summary>
        /// <returns>Клон ячейки</returns>
        public Cell clone { get { return (Cell)Clone(); } }
        public object Clone()
        {
            // Copies tile, blocker and container through their own Clone methods, then the hole
            // state and animation count. The swap and gravity lock counts start at zero in the
            // copy.
            var cloneCell = new Cell(crashTile.Clone(), Blocker.Clone(), container.Clone(), Direction);

            cloneCell.IsHole = IsHole;

            cloneCell.animationsCount = animationsCount;

            return cloneCell;
        }

        public static bool operator ==(Cell left, Cell right)
        {
            var leftIsNull = ReferenceEquals(left, null);
            var rightIsNull = ReferenceEquals(right, null);
            // Two nulls are equal; one null is not.
            if (leftIsNull || rightIsNull)
            {
                return leftIsNull && rightIsNull;
            }
            else if (left.IsHole && right.IsHole)
            {
                // Any two holes are equal, whatever their contents.
                return true;
            }
            else if (left.IsFieldish && right.IsFieldish)
            {
                // Direction and container are not compared; Blocker equality covers type, value
                // and chip flag.
                return left.Blocker == right.Blocker
                    && left.CrashTile == right.CrashTile;
            }
            else
            {
                // Reached only when one cell is a hole and the other is not, so it yields false.
                return left.IsFieldish == right.IsFieldish;
            }
        }

        public static bool operator !=(Cell p1, Cell p2)
        {
            return !(p1 == p2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Cell))
            {
                return false;
            }

            Cell tmpObj = obj as Cell;
            return (this == tmpObj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Empty and Hole each build a new cell on every read.
        /// </summary>
        public static Cell Empty { get { return new Cell(); } }
        public static Cell Hole { get { var cell = new Cell(); cell.IsHole = true; return cell; } }

        public void SetBlocker(Blocker other)
        {
            // Stores the passed instance without cloning, so later changes to it show up in this
            // cell.
            blocker = other;
        }
    }
}
