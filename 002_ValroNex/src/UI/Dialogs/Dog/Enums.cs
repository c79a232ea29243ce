/*
 * Three enums for a dialog: icon kinds, priority levels spaced ten apart, and content types.
 */
namespace ValroNex.Farm.UI.Dog
{
	public enum Icon
	{
		QuestBlock,
		Reward
	}

	public enum Priority
	{
		Low = 0,
		Middle = 10,
		High = 20
	}

	public enum Type
	{
		Simple,
		NewAnimals,
		IconBubble
	}
}
