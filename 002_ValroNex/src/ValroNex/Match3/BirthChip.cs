/*
 * Read-only pairing of a chip kind and bonus with a board Point, kept in a private BaseChip whose
 * type, bonus and bonus-group predicates it forwards. Chip stores one in its BirthChip slot.
 */
using System;
using UnityEngine;

namespace ValroNex.Match3
{
    public class BirthChip
    {
        private BaseChip baseChip;
        private Point point;

        public BirthChip(ChipType type, ChipBonusType bonusType)
        {
            this.baseChip = new BaseChip(type, bonusType);
            // Without an explicit point the position is Point.Default; the three-argument
            // constructor chains here and then overwrites it.
            this.point = Point.Default;
        }

        public BirthChip(ChipType type, ChipBonusType bonusType, Point point) : this(type, bonusType)
        {
            this.point = point;
        }

        public ChipType Type
        {
            get
            {
                return baseChip.Type;
            }
        }

        public ChipBonusType BonusType
        {
            get
            {
                return baseChip.BonusType;
            }
        }

        public Point Point
        {
            get
            {
                return point;
            }
        }

        public bool SecondBonusType
        {
            get
            {
                return baseChip.SecondBonusType;
            }
        }

        public bool ThirdBonusType
        {
            get
            {
                return baseChip.ThirdBonusType;
            }
        }

        public bool FourthBonusType
        {
            get
            {
                return baseChip.FourthBonusType;
            }
        }
    }
}
