/*
 * Plain per-node data for drawing gravity lines.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.Match3.View
{
  public class LineNodeView
  {
    public Vector3 position;
    public bool hasChip;
  }

  public class LineView: List<LineNodeView> {}
}
