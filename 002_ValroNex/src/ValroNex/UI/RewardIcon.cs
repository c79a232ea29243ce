/*
 * Reward icon contract: data and parent setup, flight along a path with a DOTween Ease or out
 * toward a target, and destruction.
 */
using DG.Tweening;
using UnityEngine;

namespace ValroNex.UI
{
    public interface RewardIcon
    {
        void SetData(RewardIconData data);
        void SetParent(RectTransform parent);
        void Fly(Vector3[] path, float length, Ease ease);
        void FlyOut(GameObject target);
        void Destroy();
        GameObject Target { get; set; }
    }
}
