/*
 * Models an explosion that spreads along a set of points from a start and gives each point its
 * animation delays. A point k steps from the start waits Before plus k step durations. It is
 * followed by After plus the steps still left to the farthest point. Min and Max are the delays at
 * the start and at that farthest point.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Discord;
using UnityDI;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.FieldModifications
{
  public class ExplosionLine : Explosion
  {
    [DependencyAttribute]
    protected Reference<AnimationDurationSettings> settingsRef;

    private Point start;
    private IEnumerable<Point> line;
    private int length;
    private Point finish;

    public ExplosionLine(IEnumerable<Point> line, Point start)
    {
      Discord.Core.BuildUp (this);

      this.line = line;
      this.start = start;
      finish = CalculateLineLength (line, start);
      length = (finish - start).MaxLength;
    }

    /// <summary>
    /// Returns the point with the greatest MaxLength from start, keeping the first on ties; an
    /// empty line returns start.
    /// </summary>
    static Point CalculateLineLength(IEnumerable<Point> line, Point start)
    {
      var maximal = 0;
      var maximumPoint = start; 
      foreach (var item in line) {
        var delta = (item - start).MaxLength;
        if (delta > maximal) {
          maximal = delta;
          maximumPoint = item;
        }
      }
      return maximumPoint;
    }

    public Delays GetDelaysFor (Point position)
    {
      Check.True(line.Contains(position), "Explosion line {0} doesn't contains position: {1}", this.line, position);
      var durations = settingsRef.Value;
      return new Delays(
        durations.Explosion.Before + CalculateBeforeCount (position) * durations.Explosion.Duration,
        durations.Explosion.After + CalculateAfterCount (position) * durations.Explosion.Duration
      );
    }
    public Delays Min
    {
      get
      {
        return GetDelaysFor (start);
      }
    }

    public Delays Max
    {
      get
      {
        return GetDelaysFor (finish);
      }
    }

    int CalculateBeforeCount(Point position)
    {
      var delta = start - position;
      var length = delta.MaxLength;
      return length;
    }

    /// <summary>
    /// With the farthest point 3 steps out, a point 2 steps out gets 2 before-steps and 3 − 2 = 1
    /// after-step.
    /// </summary>
    int CalculateAfterCount(Point position)
    {
      var before = CalculateBeforeCount (position);
      return this.length - before;
    }
  }
}
