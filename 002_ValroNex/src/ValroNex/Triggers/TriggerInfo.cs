/*
 * Pairs a block number with a trigger number; both fields are public and mutable.
 */
namespace ValroNex.Triggers
{
	public class TriggerInfo
	{
		public int block;
		public int trigger;

		public TriggerInfo ( int block, int trigger )
		{
			this.block = block;
			this.trigger = trigger;
		}
	}
}
