/*
 * Feeds an animal by throwing copies of a 3D object at its eating slot each time the icon is
 * clicked or a drag on it ends away from its start. Init sets the required count and injects
 * dependencies, so it must run before use. SetActive can drop a pooled bucket onto the terrain
 * under the icon and lifts it away again before hiding. Each throw advances a tweened progress
 * ratio raised through InteractionProgress, and InteractionEnded fires as each thrown object
 * lands, reporting whether that throw completed the required count.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using DG.Tweening;
using UnityDI;

using ValroNex.Farm.MapObjects.Animals;
using ValroNex.GameObjectPooling;
using ValroNex.Wishes;
using ValroNex.Audio;

namespace ValroNex.Interactions {
    public class SwipeInteractionIcon : BaseMonoBehaviour, InteractionIcon, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler {

        public InteractionType InteractionType { get { return InteractionType.Swipe; } }
        public AnimalView Owner { get; set; }

        public event Action<bool> InteractionEnded = delegate { };
        public event Action<float> InteractionProgress = delegate { };
        public event Action<object> InteractionStarted = delegate { };
        public event Action PointerDown = delegate { };
        public event Action PointerUp = delegate { };

        [SerializeField] private GameObject objectBucket;
        [SerializeField] private GameObject object3d;
        [SerializeField] private ParticleSystem particles;
        [SerializeField] private Image activeIcon;
        [SerializeField] private Wishes.Resource resource;

        [Dependency]
        protected ResourceIcons resourceIcons;
        [Dependency]
        protected GameObjectPool objectPool;
        [Dependency]
        protected AudioManager audioManager;


        private Vector2 dragStartPos = Vector2.zero;
        private float dragStartTime = 0.0f;

        private int interactionsNeeded = 10;
        private int interactionsComplete = 0;
        private float progress = 0.0f;
        private Tweener progressTweener = null;

        private GameObject currentObjectBucket;

        public void Init(int neededInteractions, float progress) {
            this.progress = 0.0f;
            this.interactionsComplete = 0;
            this.interactionsNeeded = neededInteractions;
            BuildUp();
			// BuildUp must come first because resourceIcons is an injected dependency that is
			// unset until then.
			this.activeIcon.sprite = resourceIcons.GetWishSprite(resource);
        }

        private void InitObjectContainer() {
            var cam = Camera.main;

            // Casts a ray from the main camera through the icon's screen point; if several hits
            // carry the Terrain tag the last one in the returned array is used, and with none the
            // bucket lands at the world origin.
            Vector3 screenPos = cam.WorldToScreenPoint(transform.position);
            Vector3 groundPoint = Vector3.zero;

            var _ray = cam.ScreenPointToRay(screenPos);
            RaycastHit[] hits = Physics.RaycastAll(_ray);

            foreach (var hit in hits) {
                if (hit.collider.gameObject.tag.Equals("Terrain")) {
                    groundPoint = hit.point;
                }
            }

            // The pooled bucket is keyed by this object's name, starts 50 units above the ground
            // point and falls to it over 0.5 seconds; its shadow child stays hidden until it
            // lands.
            currentObjectBucket = objectPool.Get(transform.name, objectBucket, null);
            currentObjectBucket.transform.localScale = Vector3.one;
            currentObjectBucket.transform.position = groundPoint + new Vector3(0, 50, 0);

            Transform currentObjectShadowTransform = currentObjectBucket.transform.Find("shadow");
            GameObject currentObjectShadow = currentObjectShadowTransform != null ? currentObjectShadowTransform.gameObject : null;
			if (currentObjectShadow) {
				currentObjectShadow.transform.rotation = Quaternion.Euler(Vector3.zero);
                currentObjectShadow.SetActive(false);
			}

            currentObjectBucket.transform.DOMove(groundPoint, 0.5f).OnComplete(() => {
                if (currentObjectShadow) {
                    currentObjectShadow.SetActive(true);
                }
            });

        }

        public void SetActive(bool active) {
            if (active) {
                gameObject.SetActive(active);
                if (objectBucket != null) {
                    // The bucket appears one second after the icon is activated, and only if a
                    // bucket prefab is assigned.
                    DoAfterDelay(1.0f, () => {
                        InitObjectContainer();
                    });
                }
            } else {
                if (currentObjectBucket != null) {
                    // Hiding with a bucket out is deferred: the bucket rises 50 units over 0.5
                    // seconds, returns to the pool, and only then is this object deactivated.
                    currentObjectBucket.transform.DOMove(currentObjectBucket.transform.position + new Vector3(0, 50, 0), 0.5f).OnComplete(() => {
                        objectPool.Put(currentObjectBucket);
                        currentObjectBucket = null;

                        gameObject.SetActive(active);
                    });
                } else {
                    gameObject.SetActive(active);
                }
            }
        }

        #region Drag handlers

        public void OnBeginDrag(PointerEventData eventData) {
            dragStartPos = eventData.pointerCurrentRaycast.screenPosition;
            dragStartTime = Time.time;
        }

        public void OnDrag(PointerEventData eventData) {
        }

        public void OnEndDrag(PointerEventData eventData) {
            // Any nonzero screen distance between drag start and end counts as a swipe.
            var distanceSwipe = Vector2.Distance(eventData.pointerCurrentRaycast.screenPosition, dragStartPos);
            if (distanceSwipe > 0.0f) {
                ThrowObject();
            }
        }

        private void ThrowObject() {
            // Throws stop once the required count is reached, so extra clicks or swipes do
            // nothing.
            if (interactionsComplete >= interactionsNeeded) {
                return;
            }

            // Sound names cycle through animal_feed_1 to animal_feed_10: with 0 complete the
            // suffix is 1, with 9 it is 10, and with 10 it wraps back to 1.
            audioManager.PlaySound($"animal_feed_{(interactionsComplete % 10) + 1}");

            interactionsComplete++;

            float newProgress = (float)(interactionsComplete) / (float)interactionsNeeded;
            // Killing the running tween lets rapid throws restart from the current intermediate
            // progress; for example with 4 needed, the third throw tweens progress toward 0.75
            // over 0.5 seconds.
            if (progressTweener != null) {
                progressTweener.Kill();
            }
            InteractionStarted(null);
            
            progressTweener = DOTween.To(() => progress, x => this.progress = x, newProgress, 0.5f)
                .OnUpdate(() => { 
                    InteractionProgress(progress);
                })
                .OnComplete(() => { 
                    progressTweener = null;
                });

            Vector3 dir = Camera.main.transform.forward;
            dir.y = 0;
            dir.Normalize();

            Vector3 eatingSlot = Owner.Graphics.GetSlotPosition("eating_slot");
            Vector3 finalPos = eatingSlot;

            Vector3 from = (currentObjectBucket != null ? currentObjectBucket.transform.position : transform.position);
            Vector3 mid = (finalPos + from) / 2.0f;
            mid.y += UnityEngine.Random.Range(2.5f, 5f);

            Vector3 startPos = mid + (finalPos - mid).normalized * 0.1f;

            // The thrown object is a fresh instance of object3d's first child, scaled to 0.25 and
            // started at the bucket if one is out, otherwise at the icon.
            GameObject newCorn = GameObject.Instantiate<GameObject>(object3d.transform.GetChild(0).gameObject);
            Vector3 euler = newCorn.transform.eulerAngles;
            newCorn.transform.eulerAngles = euler;
            newCorn.transform.localScale = Vector3.one * 0.25f;
            newCorn.transform.position = from;

            // Captured so the landing callback reports the count at the moment of this throw, not
            // after any later throws.
            int interactionsCompleteOnAnimationStart = interactionsComplete;

            Vector3 randomRotation = new Vector3(UnityEngine.Random.Range(-180, -90), UnityEngine.Random.Range(90, 180), UnityEngine.Random.Range(-180, -90));

            MeshRenderer cornMeshRenderer = newCorn.GetComponentInChildren<MeshRenderer>();

            Sequence moveSequence = DOTween.Sequence();
            Sequence eatSequence = DOTween.Sequence();
            // Halfway through the 1.5-second flight the particles play at the eating slot and the
            // object fades out over 0.25 seconds; this sequence is joined to the move and runs
            // alongside it.
            eatSequence.AppendInterval(0.75f);
            if (cornMeshRenderer != null) {
                eatSequence.AppendCallback(() => {
                    particles.transform.position = finalPos;
                    particles.Play();
                });
                eatSequence.Append(cornMeshRenderer.material.DOFade(0.0f, 0.25f).SetEase(Ease.OutCubic));
            }
            moveSequence
                .Append(newCorn.transform.DOPath(new Vector3[] { mid, finalPos }, 1.5f, PathType.CatmullRom, PathMode.Full3D, 10)
                    .OnComplete(() => {
                        if (cornMeshRenderer != null) {
                            // Reading the renderer's material creates a per-object copy, so it is
                            // destroyed together with the thrown object when the path ends.
                            GameObject.Destroy(cornMeshRenderer.material);
                        }
                        GameObject.Destroy(newCorn);
                        InteractionEnded(interactionsCompleteOnAnimationStart >= interactionsNeeded);
                    })
                )
                .Join(newCorn.transform.DOScale(0.25f, 1.5f))
                .Join(newCorn.transform.DORotate(randomRotation, 1.5f, RotateMode.LocalAxisAdd))
                .Join(eatSequence)
                .OnComplete(() => {
                    particles.Stop();
                });
        }

        #endregion

        #region Tap handlers

        public void OnPointerClick(PointerEventData eventData) {
            ThrowObject();
        }

        #endregion

        #region Touch handlers

        public void OnTap() {

        }

        #endregion
    }
}
