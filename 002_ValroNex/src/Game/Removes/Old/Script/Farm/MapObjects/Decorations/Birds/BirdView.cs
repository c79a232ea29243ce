/*
 * Animates and displays one bird. On Awake it picks a random texture. It can snap to a spot, and
 * it flies along a spot bezier using a DOTween path. Its collider is off during flight, and clicks
 * are passed on through the PointerClick action. Animator state callbacks choose the wing
 * animation: Flight1 repeats a few times before a random switch, while Flight2 switches at once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using ValroNex.Common.Bezier;

namespace ValroNex.Farm.MapObjects.Decorations.Birds
{

    using UnityEngine.EventSystems;

    public class BirdView : BaseMonoBehaviour, StateReporter.IStateFinishedHandler, StateReporter.IStateEnterHandler, IPointerClickHandler
    {
        [SerializeField] Texture[] textures;

        [GetComponent(ComponentLocation.Self)]
        private Animator animator;
        [GetComponent(ComponentLocation.Self)]
        private BoxCollider boxCollider;

        private int flight1StateHash;
        private int flight2StateHash;
        private int flight1Repetitions;

        public Action PointerClick = () => { };

        void Awake()
        {
            this.BuildUp();
            this.flight1StateHash = Animator.StringToHash("Flight1");
            this.flight2StateHash = Animator.StringToHash("Flight2");
            SetRandomTexture();
        }

        void SetRandomTexture()
        {
            if (textures.Length == 0)
            {
                return;
            }

            var skinnedMesh = GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinnedMesh == null)
            {
                return;
            }

            var t = textures[UnityEngine.Random.Range(0, textures.Length)];
            // Reading material gives this renderer its own material instance, so a texture set on
            // one bird does not change the others.
            skinnedMesh.material.mainTexture = t;
        }

        public void SetStartPosition(Vector3 position)
        {
            this.transform.position = position;
        }

        public void StartFly(SpotBezier bezier, Action onStart, Action onComplete)
        {
            if (onStart != null)
            {
                onStart();
            }

            // Without a bezier only onStart runs; no tween starts and onComplete is not called.
            if (bezier == null)
            {
                return;
            }
            var targetPosition = bezier.points[bezier.points.Length - 1];

            transform.LookAt(targetPosition);

            // The duration is distance divided by 5, a speed of 5 units per second: a target 15
            // units away takes 3 seconds.
            this.transform.DOPath(bezier.GetPath(10), Vector3.Distance(targetPosition, this.transform.position) / 5f, PathType.Linear, PathMode.Full3D, 10, Color.yellow).OnComplete(() =>
            {
                this.animator.SetTrigger("Complete");
                this.boxCollider.enabled = true;

                if (onComplete != null)
                {
                    onComplete();
                }
            });

            // The collider stays off until the path completes, so clicks during flight are not
            // received.
            this.boxCollider.enabled = false;
            this.animator.SetTrigger("Start");
        }

        public void OnStateEntered(int nameHash)
        {
            // Each state entry clears Flight to 0, so a new value must be set after every finish.
            this.animator.SetInteger("Flight", 0);
        }

        public void OnStateFinished(int nameHash)
        {
            if (nameHash == this.flight1StateHash)
            {
                // Flight1 is replayed while the counter is below 3, which means three more times.
                // After that the counter resets and a random flight is chosen.
                if (this.flight1Repetitions < 3)
                {
                    this.flight1Repetitions++;
                    this.animator.SetInteger("Flight", 1);
                }
                else
                {
                    this.flight1Repetitions = 0;
                    this.SetRandomFlight();
                }
            }
            else if (nameHash == this.flight2StateHash)
            {
                SetRandomFlight();
            }
        }

        private void SetRandomFlight()
        {
            var flight = UnityEngine.Random.Range(1, 4);
            // Range(1, 4) yields 1, 2 or 3. A 1 maps to Flight1, and a 2 or 3 maps to Flight2, so
            // Flight2 is chosen two times in three.
            var animFlightIndex = (flight >= 2) ? 2 : 1;
            this.animator.SetInteger("Flight", animFlightIndex);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            PointerClick();
        }
    }
}
