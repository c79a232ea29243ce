/*
 * Root view of a chip on the field. Init and InitBarrier pass the chip or barrier to every
 * matching child component, inactive ones included, and then to the ChipAnimationQueue on the same
 * object, which RequireComponent ensures is there. Position is a plain stored field that other
 * code reads back, as UpdateChip does when it re-initializes the view in place.
 */
using UnityEngine;
using ValroNex.GameObjectPooling;

namespace ValroNex.Match3.View.Chip
{
    [RequireComponent(typeof(ChipAnimationQueue))]
    public class ChipViewBehaviour : BaseMonoBehaviour, ChipView, PooledObject
    {
        [GetComponent(ComponentLocation.Self)]
        protected ChipAnimationQueue animationQueue;

        [SerializeField] private SpriteRenderer hightLight;
        [GetComponentInChildren(ChildName = "Container")] protected Transform container;

        private Point position;

        public ChipAnimationQueue AnimationQueue
        {
            get { return animationQueue; }
        }

        public Point Position
        {
            get { return position; }
            set { position = value; }
        }

        protected virtual void Awake()
        {
            BuildUp();
        }

        public virtual void Init(BaseChip chip, Point position, bool inWater)
        {
            var components = GetComponentsInChildren<ChipComponent>(true);
            foreach (var component in components)
            {
                component.Initialize(chip);
            }

            // Runs after the child components, so they are set up for the new chip before the
            // queue is.
            animationQueue.Initialize(chip, inWater);
        }

        public virtual void Deinitialize()
        {
        }

        public void HighLight(bool state)
        {
            hightLight.enabled = state;
        }

        public virtual void OnGetFromObjectPool()
        {
        }

        /// <summary>
        /// Turning the highlight off here keeps a reused chip from showing up highlighted.
        /// </summary>
        public virtual void OnPutIntoObjectPool()
        {
            HighLight(false);
        }

        public virtual void InitBarrier(Barrier barrier)
        {
            var barrierComponents = GetComponentsInChildren<BarrierComponent>(true);
            foreach (var component in barrierComponents)
            {
                component.Init(barrier);
            }

            animationQueue.InitBarrier();
        }

        public void SetActive(bool newActive)
        {
            // Hides only the child named Container; this object and its components stay active.
            container.gameObject.SetActive(newActive);
        }

        GameObject ChipView.gameObject
        {
            get { return gameObject; }
        }

        Transform ChipView.transform
        {
            get { return transform; }
        }
    }
}
