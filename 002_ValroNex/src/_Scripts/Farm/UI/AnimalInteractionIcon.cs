/*
 * A draggable icon for an animal interaction that reports its drag life cycle through delegate
 * fields. Starting a drag raises PointDown and then DragStarted, stops any highlight tween and
 * plays the particles. While dragging, the icon follows the pointer 100 pixels above it, projected
 * onto the parent rect's plane through the main camera, and Drag is raised. Ending a drag raises
 * DragFinished with the event data and stops the particles. InteractionComplete raises PointUp
 * with a return duration and tweens the icon back to anchored position zero. Separately, a 3D
 * object scales in or out, and the flat graphics turn clear while it shows and white while it
 * hides.
 */
namespace ValroNex.Farm.UI
{
    using System;
    using DG.Tweening;
    using Discord;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class AnimalInteractionIcon : BaseMonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private GameObject object3d;

        [SerializeField]
        private ParticleSystem particles;

        [SerializeField]
        private Sprite panelImage;

        [SerializeField]
        private InteractionType interactionType;

        [SerializeField]
        private Graphic[] graphics;

        [SerializeField]
        private GameObject enableIcon;

        [SerializeField]
        private GameObject disableIcon;

        [GetComponent(ComponentLocation.Self)]
        private CanvasGroup canvasGroup;

        private RectTransform parentRectTransform;
        private bool isDragging;
        private Tweener interactionObjectTweener;
        private Tweener highlightTweener;

        public enum InteractionType
        {
            Drag,
            Drop
        }

        /// <summary>
        /// The delegates start empty, so they can be invoked without null checks. Being public
        /// fields, they can also be replaced outright.
        /// </summary>
        public Action<AnimalInteractionIcon> DragStarted = (AnimalInteractionIcon a) => { };

        public Action<AnimalInteractionIcon, PointerEventData> DragFinished = (AnimalInteractionIcon a, PointerEventData b) => { };

        public Action<AnimalInteractionIcon> Drag = (AnimalInteractionIcon a) => { };

        public Action<AnimalInteractionIcon> PointDown = (AnimalInteractionIcon a) => { };

        public Action<AnimalInteractionIcon, float> PointUp = (AnimalInteractionIcon a, float b) => { };

        public Sprite PanelImage
        {
            get
            {
                return this.panelImage;
            }
        }

        private void Awake()
        {
            this.enableIcon.SetActive(true);
            this.disableIcon.SetActive(false);
            // GetComponentInParent checks this object first, so it returns this object's own
            // RectTransform if it has one.
            this.parentRectTransform = this.GetComponentInParent<RectTransform>();
            Core.BuildUp(this);
        }

        private void InteractionObjectChangeScale(float scale, float time, Action onComplete)
        {
            // A running scale tween is killed so two tweens do not fight. The killed tween's
            // onComplete does not run.
            if (this.interactionObjectTweener != null)
            {
                this.interactionObjectTweener.Kill();
            }

            this.interactionObjectTweener = this.object3d.transform.DOScale(new Vector3(scale, scale, scale), time).OnComplete(() =>
                {
                    this.interactionObjectTweener = null;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            // Set when the tween starts, not when it ends: enableIcon shows for a target below 0.5
            // (hiding to 0) and hides for a target of 1.
            this.enableIcon.SetActive(scale < 0.5f);
        }

        public void ShowInteractionObject(float time, Action onComplete)
        {
            this.InteractionObjectChangeScale(1f, time, onComplete);
            foreach (var graphic in this.graphics)
            {
                graphic.color = Color.clear;
            }
        }

        public void HideInteractionOnject(float time)
        {
            this.InteractionObjectChangeScale(0, time, () => { });
            foreach (var graphic in this.graphics)
            {
                graphic.color = Color.white;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // PointDown fires before isDragging is set and before DragStarted.
            this.PointDown(this);
            this.isDragging = true;
            if (this.highlightTweener != null)
            {
                this.highlightTweener.Kill();
            }

            this.DragStarted(this);

            if (this.particles != null)
            {
                this.particles.Play();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Ignores drag events unless OnBeginDrag has started a drag.
            if (!this.isDragging)
            {
                return;
            }

            Vector3 tmp;
            // The 100-pixel upward offset keeps the icon above the pointer instead of under it.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(this.parentRectTransform, eventData.position + new Vector2(0f, 100f), UnityEngine.Camera.main, out tmp);
            this.transform.position = tmp;
            this.Drag(this);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            this.isDragging = false;
            this.DragFinished(this, eventData);

            if (this.particles != null)
            {
                this.particles.Stop();
            }
        }

        public void InteractionComplete(bool state = true)
        {
            // A successful interaction returns in 0.1 s, otherwise in 0.8 s. The same time goes to
            // PointUp listeners.
            float time = state ? 0.1f : 0.8f;
            this.PointUp(this, time);
            this.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, time).OnComplete(() => { });
        }

        public void SetHighlighting(bool value)
        {
            // Acts only when turning highlighting off or when a highlight tween exists. Passing
            // true with no tween changes nothing. When it acts, it kills the tween and resets the
            // graphics to white.
            if (!value || (this.highlightTweener != null))
            {
                if (this.highlightTweener != null)
                {
                    this.highlightTweener.Kill();
                    this.highlightTweener = null;
                }
                foreach (var graphic in this.graphics)
                {
                    graphic.color = Color.white;
                }
            }
        }

        public void SetState(bool isEnabled)
        {
            // The event system skips disabled behaviours, so this stops the drag callbacks.
            this.enabled = isEnabled;
        }
    }
}
