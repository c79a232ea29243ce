/*
 * Holds the serializable state of a cell blocker: its kind, a remaining value and a chip flag,
 * with equality based on those values. Setting Value to zero or below also clears the kind and the
 * flag, so a blocker that runs out becomes an empty one.
 */
using System;
using UnityEngine;

namespace ValroNex.Match3
{
    [Serializable]
    public class Blocker
    {
        [SerializeField]
        private BlockerType type;

        [SerializeField]
        private int value;

        [SerializeField]
        private bool hasChip;
        public Blocker()
        {
            Type = BlockerType.None;
            Value = 0;
            HasChip = false;
        }

        /// <summary>
        /// Fields are set through the properties in this order, so a non-positive value overrides
        /// the passed kind and flag: new Blocker(Stone, 0, true) ends up as None, 0, false.
        /// </summary>
        public Blocker(BlockerType type, int value, bool hasChip)
        {
            Type = type;
            Value = value;
            HasChip = hasChip;
        }

        public BlockerType Type { get { return type; } set { type = value; } }

        public int Value 
        { 
            get { return value; }
            set 
            { 
                this.value = value;
                // Zero or below means the blocker is gone, so Type and HasChip are reset. The
                // stored value keeps the number given, for example -1.
                if (value <= 0)
                {
                    Type = BlockerType.None;
                    HasChip = false;
                }
            }
        }

        public bool HasChip { get { return hasChip; } set { hasChip = value; } }

        public Blocker Clone()
        {
            return new Blocker(Type, Value, HasChip);
        }

        public bool IsTypeOf(BlockerType Type)
        {
            return this.Type == Type;
        }

        public static bool operator ==(Blocker left, Blocker right)
        {
            var leftIsNull = ReferenceEquals(left, null);
            var rightIsNull = ReferenceEquals(right, null);

            // If exactly one side is null the result is false, and if both are null it is true;
            // otherwise the fields are compared through Equals.
            if (leftIsNull ^ rightIsNull)
                return false;
            else if (leftIsNull && rightIsNull)
                return true;
            else
                return left.Equals(right);
        }

        public static bool operator !=(Blocker left, Blocker right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Blocker))
                return false;

            return Equals((Blocker)obj);
        }

        public bool Equals(Blocker other)
        {
            return this.type == other.type && this.value == other.value && this.hasChip == other.hasChip;
        }

        public override int GetHashCode()
        {
            // Starts at 13, then for each field multiplies by 13 and XORs in that field's hash,
            // since * binds tighter than ^.
            int prime = 13;
            int hash = prime;

            hash = prime * hash ^ type.GetHashCode();
            hash = prime * hash ^ value.GetHashCode();
            hash = prime * hash ^ hasChip.GetHashCode();

            return hash;
        }

        /// <summary>
        /// Like Equals but ignores HasChip; a null argument gives false through the overloaded ==
        /// operator.
        /// </summary>
        public bool AlmostEquals(Blocker other)
        {
            if (other == null)
                return false;

            return this.type == other.type && this.value == other.value;
        }

        /// <summary>
        /// Builds a new empty blocker on each read, so changing one never affects another caller's
        /// instance.
        /// </summary>
        public static Blocker None { get { return new Blocker(); } }
    }
}
