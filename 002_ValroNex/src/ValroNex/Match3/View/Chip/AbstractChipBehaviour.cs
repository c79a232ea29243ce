/*
 * Base for chip parts that use a sprite and an Animator. The sprite's starting sorting order is
 * read once in Awake, and every order change is worked out from it. The object-pool hooks switch
 * the Animator off when the object is pooled, and switch it back on and rebind it when the object
 * is reused. Subclasses supply Initialize to set themselves up from a chip.
 */
using Discord;
using ValroNex.GameObjectPooling;
using ValroNex.Match3.Settings.Graphics;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public abstract class AbstractChipBehaviour : BaseMonoBehaviour, ChipComponent, ChipAnimator, PooledObject
    {
        [Dependency] protected Reference<ChipSettings> chipSettings;

        [GetComponent(ComponentLocation.Self)] 
        protected Animator animator;

        [SerializeField] protected SpriteRenderer spriteRenderer;
        private string defaultSortingLayer;
        /// <summary>
        /// Read in Awake, and every order method adds to it, so calls never stack. With a default
        /// of 5, MoveUpOrderInLayer gives 15 however often it runs, MoveDownOrderInLayer gives -5
        /// and SetOrderInLayer(3) gives 8.
        /// </summary>
        protected int defaultSortingOrder;
        protected const int sortingOrderShift = 10;

        protected virtual void Awake()
        {
            BuildUp();

            defaultSortingLayer = spriteRenderer.sortingLayerName;
            defaultSortingOrder = spriteRenderer.sortingOrder;
        }

        public virtual bool Active
        {
            get { return true; }
        }

        public Animator Animator
        {
            get { return animator; }
        }

        public virtual void SetOrderInLayer(int value)
        {
            spriteRenderer.sortingOrder = defaultSortingOrder + value;
        }

        public virtual void MoveUpOrderInLayer()
        {
            spriteRenderer.sortingOrder = defaultSortingOrder + sortingOrderShift;
        }

        public virtual void MoveDownOrderInLayer()
        {
            spriteRenderer.sortingOrder = defaultSortingOrder - sortingOrderShift;
        }

        public virtual void RestoreOrderInLayer()
        {
            spriteRenderer.sortingOrder = defaultSortingOrder;
        }

        public virtual void OnGetFromObjectPool()
        {
            Animator.enabled = true;
            Animator.Rebind();
        }

        public virtual void OnPutIntoObjectPool()
        {
            Animator.enabled = false;
        }

        public abstract void Initialize(BaseChip chip);
    }
}
