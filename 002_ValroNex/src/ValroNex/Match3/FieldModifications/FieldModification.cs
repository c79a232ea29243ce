/*
 * Base for field changes. By default, Modify applies the model change in UpdateField and then the
 * view change in Animate; subclasses override whichever step they need. Before and After
 * accumulate through AddDelayBefore, AddDelayAfter or a predecessor's BequeathDelays. AddDelays
 * folds them into each animation Duration it receives. Collaborators are settable properties this
 * class only reads, and Notify logs the type name with a subclass message as a warning.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

using Discord;
using ValroNex.AnimationQueue;
using ValroNex.Audio;
using ValroNex.Match3;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;
using ValroNex.Match3.View.UI;
using ValroNex.Match3.Animal;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.FieldModifications
{
  public abstract class FieldModification : ModificationParent
  {
    public LogSettings logSettings;

    public Field Field { get; set; }
    public ViewController viewController { get; set; }
    public GoalController goalController { get; set; }
    public AudioManager audioManager { get; set; }
    public Match3Animal Animal { get; set; }
    public GameState GameState { get; set; }

    public float Before { get; private set; }
    public float After { get; private set; }

    protected FieldModification()
    {
    }

    public Match3GameController GameController { get; set; }
    public Match3UIController uiController { get; set; }
    public AnimationDurationSettings durations { get; set; }

    public void DismissChip(Point position)
    {
      Field.Chips [position].State = ChipState.Dismiss;
      // DismissEnd is set by the callback registered for iteration 0 of the dismiss animation.
      viewController.DismissChip (position, AddDelays).OnIteration (0, () => Field.Chips [position].State = ChipState.DismissEnd);
    }

    public virtual void Modify(Field field, PositionMechanics.PositionMechanicsBox mechanics)
    {
      // Model first, view second, so Animate sees the field already updated.
      UpdateField (mechanics, field);
      Animate (viewController);
    }

    public virtual void UpdateField (PositionMechanics.PositionMechanicsBox mechanic, Field field)
    {
    }

    public virtual void Animate(ViewController view)
    {      
    }

    public virtual Duration AddDelays(Duration time)
    {
      // Adds this modification's delays to both ends and keeps the durations. For example, time
      // Before 0.2 and After 0 with Before 0.5 and After 0.1 gives 0.7 and 0.1.
      return new RuntimeDuration(time.Before + Before, time.Durations, time.After + After);
    }

    /// <summary>
    /// Used for animations chained inside a callback, so these delays are not applied a second
    /// time.
    /// </summary>
    protected   Duration IgnoreDelays(Duration time)
    {
      return time;
    }

    /// <summary>
    /// Adds tick times count, so AddDelayBefore(0.1f, 3) adds 0.3; it returns this for chaining.
    /// </summary>
    public FieldModification AddDelayBefore(float tick, int count = 1)
    {
      Before += tick * count;
      return this;
    }

    public FieldModification AddDelayAfter(float tick, int count = 1)
    {
      After += tick * count;
      return this;
    }

    /// <summary>
    /// Adds rather than replaces, so the successor keeps its own delays plus these.
    /// </summary>
    public virtual void BequeathDelays(FieldModification successor)
    {
      successor.Before += Before;
      successor.After += After;
    }

    public void Notify()
    {
      LogNotification ();
    }

    private void LogNotification()
    {
      // Stack traces for warnings are turned off only while this message is logged, then the
      // previous setting is restored.
      var oldStackTrace = Application.GetStackTraceLogType (LogType.Warning);
      Application.SetStackTraceLogType (LogType.Warning, StackTraceLogType.None);
 
      Log.Warning ("[FIELD MOD] {0}\n{1}", GetTypeName (), GetNotifyMessage ());

      Application.SetStackTraceLogType (LogType.Warning, oldStackTrace);
    }

    private string GetTypeName()
    {
      return GetType ().Name;
    }

    protected virtual string GetNotifyMessage()
    {
      return string.Empty;
    }

    protected string GetChipInfo(Point point)
    {
      var chip = Field.Chips [point].BaseChip;
      return GetChipInfo (point, chip);
    }

    protected string GetChipInfo(Point point, BaseChip chip)
    {
      return string.Format (logSettings.GetFormat("chipPoint"), point, chip);
    }

    protected string GetBetweenInfo(Point one, Point two)
    {
      return string.Format (logSettings.GetFormat("between"), GetChipInfo (one), GetChipInfo (two));
    }

    /// <summary>
    /// Every entry ends with a comma and a space, the last one included.
    /// </summary>
    protected string GetManyPointsInfo(IEnumerable<Point> Points)
    {
      StringBuilder sb = new StringBuilder ();
      foreach (var item in Points) {
        sb.Append(string.Format("{0}, ", GetChipInfo(item)));
      }
      return sb.ToString ();
    }
  }
}
