/*
 * Collects timing values for chip animations, including swaps, falls, movement along roads,
 * dismissal, bonus creation, shuffling and board reactions, in one serializable object edited in
 * the Unity inspector. Fields mix three duration types: ArrayDurations, mostly with an
 * ArrayLength; SingleDuration for one value; and DurationWithBeforeAndAfter, whose tooltips split
 * the time into before, duration and after phases.
 */
using ValroNex.AnimationQueue;
using System;
using UnityEngine;
namespace ValroNex.Match3.Settings.Graphics
{
  [Serializable]
  public class ChipAnimationsDuration
  {
    [Tooltip("Анимация свайпа. Используется как для правильного свайпа, так и для неправильного.\r\n- Before: Задержка перед запуском анимации\r\n- Duration: Время движения чпоньки от стартовой позиции до центра\r\n- After: Время движения фишки от центра до конечной позиции (равное Duration) + задержка после анимации")]
    [SerializeField]
    [ArrayLength(2)]
    public ArrayDurations swap;
    /// <summary>
    /// fallOneCell and fallFinishing are the only fields here of type SingleDuration.
    /// </summary>
    [Tooltip("Длительность падения на одну клетку. Работает также для падения из портала, падния в портал и падения по диагонали.")]
    [SerializeField]
    public SingleDuration fallOneCell;
    [Tooltip("Длительность падения через телепорт.\r\n- 1: длятельность падения в телепорт;\r\n- 2: длительность падения из телепорта.\r\n")]
    [SerializeField]
    [ArrayLength(2)]
    public ArrayDurations fallThroughTeleport;
    [Tooltip("Завершение падения фишки.")]
    [SerializeField]
    public SingleDuration fallFinishing;
    /// <summary>
    /// Unlike most ArrayDurations fields, DurationWithBeforeAndAfter fields such as this one carry
    /// no ArrayLength attribute.
    /// </summary>
    [Tooltip("Анимация движения частицы по дороге\r\n- Before: Время перед запуском анимации.\r\n- Duration: Длительность перемещения")]
    [SerializeField]
    public DurationWithBeforeAndAfter moveOnRoad;
    /// <summary>
    /// Entries are indexed from 0 in this tooltip, but from 1 in the tooltips of
    /// fallThroughTeleport and shuffle.
    /// </summary>
    [Tooltip("Анимация движения фишки по дороге через оборванный край.\r\n- 0: Задержка перед тем, как фишка скроется\r\n- 1: Задержка перед появление фишки\r\n- 2: Остаточное время движения фишки.")]
    [SerializeField]
    [ArrayLength(3)]
    public ArrayDurations moveTornEdge;
    [Tooltip("Анимация простой смерти фишки в результате матча или каскада")]
    [SerializeField]
    [ArrayLength(2)]
    public ArrayDurations dismiss;
    [Tooltip("Анимация смерти фишки - цели уровня")]
    [SerializeField]
    [ArrayLength(1)]
    public ArrayDurations dismissGoal;
    [Tooltip("Анимация собирания фишек в кучу во время сбора бонуса.\r\n- Before: Время перед запуском анимации.\r\n- Duration: Время движения фишек в точку сбора\r\n- After: Через это время геймобъект фишки будет уничтожен.")]
    [SerializeField]
    public DurationWithBeforeAndAfter putTogether;
    [Tooltip("Анимация перемешивания.\r\n- 1: Задержка перед началом анимации (должен соответствовать первому элементу ShufflePhrase).\r\n- 2: Длительность анимации перемешивания.\r\n- 3: Время движения фишек")]
    [SerializeField]
    [ArrayLength(3)]
    public ArrayDurations shuffle;
    /// <summary>
    /// updateChip shares the DurationWithBeforeAndAfter type with moveOnRoad, putTogether,
    /// radialShake and explosionWave.
    /// </summary>
    [Tooltip("Анимация создания бонуса.\r\n- Before: Время перед запуском анимации.\r\n- Duration: Длительность анимации в аниматоре\r\n- After: Задерка после анимации.")]
    [SerializeField]
    public DurationWithBeforeAndAfter updateChip;
    [Tooltip("Анимация реакции фишек на свайп.\r\n- Before: Время перед запуском анимации.\r\n- Duration: Длительность движения чпонек")]
    [SerializeField]
    public DurationWithBeforeAndAfter radialShake;
    [Tooltip("Анимация реакции фишек на взрыв бомбы. Сила реакции зависит от дальности до эпицентра (пока регулируется в другом месте).\r\n- Before: Время перед запуском анимации.\r\n- Duration: Длительность движения фишек")]
    [SerializeField]
    public DurationWithBeforeAndAfter explosionWave;
    /// <summary>
    /// Per the tooltip, the single entry covers the whole upward and downward movement, half up and
    /// half down; for example, a value of 1.0 gives 0.5 up and 0.5 down.
    /// </summary>
    [Tooltip("Анимация выпрыгивания фишек из поля в конце игры.\r\n- Анимация в аниматоре запускается сразу же.\r\n- Duration: Общее время движения фишек далеко за экран. Важно, что половину этого движения фишки движутся вверх, остальное время -- вниз. Но оба движения запускаются автоматически, но с кривыми разной крутизны.")]
    [SerializeField]
    [ArrayLength(1)]
    public ArrayDurations jumpOutFromField;
    /// <summary>
    /// This is the only tooltip in this class written in English.
    /// </summary>
    [SerializeField]
    [ArrayLength(1)]
    [Tooltip("Negative reaction to any action")]
    public ArrayDurations negativeReaction;
    /// <summary>
    /// colorBombActivated and bonusPending are the only ArrayDurations fields here with neither an
    /// ArrayLength nor a Tooltip attribute.
    /// </summary>
    [SerializeField]
    public ArrayDurations colorBombActivated;
    [SerializeField]
    public ArrayDurations bonusPending;
  }
}
