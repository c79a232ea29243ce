/*
 * Wish resources; Nothing through Pea run 0 to 6, then explicit values from 98 upward leave gaps.
 */
namespace ValroNex.Wishes
{
	public enum Resource
	{
		Nothing,
		Apple,
		Chamomile,
		Drop,
		Carrot,
		Blueberry,
		Pea,
		Bone = 98,
		Secateurs = 99,
		Comb = 100,
		Maracas = 101,
		Ball = 102,
		Sponge = 103,
		Toolbox = 200,
		Horseshoe = 300,
		SnowAdventureButton = 1000
	}
}
