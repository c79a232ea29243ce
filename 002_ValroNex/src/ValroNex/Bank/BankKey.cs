/*
 * Bank product keys, numbered from zero: six diamond entries followed by two LifeMax entries.
 */
namespace ValroNex.Bank
{
    public enum BankKey
    {
        Diamond_1 = 0,
        Diamond_2 = 1,
        Diamond_3 = 2,
        Diamond_4 = 3,
        Diamond_5 = 4,
        Diamond_6 = 5,
        LifeMax_1 = 6,
        LifeMax_2 = 7,
    }
}
