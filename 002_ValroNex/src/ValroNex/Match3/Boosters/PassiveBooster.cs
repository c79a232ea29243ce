/*
 * Base for boosters that spawn bonus chips at given points. Process stores the launch counters and
 * spawn points, then CreateBonuses turns each point into a CreatePassiveBooster modification, adds
 * delays and applies it. Subclasses set the count and the chip and bonus kinds in their
 * constructors, or override the getters.
 */
using System.Collections.Generic;
using ValroNex.Match3.FieldModifications;
using UnityDI;
using Discord;
using UnityEngine;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.Boosters
{
    public abstract class PassiveBooster
    {
        [Dependency]
        protected Reference<ModificationsStore> modificationsRef;
        [Dependency]
        protected Reference<AnimationDurationSettings> settingsRef;

        protected int count;
        protected ChipType chipType;
        protected ChipBonusType bonusType;
        protected Info.BoosterType boosterType;

        /// <summary>
        /// Counters for numbered launches within one Process call: animalsToLaunch counts down,
        /// animalsLaunched counts up from zero, and animalsAlreadyLaunched is the starting offset.
        /// </summary>
        protected int animalsToLaunch;
        protected int animalsLaunched;
        protected int animalsAlreadyLaunched;
        protected int boostersToCreate;
        protected List<Point> spawnPoints;

        protected readonly List<Point> points = new List<Point>();

        public PassiveBooster()
        {
            Discord.Core.BuildUp(this);
        }

        protected Modifications modifications
        {
            get
            {
                return modificationsRef.Value;
            }
        }

        public int GetBoosterCount()
        {
            return count;
        }

        protected virtual ChipBonusType GetBonusType()
        {
            return bonusType;
        }

        protected bool HasCustomChipType()
        {
            return chipType != ChipType.None;
        }

        protected virtual ChipType GetChipType()
        {
            return chipType;
        }

        protected virtual Info.BoosterType GetBoosterType()
        {
            return boosterType;
        }

        public void Process(Field field, List<Point> points, int animalsToLaunch, int animalsAlreadyLaunched, int boostersToCreate)
        {
            // Keeps the caller's list itself, not a copy.
            spawnPoints = points;

            // Reset on every call, so numbering starts again from animalsAlreadyLaunched.
            animalsLaunched = 0;
            this.animalsToLaunch = animalsToLaunch;
            this.animalsAlreadyLaunched = animalsAlreadyLaunched;
            this.boostersToCreate = boostersToCreate;

            CreateBonuses(field, spawnPoints);
        }

        protected virtual void CreateBonuses(Field field, List<Point> spawnPoints)
        {
            for (int i = 0; i < spawnPoints.Count; i++)
            {
                var modification = SpawnBonus(field, spawnPoints[i]);
                var settings = settingsRef.Value;
                // Each modification gets two delays: the spawn duration, then the per-booster
                // spawn delay multiplied by boostersToCreate. With 3 boosters, for example, the
                // second delay is three times the setting.
                modification.AddDelayBefore(settings.SpawnPassiveBooster.Duration, 1);
                modification.AddDelayBefore(settings.PassiveBoosterSpawnDelay.Duration * boostersToCreate, 1);

                modifications.Modify(modification, field);
            }
        }

        protected virtual FieldModification SpawnBonus(Field field, Point position)
        {
            // A preset chip type takes priority; otherwise the type comes from the chip already at
            // that point.
            ChipType type = HasCustomChipType() ? GetChipType() : GetFieldChipType(field, position);

            
            var bonusType = GetBonusType();

            

            var chip = new BaseChip(type, bonusType);

            // The first animalsToLaunch spawns get consecutive numbers and the rest get -1.
            // Example: with 2 to launch, 3 already launched and three points, the numbers are 3, 4
            // and -1.
            int launchNumber = -1;
            if (animalsToLaunch > 0)
            {
                animalsToLaunch--;
                launchNumber = animalsAlreadyLaunched + animalsLaunched;
                animalsLaunched++;
            }
            FieldModification modification = new CreatePassiveBooster(position, chip, GetBoosterType(), launchNumber, boostersToCreate);
            return modification;
        }

        protected ChipType GetFieldChipType(Field field, Point position)
        {
            // Keeps the existing chip's type when it is a simple chip; otherwise uses the field's
            // spawn chip type.
            ChipType result = field.Chips[position].Type;

            if (!result.IsSimpleChip())
            {
                result = field.GetSpawnChip().Type;
            }

            return result;
        }
    }
}
