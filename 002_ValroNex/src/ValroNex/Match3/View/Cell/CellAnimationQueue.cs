/*
 * Gives the cell animations their actions on one cell object: blocker hints, animator triggers,
 * relative moves, and showing or hiding all of its sprites.
 */
using DG.Tweening;
using UnityEngine;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Cell
{
    public class CellAnimationQueue : AbstractAnimationQueue
    {
        public CellView View
        {
            // Looked up on every access, not cached.
            get { return GetComponent<CellView>(); }
        }

        public void ShowBlockerHint()
        {
            if (View.Blocker != null)
            {
                View.Blocker.ShowHint();
            }
        }

        public void HideBlockerHint()
        {
            if (View.Blocker != null)
            {
                View.Blocker.HideHint();
            }
        }

        public void Trigger(string name)
        {
            var animator = GetComponentInChildren<Animator>();
            if (animator != null)
            {
                // Does nothing when neither this object nor its children have an Animator.
                animator.SetTrigger(name);
            }
        }

        public void Move(Vector3 displacement, float duration)
        {
            // Moves by displacement relative to the current spot; because the tween is blendable,
            // overlapping moves add up instead of overriding each other.
            transform.DOBlendableLocalMoveBy(displacement, duration).SetEase(Ease.Linear);
        }

        public void SetVisible(bool visible)
        {
            // Passing true includes inactive children, so sprites on disabled objects are switched
            // too.
            foreach (var renderer in GetComponentsInChildren<SpriteRenderer>(true))
            {
                renderer.enabled = visible;
            }
        }
    }
}
