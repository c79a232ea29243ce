/*
 * Each tap throws a ball unless one is already in flight or all the throws needed are done. The
 * ball appears one unit above the owner. After flightTime divided by speed the ball is hidden, the
 * throw is counted and reported as a fraction, and the last throw ends the interaction
 * successfully. The ball object is created on the first throw and reused. SetActive(true) restarts
 * the count.
 */
using System;
using ValroNex.Farm.MapObjects.Animals;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValroNex.Interactions
{
    /// <summary>
    /// Playing ball with an animal: each tap throws the ball to it; the throws needed make the interaction.
    /// </summary>
    public class BallInteractionIcon : BaseMonoBehaviour, InteractionIcon, IPointerClickHandler
    {
        /// <summary>
        /// Events default to empty delegates, so they are raised below without null checks.
        /// </summary>
        public event Action<bool> InteractionEnded = delegate { };
        public event Action<float> InteractionProgress = delegate { };
        public event Action<object> InteractionStarted = delegate { };
        public event Action PointerDown = delegate { };
        public event Action PointerUp = delegate { };
        /// <summary>The thrown ball is about to fade out: the throw is ending.</summary>
        public event Action ObjectGoingToFadeOut = delegate { };

        [SerializeField] private GameObject ball;
        [SerializeField] private float flightTime = 1f;
        [SerializeField] private int interactionsNeeded = 3;

        private int interactionsComplete;
        /// <summary>
        /// 1 is normal speed. SlowDown sets 0.25, which makes a throw four times longer: with
        /// flightTime 1 a throw lasts 4 seconds.
        /// </summary>
        private float speed = 1f;
        private bool flying;

        public InteractionType InteractionType { get { return InteractionType.Drop; } }
        public AnimalView Owner { get; set; }
        public GameObject BallInstance { get; private set; }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
            if (active)
            {
                // Only the count is reset here; a ball already in flight still finishes and
                // counts.
                interactionsComplete = 0;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnTap();
        }

        public void OnTap()
        {
            ThrowObject();
        }

        public void ThrowObject()
        {
            // Only one ball flies at a time; taps during a flight or after the last throw do
            // nothing.
            if (flying || interactionsComplete >= interactionsNeeded)
            {
                return;
            }
            flying = true;
            if (BallInstance == null)
            {
                // Falls back to an empty object named "Ball" when no prefab is set.
                BallInstance = ball != null ? Instantiate(ball) : new GameObject("Ball");
            }
            BallInstance.SetActive(true);
            BallInstance.transform.position = Owner != null ? Owner.transform.position + Vector3.up : transform.position;
            InteractionStarted(BallInstance);
            // The delay is computed when the throw starts, so a speed change during a flight only
            // affects the next throw.
            DoAfterDelay(flightTime / speed, () =>
            {
                ObjectGoingToFadeOut();
                BallInstance.SetActive(false);
                flying = false;
                interactionsComplete++;
                // Example: with 3 throws needed the reported progress is 0.33, 0.67 and then 1,
                // and only the last one raises InteractionEnded.
                InteractionProgress(interactionsComplete / (float)interactionsNeeded);
                if (interactionsComplete >= interactionsNeeded)
                {
                    InteractionEnded(true);
                }
            });
        }

        /// <summary>Slows the ball down (the tutorial shows the next throw meanwhile).</summary>
        public void SlowDown()
        {
            speed = 0.25f;
        }

        public void ResetSpeed()
        {
            speed = 1f;
        }
    }
}
