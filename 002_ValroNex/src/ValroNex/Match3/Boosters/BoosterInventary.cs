/*
 * Keeps the booster stock per type and saves it with the player data. A type with no entry counts
 * as zero. Every change is clamped at zero, logged with its source and saved at once.
 */
using Discord;
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.Boosters
{
    // The player's stock of boosters, saved with the player data.
    [InjectableObject(InjectableScope.Core)]
    public class BoosterInventary : DataController<BoosterInventaryState>
    {
        protected override string componentName
        {
            get { return "booster_inventary"; }
        }

        protected override void Init()
        {
        }

        protected override BoosterInventaryState CreateDefaultState()
        {
            return new BoosterInventaryState();
        }

        public int GetBoosterCount(BoosterType type)
        {
            int count;
            return Data.boosters.TryGetValue(type, out count) ? count : 0;
        }

        public void AddBooster(BoosterType type, int count, string source)
        {
            // Example: a stock of 1 plus -3 stores 0, not -2.
            Data.boosters[type] = System.Math.Max(0, GetBoosterCount(type) + count);
            // The format prints count with its sign, such as +2 or -1, and 0 for zero.
            Log.Info("Booster {0}: {1:+#;-#;0} from {2}, now {3}", type, count, source, Data.boosters[type]);
            Save();
        }
    }
}
