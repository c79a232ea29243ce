/*
 * Bird drives one decorative bird. It sits on a Spot, waits 5 to 7 seconds, then flies along the
 * spot's bezier to a random free spot in its area and starts waiting again. Bird is not a
 * component, so its waits run as coroutines on the BirdsController. Before a flight it frees its
 * old spot and reserves the new one. A player click skips the wait and the visibility check.
 */
using DG.Tweening;
using ValroNex.Common.Bezier;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Decorations.Birds
{
    public class Bird
    {
        private enum State
        {
            Static = 0,
            Flight = 1
        }

        private State state;
        private BirdView view;
        private Coroutine coroutine;
        private BirdsController controller;

        public Bird(ref Spot startSpot, BirdView view, BirdsController controller)
        {
            this.state = State.Static;
            this.CurrentSpot = startSpot;
            this.CurrentSpot.IsFree = false;
            this.Area = CurrentSpot.Area;

            this.view = view;
            this.controller = controller;

            this.view.SetStartPosition(CurrentSpot.Position);

            this.view.PointerClick += OnPointerClick;

            this.coroutine = controller.StartCoroutine(CheckFlyCoroutine());
        }

        public Spot CurrentSpot { get; private set; }

        public string Area { get; private set; }

        private System.Collections.IEnumerator CheckFlyCoroutine()
        {
            yield return new WaitForSeconds(Random.Range(5f, 7f));
            StartFly();
        }

        private void StartFly(bool byPlayer = false)
        {
            if (this.state == State.Flight)
            {
                return;
            }

            var spot = controller.GetRandomFreeSpot(this.Area);
            StartFlyToSpot(ref spot, byPlayer);
        }

        public void StartFlyToSpot(ref Spot newSpot, bool byPlayer = false)
        {
            if (newSpot == null)
            {
                // With no free spot the bird stays where it is, and a new wait begins after 3
                // seconds.
                controller.DoAfterDelay(3f, () => { this.coroutine = controller.StartCoroutine(CheckFlyCoroutine()); });
                return;
            }

            // Automatic flights happen only in the currently visible area; a flight started by the
            // player ignores this check.
            if (!byPlayer && !controller.IsAreaVisible(this.Area))
            {
                controller.DoAfterDelay(3f, () => { this.coroutine = controller.StartCoroutine(CheckFlyCoroutine()); });
                return;
            }

            this.CurrentSpot.IsFree = true;
            newSpot.IsFree = false;

            // A lambda cannot capture a ref parameter, so the target is copied to a local for the
            // completion callback.
            var spotRef = newSpot;
            this.view.StartFly(this.CurrentSpot.GetBezierToSpot(newSpot),
                () =>
                {
                    this.state = State.Flight;
                },
                () =>
                {
                    this.state = State.Static;
                    this.CurrentSpot = spotRef;
                    this.coroutine = controller.StartCoroutine(CheckFlyCoroutine());
                });

        }

        public void OnPointerClick()
        {
            if (this.coroutine != null)
            {
                // Cancels the pending wait so it cannot start a second flight; StartFly still does
                // nothing if the bird is already in flight.
                this.controller.StopCoroutine(this.coroutine);
            }

            StartFly(true);
        }

        public void OnSpotsUpdate(string area)
        {
            if (this.Area != area)
            {
                return;
            }

            if (this.CurrentSpot == null)
            {
                return;
            }

            // The rebuilt area holds new Spot objects, so the bird looks up the spot with its old
            // type and marks it taken.
            this.CurrentSpot = controller.GetSpotByType(area, this.CurrentSpot.Type);
            this.CurrentSpot.IsFree = false;

            if (view)
            {
                this.view.SetStartPosition(this.CurrentSpot.transform.position);
            }
        }
    }
}
