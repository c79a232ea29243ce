/*
 * Handles containers. A hit on an uncharged container charges it. A hit on a charged one pushes it
 * and sends up to four goal-type chips onto eligible cells. Spawned chips take the current simple
 * goal's chip type. A prototype is built after injection and rebuilt whenever that goal type
 * changes. The mechanic spreads to neighbours only on non-bonus, non-booster hits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.Match3.FieldModifications;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.PositionMechanics
{
    public class ContainerMechanic : SpreadMechanic
    {
        /// <summary>
        /// Upper bound on chips per push. If fewer cells are eligible, only that many are spawned.
        /// </summary>
        private const int DefaultSpawnCount = 4;

        [Dependency]
        protected Reference<GameState> gameState;

        protected BaseChip prototypeChip;

        private GameState GameState { get { return gameState.Value; } }

        public ContainerMechanic(AddModification addModification) : base(addModification)
        {
            // Must run before the next line, which reads the injected gameState through GameState.
            Core.BuildUp(this);
            this.prototypeChip = new BaseChip(GameState.SimpleGoal.ChipType, ChipBonusType.None);
        }

        protected override bool NeedProcess(Field field, Point position, ProcessInfo info)
        {
            return ShouldProcess(field, position, info) && field.Cells[position].HasContainer;
        }

        protected override ProcessType TypeToProcess
        {
            get
            {
                return ProcessType.Container;
            }
        }

        protected override void Process(Field field, Point position, ProcessInfo info, int? chipsRemoved = null)
        {
            info.CommitProcess(TypeToProcess);

            // Charging and pushing are exclusive per hit, so a fresh container needs two separate
            // hits before it spawns anything.
            if (!field.Cells[position].IsContainerCharged)
                ChargeContainer(field, position);
            else
            {
                PushContainer(field, position);
                SpawnChipsFromContainer(field, position);
            }
        }

        protected void ChargeContainer(Field field, Point position)
        {
            FieldModification module = new ContainerCharge(position);
            AddModification(module, field);
        }

        protected void PushContainer(Field field, Point position)
        {
            FieldModification module = new ContainerPush(position);
            AddModification(module, field);
        }

        protected void SpawnChipsFromContainer(Field field, Point position)
        {
            // The goal chip type can change after construction, so the prototype is refreshed
            // before it is used.
            if (prototypeChip.Type != GameState.SimpleGoal.ChipType)
                prototypeChip = new BaseChip(GameState.SimpleGoal.ChipType, ChipBonusType.None);

            List<Point> possibleLocations = new List<Point>();
            field.ForEach((location, chip, cell) =>
            {
                if (CanSpawnChip(field, location))
                    possibleLocations.Add(location);
            });

            // For example, ten eligible cells give four spawns, two give two, and none gives no
            // spawn.
            int spawnCount = Math.Min(DefaultSpawnCount, possibleLocations.Count);
            for (int i = 0; i < spawnCount; i++)
            {
                // The maximum is exclusive for integers. Removing the pick means no cell is chosen
                // twice.
                int pickIndex = UnityEngine.Random.Range(0, possibleLocations.Count);
                Point point = possibleLocations[pickIndex];
                possibleLocations.RemoveAt(pickIndex);
                // Keeps the target chip's bonus type, which CanSpawnChip has already limited to
                // None.
                BaseChip baseChip = new BaseChip(prototypeChip.Type, field.Chips[point].BonusType);

                ContainerSpawn module = new ContainerSpawn(baseChip, position, point);
                AddModification(module, field);
            }
        }

        /// <summary>
        /// A cell is eligible when its chip differs from the goal type, is not a bonus chip type,
        /// has no bonus and is in an allowed state. The cell must also be playable and hold no
        /// blocker or container.
        /// </summary>
        protected bool CanSpawnChip(Field field, Point position)
        {
            Chip chip = field.Chips[position];
            Cell cell = field.Cells[position];

            bool type = chip.Type != prototypeChip.Type && chip.Type.IsBonusType() == false;
            bool hole = cell.IsFieldish && !(cell.HasBlocker || cell.HasContainer);
            bool bonus = chip.BonusType == ChipBonusType.None;
            bool allow = chip.IsAllowState;
            return type && hole && bonus && allow;
        }

        protected override bool ShouldSpread(Field field, Point position, ProcessInfo info)
        {
            return info.InstigatorChip.BonusType == ChipBonusType.None && !info.Booster;
        }
    }
}
