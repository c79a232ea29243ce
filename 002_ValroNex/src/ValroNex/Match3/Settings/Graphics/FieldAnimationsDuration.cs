/*
 * Holds, as a serializable set of ArrayDurations, the timing for each board-wide effect: the bonus
 * explosions and their combinations, the seekers, the flights of collected items and chips,
 * obstacle hits, gravity, the final cascade, the coin trail and the level-complete message. Being
 * [Serializable] with public fields, Unity saves it inside whatever settings object holds it, so
 * each value is edited in the inspector. The code here only stores the durations, and readers pick
 * the field for the effect they play.
 */
using ValroNex.AnimationQueue;
using System;
using UnityEngine;

namespace ValroNex.Match3.Settings.Graphics
{
    // Timings of the board-wide animations (bonus effects, flights to the goals, end of level).
    [Serializable]
    public class FieldAnimationsDuration
    {
        [Tooltip("One step of an explosion line: Before, the time per cell, After.")]
        public ArrayDurations explosion;
        public ArrayDurations lineBonus;
        public ArrayDurations bombBonus;
        public ArrayDurations bombActivatedBonus;
        public ArrayDurations boxWithSeekers;
        public ArrayDurations colorBombTentacle;
        public ArrayDurations combinationBombAndLine;
        public ArrayDurations combinationColorBombAndColorBomb;
        public ArrayDurations createCombination;
        public ArrayDurations seeker;
        public ArrayDurations dogTwoColorBombs;
        public ArrayDurations chipGoalCollected;
        public ArrayDurations hiddenObjectCollected;
        public ArrayDurations dropItemCollected;
        public ArrayDurations extraResourceCollected;
        public ArrayDurations movesChipCollected;
        public ArrayDurations moveChip;
        public ArrayDurations obstacleHit;
        public ArrayDurations triggeredExplosion;
        public ArrayDurations totalGravity;
        public ArrayDurations finalCascadeExplosion;
        public ArrayDurations coinTrail;
        public ArrayDurations levelCompleteMessage;
    }
}
