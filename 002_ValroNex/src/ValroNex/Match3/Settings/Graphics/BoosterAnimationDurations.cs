/*
 * Groups booster animation timings into one serializable Unity object; code that plays these
 * animations reads its public fields directly, and Unity serializes public fields even without
 * SerializeField.
 */
using ValroNex.AnimationQueue;
using System;
using UnityEngine;
namespace ValroNex.Match3.Settings.Graphics
{
  [Serializable]
  public class BoosterAnimationDurations
  {
    [Tooltip("Задержка после показа информации о целях (см. префаб LevelInfo), по истечению которой начинается спаун пассивных бустеров")]
    [SerializeField]
    public float passiveBoosterSpawn;
    /// <summary>
    /// Each timing table below carries its own ArrayLength value, ranging from 1 to 5.
    /// </summary>
    [SerializeField]
    [ArrayLength(4)]
    public ArrayDurations shovelDeleteChip;
    [SerializeField]
    [ArrayLength(5)]
    public ArrayDurations diggingSwapChips;
    [SerializeField]
    [ArrayLength(3)]
    public ArrayDurations dropColorBomb;
    [SerializeField]
    [ArrayLength(3)]
    public ArrayDurations spawnPassiveBooster;
    [SerializeField]
    [ArrayLength(1)]
    public ArrayDurations passiveBoosterSpawnDelay;
  }
}
