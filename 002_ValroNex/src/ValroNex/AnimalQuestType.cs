/*
 * Kinds of animal quest; buying an animal is the only kind.
 */
namespace ValroNex
{
    public enum AnimalQuestType
    {
        BuyAnimal = 0,
    }
}
