/*
 * Maps each colour or event variant of an animal to its archetype, and treats AnimalArcheType as
 * bit flags. ToArcheType returns None for any type not listed. Has, Add and Remove are plain
 * bitwise tests and updates that return a new value; the argument itself is left unchanged.
 */
using ValroNex.Farm.Info;

namespace ValroNex.Farm.Info
{
    public static class AnimalTypeExtensions
    {
        public static AnimalArcheType ToArcheType(this AnimalType type)
        {
            switch (type)
            {
                case AnimalType.Sheep_White:
                case AnimalType.Sheep_Orange:
                case AnimalType.Sheep_Black:
                case AnimalType.Sheep_BlackAndWhite:
                case AnimalType.Sheep_Pink:
                case AnimalType.Sheep_Event:
                    return AnimalArcheType.Sheep;
                case AnimalType.Horse_Red:
                case AnimalType.Horse_Brown:
                case AnimalType.Horse_OrangeAndWhite:
                case AnimalType.Horse_Black:
                case AnimalType.Horse_White:
                case AnimalType.Horse_Event:
                    return AnimalArcheType.Horse;
                case AnimalType.Chicken_White:
                case AnimalType.Chicken_Yellow:
                case AnimalType.Chicken_Pink:
                case AnimalType.Chicken_PinkAndBrown:
                case AnimalType.Chicken_Black:
                case AnimalType.Chicken_Event:
                    return AnimalArcheType.Chicken;
                case AnimalType.Pig_Orange:
                case AnimalType.Pig_Black:
                case AnimalType.Pig_Brown:
                case AnimalType.Pig_BeigeAndOrange:
                case AnimalType.Pig_Pink:
                case AnimalType.Pig_Event:
                    return AnimalArcheType.Pig;
                case AnimalType.Cow_Pink:
                case AnimalType.Cow_Orange:
                case AnimalType.Cow_BlackAndWhite:
                case AnimalType.Cow_PinkAndBrown:
                case AnimalType.Cow_Black:
                case AnimalType.Cow_Event:
                    return AnimalArcheType.Cow;
            }
            // Any value outside the listed cases falls through to None.
            return AnimalArcheType.None;
        }

        public static bool Has(this AnimalArcheType type, AnimalArcheType other)
        {
            // True when any flag is shared, not only when all of other is present:
            // (Sheep|Horse).Has(Horse|Cow) is true through Horse.
            return (type & other) != 0;
        }

        public static AnimalArcheType Add(this AnimalArcheType type, AnimalArcheType other)
        {
            // Adding a flag that is already set changes nothing.
            return type | other;
        }

        public static AnimalArcheType Remove(this AnimalArcheType type, AnimalArcheType other)
        {
            // Clears only other's bits: (Sheep|Horse).Remove(Horse) yields Sheep, and removing a
            // flag that is not set changes nothing.
            return type & ~other;
        }
    }
}
