/*
 * A Portal whose Type reports In instead of Out; position, direction and visibility come from
 * Portal.
 */
using UnityEngine;

namespace ValroNex.Match3
{
    [System.Serializable]
    public class Spawn : Portal
    {
        public Spawn()
        {

        }

        public Spawn(Point position, Direction direction, bool visible) : base(position, direction, visible)
        {

        }

        public override PortalType Type => PortalType.In;
    }
}
