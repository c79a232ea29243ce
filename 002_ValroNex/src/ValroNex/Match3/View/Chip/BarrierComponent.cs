/*
 * Barrier view that is set from a barrier, hit with the updated barrier, reset, and told when a
 * fall starts and finishes.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public interface BarrierComponent
    {
        void Init(Barrier barrier);
        void Hit(Barrier newBarrier);
        void Reset();

        void StartFall();
        void FinishFall();

        GameObject gameObject { get; }
    }
}
