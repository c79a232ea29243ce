/*
 * A bezier path from its parent spot to a target spot. Its first and last points stay pinned to
 * those two transforms whatever value is passed in, and any other point is written only when its
 * index lies inside the points array.
 */
using UnityEngine;
using ValroNex.Common.Bezier;

namespace ValroNex.Farm.MapObjects.Decorations.Birds
{
    public class SpotBezier : Bezier
    {
        public Spot TargetSpot { get { return target; } }
        [SerializeField] Spot target;


        public override void ChangePoint(int index, Vector3 value)
        {
            if (index == 0)
            {
                this.points[index] = transform.parent.position;
            }
            else if (index == 3)
            {
                this.points[index] = target.transform.position;
            }
            else if (points.Length > index)
            {
                this.points[index] = value;
            }
        }
    }
}
