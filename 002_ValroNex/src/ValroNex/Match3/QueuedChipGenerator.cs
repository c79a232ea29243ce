/*
 * Hands out the next chip for a spawner, mixing random chips from per-spawner look-ahead queues
 * with chips injected on fixed call periods. The constructor fills each queue with three random
 * chips and turns the period settings into chip templates. Each Next call advances a counter
 * shared by all spawners. If a template's period divides the counter, a copy of that template is
 * returned and the queue is left untouched. Otherwise one chip is appended to the queue and the
 * oldest is removed. InserSimpleGoalOnLose can, once, empty the queues, restart the counter and
 * add a simple-goal template.
 */
using ValroNex.Match3.Settings;
using System.Collections.Generic;
using System.Linq;

namespace ValroNex.Match3
{
    public class QueuedChipGenerator : ChipGenerator
    {
        LinkedList<Chip>[] chipQueues;
        Queue<Chip> periodQueue = new Queue<Chip>();

        readonly bool goalLoseDropEnabled;
        bool goalLoseDropAdded;
        readonly int goalLoseDropPeriod;

        int globalCounter;

        List<PeriodSpawnChips> periodChips;

        public QueuedChipGenerator(ChipType[] allowedChipTypes, int SpawnerCount, PeriodSpawnSettings periodSettings)
            : base(allowedChipTypes)
        {
            goalLoseDropEnabled = periodSettings.GoalLoseDropEnabled;
            goalLoseDropPeriod = periodSettings.GoalLoseDropPeriod;

            // Only the first SimpleGoal entry is replaced, and the change is made in the caller's
            // own array before it is copied into the list.
            for (int i = 0; i < allowedChipTypes.Length; i++)
            {
                if (allowedChipTypes[i] == ChipType.SimpleGoal)
                {
                    allowedChipTypes[i] = GameState.SimpleGoal.ChipType;
                    break;
                }
            }

            this.allowedChipTypes = new List<ChipType>();
            this.allowedChipTypes.AddRange(allowedChipTypes);

            this.chipQueues = new LinkedList<Chip>[SpawnerCount];

            this.SetPeriodSettings(periodSettings);

            for (int i = 0; i < SpawnerCount; i++)
            {
                this.chipQueues[i] = new LinkedList<Chip>();

                for (int j = 0; j < 3; j++)
                {
                    AddChipToQueue(i);
                }
            }
        }

        void AddChipToQueue(int spawnerIndex)
        {
            Chip randomChip = GetRandomChip();

            var spawnerChips = chipQueues[spawnerIndex];

            // If the draw repeats the last queued type, one redraw is made through the overload
            // that takes that type. Its result is appended without a further check.
            if (spawnerChips.Count() >= 1 && spawnerChips.Last.Value.Type == randomChip.Type)
            {
                randomChip = GetRandomChip(spawnerChips.Last.Value.Type);
            }

            chipQueues[spawnerIndex].AddLast(randomChip);
        }
        public Chip Next(int SpawnerIndex)
        {
            // The counter is incremented before the lookup, so the first call sees 1. With a
            // period of 4, calls 4, 8 and 12 return the periodic chip.
            globalCounter++;

            Chip periodChipItem = this.FindPeriodChip(globalCounter);
            if (periodChipItem != null)
            {
                return periodChipItem;
            }

            // Adding and then removing keeps a filled queue at three chips. After the queues are
            // cleared on lose, each call takes the chip it has just added.
            this.AddChipToQueue(SpawnerIndex);

            Chip chip = chipQueues[SpawnerIndex].First.Value;
            chipQueues[SpawnerIndex].RemoveFirst();

            return chip;
        }

        void SetPeriodSettings(PeriodSpawnSettings settings)
        {
            var items = settings.GetItems();
            var length = items.Count;

            periodChips = new List<PeriodSpawnChips>(length);
            for (var i = 0; i < length; i++)
            {
                var item = items[i];
                periodChips.Add(new PeriodSpawnChips
                {
                    chip = new Chip(item.ChipType, item.BonusType, ChipState.Stop, ChipBonusState.Inactive, null, null, null),
                    period = item.Period
                });
            }
        }

        public void InserSimpleGoalOnLose()
        {
            // This runs at most once, and only when the settings enable it.
            if (!goalLoseDropAdded && goalLoseDropEnabled)
            {
                for (var i = 0; i < this.chipQueues.Length; i++)
                {
                    this.chipQueues[i].Clear();
                }

                // Restarting the counter makes the goal chip arrive every goalLoseDropPeriod
                // calls, counted from now. It is appended last, so an earlier template with a
                // matching period takes precedence.
                this.globalCounter = 0;
                this.periodQueue.Clear();

                var chip = new Chip(this.GameState.SimpleGoal.ChipType, ChipBonusType.None, ChipState.Stop, ChipBonusState.Inactive, null, null, null);

                var periodChip = new PeriodSpawnChips();

                periodChip.chip = chip;
                periodChip.period = this.goalLoseDropPeriod;

                periodChips.Add(periodChip);
                goalLoseDropAdded = true;
            }
        }

        Chip FindPeriodChip(int counter)
        {
            Chip chip = null;

            bool chipFound = false;
            for (var i = 0; i < periodChips.Count && chipFound == false; i++)
            {
                var item = periodChips[i];
                // Periods of zero or less are skipped, and the first matching template in list
                // order is used.
                if (item.period > 0 && counter % item.period == 0)
                {
                    chip = item.chip.clone;
                    chipFound = true;
                }
            }

            return chip;
        }
    }
}
