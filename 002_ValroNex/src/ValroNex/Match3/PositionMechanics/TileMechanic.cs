/*
 * Damages crash tiles. Any cell with a tile passes NeedProcess; Process adds a DecrementCrashTile
 * using the info's tile damage and reports a broken tile to daily quests.
 */
using ValroNex.DailyQuests;
using ValroNex.Match3.FieldModifications;
using UnityDI;

namespace ValroNex.Match3.PositionMechanics
{
    public class TileMechanic : AbstractPositionMechanic
    {
        [Dependency] protected DailyQuestController dailyQuestController;

        public TileMechanic(AddModification addModification) : base(addModification)
        {
            Discord.Core.BuildUp(this);
        }

        protected override bool NeedProcess(Field activeField, Point position, ProcessInfo info)
        {
            return ShouldProcess(activeField, position, info) && activeField.Cells[position].HasTile;
        }

        protected override ProcessType TypeToProcess
        {
            get
            {
                return ProcessType.Tile;
            }
        }

        protected override void Process(Field field, Point point, ProcessInfo info, int? chipsRemoved = null)
        {
            var tile = field.Cells[point].CrashTile;

            var damage = info.TileDamage;

            // Decided from the value before the decrement is added. Value 1 with damage 1 gives 0,
            // so the tile is broken; value 2 with damage 1 does not break it.
            var tileBroken = tile.Value - damage <= 0;

            var decrement = new DecrementCrashTile(point, damage);
            info.CommitProcess(TypeToProcess);
            AddModification(decrement, field);
            if (tileBroken)
            {
                // Reported only for the hit that takes the tile to zero or below.
                dailyQuestController.NotifyEventHappened(DailyQuestEvent.BreakGrassTile, null);
            }

            
        }
    }
}
