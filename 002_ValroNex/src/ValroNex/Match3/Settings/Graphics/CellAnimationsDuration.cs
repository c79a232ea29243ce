/*
 * Holds the timings of cell-level animations such as highlighting, tile and blocker breaking,
 * container charging and spawning, as serializable Unity fields with tooltips for the inspector.
 */
using ValroNex.AnimationQueue;
using System;
using UnityEngine;
namespace ValroNex.Match3.Settings.Graphics
{
  [Serializable]
  public class CellAnimationsDuration
  {
    [Tooltip("Анимация засветки ячейки.")]
    [SerializeField]
    [ArrayLength(1)]
    public ArrayDurations lightOut;
    /// <summary>
    /// This field and breakBlocker are the only ones here declared with ArrayLength 2; every other
    /// field in this class uses 1.
    /// </summary>
    [Tooltip("Анимация разлома крэшТайла.")]
    [SerializeField]
    [ArrayLength(2)]
    public ArrayDurations breakCrashTile;
    [Tooltip("Анимация разлома блокера.")]
    [SerializeField]
    [ArrayLength(2)]
    public ArrayDurations breakBlocker;
    [Tooltip("Анимация зарядки контейнера(бочки)")]
    [SerializeField]
    [ArrayLength(1)]
    public ArrayDurations updateContainer;
    [Tooltip("Анимация при падении фишки на лилию")]
    [SerializeField]
    [ArrayLength(1)]
    public ArrayDurations fallChipOnLily;
    [Tooltip("Анимация создания ячейки шоколада")]
    [SerializeField]
    [ArrayLength(1)]
    public ArrayDurations blockerSpawn;
  }
}
