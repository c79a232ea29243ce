/*
 * Three gesture kinds an interaction can use, numbered from zero: drag, drop and swipe.
 */
namespace ValroNex.Interactions
{
	public enum InteractionType
	{
		Drag,
		Drop,
		Swipe
	} 
}
