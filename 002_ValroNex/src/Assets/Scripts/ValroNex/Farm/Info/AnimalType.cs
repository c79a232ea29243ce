/*
 * Lists the animal kinds with explicit numbers. Each species takes a block of ten holding five
 * colours: sheep from 1, then horse, chicken, pig and cow from 10, 20, 30 and 40.
 */
namespace ValroNex.Farm.Info
{
  public enum AnimalType
  {
    None = 0,

    Sheep_White = 1,
    Sheep_Orange = 2,
    Sheep_Black = 3,
    Sheep_BlackAndWhite = 4,
    Sheep_Pink = 5,

    Horse_Red = 10,
    Horse_Brown = 11,
    Horse_OrangeAndWhite = 12,
    Horse_Black = 13,
    Horse_White = 14,

    Chicken_White = 20,
    Chicken_Yellow = 21,
    Chicken_Pink = 22,
    Chicken_PinkAndBrown = 23,
    Chicken_Black = 24,

    Pig_Orange = 30,
    Pig_Black = 31,
    Pig_Brown = 32,
    Pig_BeigeAndOrange = 33,
    Pig_Pink = 34,

    Cow_Pink = 40,
    Cow_Orange = 41,
    Cow_BlackAndWhite = 42,
    Cow_PinkAndBrown = 43,
    Cow_Black = 44,

    /// <summary>
    /// The event variants keep the species order starting at 1010, and are numbered above Dog at
    /// 1000 and Puppies at 1001; for example, Pig_Event = 1013.
    /// </summary>
    Sheep_Event = 1010,
    Horse_Event = 1011,
    Chicken_Event = 1012,
    Pig_Event = 1013,
    Cow_Event = 1014,

    Dog = 1000,

    Puppies = 1001
  }
}
