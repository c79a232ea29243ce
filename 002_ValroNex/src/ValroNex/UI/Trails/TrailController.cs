/*
 * Sprite trail contract; the destination is a Func, allowing moving targets.
 */
using System;
using UnityEngine;

namespace ValroNex.UI.Trails
{
    public interface TrailController
    {
        void Fire(Sprite sprite, Vector3 source, Func<Vector3> destination, float duration, Action onComplete);
    }
}
