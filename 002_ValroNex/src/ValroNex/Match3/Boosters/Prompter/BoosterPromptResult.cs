/*
 * Pairs a booster type with a board point. A zero-initialized value, as returned by Default,
 * stands for no hint.
 */
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.Boosters.Prompter
{
	public struct BoosterPromptResult
	{
		public Point point;
		public BoosterType type;

		public static BoosterPromptResult Default 
		{
			get { return new BoosterPromptResult(); }
		}

		/// <summary>
		/// True when both point and type equal those of a new default value.
		/// </summary>
		public bool IsDefault { get { return this == new BoosterPromptResult(); } }

		public override bool Equals(object obj)
		{
			var other = (BoosterPromptResult)obj;
			// Equality looks only at point and type. The == and != operators both go through this
			// method.
			return point == other.point && type == other.type;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator == (BoosterPromptResult a, BoosterPromptResult b)
		{
			return a.Equals(b);
		}

		public static bool operator != (BoosterPromptResult a, BoosterPromptResult b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return string.Format("{0} booster at point: {1}", type, point);
		}
	}
}
