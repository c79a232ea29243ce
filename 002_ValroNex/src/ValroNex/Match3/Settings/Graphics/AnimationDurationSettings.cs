/*
 * An injectable asset from the match3/base bundle holding every match-3 timing. Simple values are
 * plain floats on the asset, while most timings are Duration values kept in four nested groups:
 * chip, cell, field and boosters. Flat read-only properties expose them, so callers read a timing
 * by name without knowing its group. Moving a field to another group only changes its getter, not
 * the code that reads it.
 */
using Discord;
using UnityEngine;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.Settings.Graphics
{
    // All match-3 timings, by group; the factories, modifications and panels read them by name.
    [InjectableAsset(InjectableScope.ProjectLifetimeSingle, "View/AnimationDurationSettings", AssetBundle = "match3/base")]
    public class AnimationDurationSettings : BaseScriptableObject
    {
        [Tooltip("Game loop ticks in a second: chip timers count ticks.")]
        [SerializeField] private float ticksPerSecond = 10f;
        [Tooltip("Seconds between the first and the second blast of a bomb.")]
        [SerializeField] private float aoeStage2Delay;
        /// <summary>
        /// The groups are created here, so a fresh asset never holds a null group and the getters
        /// below can read from them directly.
        /// </summary>
        [SerializeField] private ChipAnimationsDuration chip = new ChipAnimationsDuration();
        [SerializeField] private CellAnimationsDuration cell = new CellAnimationsDuration();
        [SerializeField] private FieldAnimationsDuration fieldAnimations = new FieldAnimationsDuration();
        [SerializeField] private BoosterAnimationDurations boosters = new BoosterAnimationDurations();
        /// <summary>
        /// Dog and UI timings are plain floats stored directly on the asset, not in a group.
        /// </summary>
        [Header("Dog")]
        [SerializeField] private float dogJumpDuration;
        [SerializeField] private float dogWinkingDuration;
        [Header("UI")]
        [SerializeField] private float shufflePhraseShow;
        [SerializeField] private float coinsPanelAppearance;

        /// <summary>
        /// Tick rate for chip timers; at the default of 10, a 30-tick timer spans 3 seconds.
        /// </summary>
        public float TicksPerSecond { get { return ticksPerSecond; } }
        public float AoeStage2Delay { get { return aoeStage2Delay; } }
        public float DogJumpDuration { get { return dogJumpDuration; } }
        public float DogWinkingDuration { get { return dogWinkingDuration; } }
        public float ShufflePhraseShow { get { return shufflePhraseShow; } }
        public float CoinsPanelAppearance { get { return coinsPanelAppearance; } }
        /// <summary>
        /// The only plain float taken from a group; SpawnPassiveBooster and
        /// PassiveBoosterSpawnDelay in the same group are Duration values.
        /// </summary>
        public float PassiveBoosterSpawn { get { return boosters.passiveBoosterSpawn; } }

        /// <summary>
        /// Chip group: swapping, falling, moving, dismissal and reactions of a single chip. Fall
        /// reads the fallOneCell entry.
        /// </summary>
        public Duration Swap { get { return chip.swap; } }
        public Duration Fall { get { return chip.fallOneCell; } }
        public Duration FallThroughTeleport { get { return chip.fallThroughTeleport; } }
        public Duration FallFinishing { get { return chip.fallFinishing; } }
        public Duration MoveOnRoad { get { return chip.moveOnRoad; } }
        public Duration MoveTornEdge { get { return chip.moveTornEdge; } }
        public Duration Dismiss { get { return chip.dismiss; } }
        public Duration DismissGoal { get { return chip.dismissGoal; } }
        public Duration PutTogether { get { return chip.putTogether; } }
        public Duration Shuffle { get { return chip.shuffle; } }
        public Duration UpdateChip { get { return chip.updateChip; } }
        public Duration RadialShake { get { return chip.radialShake; } }
        public Duration ExplosionWave { get { return chip.explosionWave; } }
        public Duration JumpOutFromField { get { return chip.jumpOutFromField; } }
        public Duration NegativeReaction { get { return chip.negativeReaction; } }
        public Duration ColorBombActivated { get { return chip.colorBombActivated; } }
        public Duration BonusPending { get { return chip.bonusPending; } }

        /// <summary>
        /// Cell group: changes to what a cell holds, such as crash tiles, blockers, containers and
        /// lilies.
        /// </summary>
        public Duration LightOut { get { return cell.lightOut; } }
        public Duration BreakCrashTile { get { return cell.breakCrashTile; } }
        public Duration BreakBlocker { get { return cell.breakBlocker; } }
        public Duration UpdateContainer { get { return cell.updateContainer; } }
        public Duration FallChipOnLily { get { return cell.fallChipOnLily; } }
        public Duration BlockerSpawn { get { return cell.blockerSpawn; } }

        /// <summary>
        /// Field group: bonus blasts, combinations, collection effects, gravity and the
        /// end-of-level message.
        /// </summary>
        public Duration Explosion { get { return fieldAnimations.explosion; } }
        public Duration LineBonus { get { return fieldAnimations.lineBonus; } }
        public Duration BombBonus { get { return fieldAnimations.bombBonus; } }
        public Duration BombActivatedBonus { get { return fieldAnimations.bombActivatedBonus; } }
        public Duration BoxWithSeekers { get { return fieldAnimations.boxWithSeekers; } }
        public Duration ColorBombTentacle { get { return fieldAnimations.colorBombTentacle; } }
        public Duration CombinationBombAndLine { get { return fieldAnimations.combinationBombAndLine; } }
        public Duration CombinationColorBombAndColorBomb { get { return fieldAnimations.combinationColorBombAndColorBomb; } }
        public Duration CreateCombination { get { return fieldAnimations.createCombination; } }
        public Duration Seeker { get { return fieldAnimations.seeker; } }
        public Duration DogTwoColorBombs { get { return fieldAnimations.dogTwoColorBombs; } }
        public Duration ChipGoalCollected { get { return fieldAnimations.chipGoalCollected; } }
        public Duration HiddenObjectCollected { get { return fieldAnimations.hiddenObjectCollected; } }
        public Duration DropItemCollected { get { return fieldAnimations.dropItemCollected; } }
        public Duration ExtraResourceCollected { get { return fieldAnimations.extraResourceCollected; } }
        public Duration MovesChipCollected { get { return fieldAnimations.movesChipCollected; } }
        public Duration MoveChip { get { return fieldAnimations.moveChip; } }
        public Duration ObstacleHit { get { return fieldAnimations.obstacleHit; } }
        public Duration TriggeredExplosion { get { return fieldAnimations.triggeredExplosion; } }
        public Duration TotalGravity { get { return fieldAnimations.totalGravity; } }
        public Duration FinalCascadeExplosion { get { return fieldAnimations.finalCascadeExplosion; } }
        public Duration CoinTrail { get { return fieldAnimations.coinTrail; } }
        public Duration LevelCompleteMessage { get { return fieldAnimations.levelCompleteMessage; } }

        /// <summary>
        /// Booster group; the property names add a Booster suffix that the field names lack.
        /// </summary>
        public Duration ShovelDeleteChipBooster { get { return boosters.shovelDeleteChip; } }
        public Duration DiggingSwapChipsBooster { get { return boosters.diggingSwapChips; } }
        public Duration DropColorBombBooster { get { return boosters.dropColorBomb; } }
        public Duration SpawnPassiveBooster { get { return boosters.spawnPassiveBooster; } }
        public Duration PassiveBoosterSpawnDelay { get { return boosters.passiveBoosterSpawnDelay; } }
    }
}
