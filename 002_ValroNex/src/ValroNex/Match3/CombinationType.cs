/*
 * The constructor orders the pair by enum value, so equality and the hash code do not depend on
 * argument order.
 */
namespace ValroNex.Match3
{
	// Key of a bonus pair: (A, B) equals (B, A).
	public struct CombinationType
	{
		private readonly ChipBonusType first;
		private readonly ChipBonusType second;

		public CombinationType(ChipBonusType first, ChipBonusType second)
		{
			// Example: with A below B, both (A, B) and (B, A) are stored as first A and second B.
			this.first = first <= second ? first : second;
			this.second = first <= second ? second : first;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is CombinationType))
				return false;
			var other = (CombinationType)obj;
			return first == other.first && second == other.second;
		}

		public override int GetHashCode()
		{
			// Both fields are already ordered, so equal pairs always give equal hash codes.
			return (int)first * 31 + (int)second;
		}

		public override string ToString()
		{
			return string.Format("{0}+{1}", first, second);
		}
	}
}
