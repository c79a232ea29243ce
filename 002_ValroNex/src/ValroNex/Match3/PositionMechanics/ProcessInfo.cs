/*
 * Carries the context of one processing step at a point: the instigating and combining chips and
 * points, booster data, damage amounts and a bit mask of process types. It works in two modes.
 * Unordered infos are tagged up front with AddProcess and finish once every tagged type has been
 * committed. Ordered infos collect committed types and finish once Chip and another type are
 * present.
 */
using System.Collections.Generic;
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.PositionMechanics
{
    public class ProcessInfo
    {
        private HashSet<ProcessType> processTypes;

        private ProcessType processMask;

        /// <summary>
        /// Private, so instances come only from Empty, NotOrdered, GetBoosterInfo or Clone, each of
        /// which sets Ordered; damages start at 1.
        /// </summary>
        private ProcessInfo()
        {
            InstigatorPoint = Point.Default;
            CombinationPoint = Point.Default;

            InstigatorChip = BaseChip.None;
            CombinationChip = BaseChip.None;

            Booster = false;
            BoosterType = BoosterType.Moves;

            Finished = false;

            processMask = ProcessType.None;

            BlockerDamage = 1;
            TileDamage = 1;
            ContainerDamage = 1;
        }

        public ProcessInfo Clone
        {
            get
            {
                // Copies every property, including the mask; chips are copied by reference.
                var instance = new ProcessInfo();

                instance.InstigatorChip = InstigatorChip;
                instance.InstigatorPoint = InstigatorPoint;

                instance.CombinationChip = CombinationChip;
                instance.CombinationPoint = CombinationPoint;

                instance.Booster = Booster;
                instance.BoosterType = BoosterType;

                instance.Ordered = Ordered;
                instance.Finished = Finished;

                instance.processMask = processMask;

                instance.BlockerDamage = BlockerDamage;
                instance.TileDamage = TileDamage;
                instance.ContainerDamage = ContainerDamage;

                return instance;
            }
        }

        public static ProcessInfo Empty
        {
            get
            {
                var instance = new ProcessInfo();
                instance.Ordered = true;
                return instance;

            }
        }

        public static ProcessInfo NotOrdered
        {
            get
            {
                var instance = new ProcessInfo();
                instance.Ordered = false;
                return instance;

            }
        }

        public static ProcessInfo GetBoosterInfo(bool ordered, BoosterType type)
        {
            var instance = new ProcessInfo();
            instance.Booster = true;
            instance.BoosterType = type;
            instance.Ordered = ordered;

            return instance;
        }

        public Point InstigatorPoint { get; set; }

        public Point CombinationPoint { get; set; }

        public BaseChip InstigatorChip { get; set; }

        public BaseChip CombinationChip { get; set; }

        public bool Booster { get; private set; }

        public BoosterType BoosterType { get; private set; }

        public int BlockerDamage { get; set; }

        public int TileDamage { get; set; }

        public int ContainerDamage { get; set; }

        /// <summary>
        /// Once true, nothing in this class sets it back to false.
        /// </summary>
        public bool Finished { get; private set; }

        public bool Ordered { get; private set; }

        public bool HasProcess(ProcessType type)
        {
            // True when any bit of type is set in the mask.
            return (this.processMask & type) != ProcessType.None;
        }

        private void AddToMask(ProcessType type)
        {
            processMask |= type;
        }

        private void AddToMask(params ProcessType[] types)
        {
            for (int i = 0; i < types.Length; i++)
                processMask |= types[i];
        }

        private void RemoveFromMask(ProcessType type)
        {
            processMask &= ~type;
        }

        private void RemoveFromMask(params ProcessType[] types)
        {
            for (int i = 0; i < types.Length; i++)
                processMask &= ~types[i];
        }

        //added tag process
        public void AddProcess(ProcessType type)
        {
            // Tagging always switches the info to unordered mode, even for an info made with
            // Empty.
            Ordered = false;
            AddToMask(type);
        }

        //added tag process
        public void AddProcess(params ProcessType[] newTypes)
        {
            Ordered = false;
            AddToMask(newTypes);
        }
        //removed tag process
        public void CommitProcess(ProcessType type)
        {
            // In ordered mode, commits add to the mask; the info is finished once the Chip flag is
            // set and the mask's integer value exceeds 1.
            if (Ordered)
            {
                AddToMask(type);
                if (HasProcess(ProcessType.Chip) && (int)processMask > 1)
                    Finished = true;
            }
            else
            {
                // In unordered mode, commits clear their bit, and the info is finished when
                // nothing remains. Example, with Tile and Blocker as separate bits: after
                // AddProcess(Tile, Blocker), committing Tile leaves Blocker pending, and
                // committing Blocker empties the mask.
                RemoveFromMask(type);
                if ((int)processMask <= 0)
                    Finished = true;
            }
        }
    }
}
