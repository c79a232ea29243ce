/*
 * Turns screen taps and drags on the field into chip selection, swaps and booster use.
 * Match3BoosterInputController remembers which booster slot was picked and applies that booster
 * through the game controller when asked. Match3InputController subscribes to the input handler
 * and the UI in Start. For each event it checks that input is allowed, no animation is running
 * and, when ProcessedPoints is non-empty, that the point is listed. It then tries the chosen
 * booster, and otherwise selects a chip or swaps the selected chip with a neighbor. While any
 * booster is chosen, drag events are ignored.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Discord;
using UnityDI;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Triggers;

namespace ValroNex.Match3.View
{
    [InjectableSceneObject]
    public class Match3BoosterInputController : BaseMonoBehaviour
    {
        [Dependency]
        protected IMatch3Controller match3Controller;
        [Dependency]
        protected Reference<Match3GameController> match3GameController;
        [Dependency]
        private TriggerSystem triggerSystem;
        private Match3GameController Match3GameController { get { return match3GameController.Value; } }
        private int selectedBoosterSlot;
        private BoosterType selectedBooster;

        private void Awake()
        {
            BuildUp();
            // Int32.MaxValue marks that no booster slot is selected.
            selectedBoosterSlot = Int32.MaxValue;
        }

        public void BoosterCancel()
        {
            // selectedBooster keeps its old value, but IsSelectedThisBooster checks the slot
            // first, so the stale type is never used.
            this.selectedBoosterSlot = Int32.MaxValue;
        }

        /// <summary>
        /// Выбор бустера со вторым нажатием отменяет выбор
        /// </summary>
        public void BoosterClick(int slot)
        {
            // Clicking a different slot while one is chosen switches to it directly, without a
            // cancel step.
            if (this.selectedBoosterSlot == slot)
            {
                BoosterCancel();
            }
            else
            {
                this.selectedBoosterSlot = slot;
                // The slot is an index into the current stage's active boosters. The trigger event
                // is sent only on a new selection, not on cancel.
                this.selectedBooster = this.match3Controller.StartedLevel.CurrentStage.Boosters.ActiveBoosters[slot];
                this.triggerSystem.NotifyEventHappened(TriggerEvents.match3_active_booster_selected, 1);
            }
        }


        public bool IsSelectedBooster()
        {
            return selectedBoosterSlot != Int32.MaxValue;
        }

        private bool IsSelectedThisBooster(BoosterType type)
        {
            return IsSelectedBooster() && selectedBooster == type;
        }

        /// <summary>
        /// Если в данный момент выбран данный бустер, применить его к определённой точке
        /// </summary>
        public bool TryApplyBooster(Point position)
        {
            // Only ColorBomb and DeleteChip act on a single point; any other booster type, or no
            // selection, returns false.
            if (IsSelectedThisBooster(BoosterType.ColorBomb))
            {
                return Match3GameController.ApplyColorBombBooster(position);
            }
            else if (IsSelectedThisBooster(BoosterType.DeleteChip))
            {
                return Match3GameController.ApplyDeleteChipBooster(position);
            }
            return false;
        }

        public bool TryApplyBooster(Point from, Point to)
        {
            // Only SwapChips uses a pair of points.
            if (IsSelectedThisBooster(BoosterType.SwapChips))
            {
                return Match3GameController.ApplySwapChipsBooster(from, to);
            }
            return false;
        }
    }

    [InjectableSceneObject]
    public class Match3InputController : BaseMonoBehaviour
    {
        [Dependency]
        protected Reference<UI.Match3UIController> uiController;
        [Dependency]
        protected Reference<ViewController> fieldViewController;
        [Dependency]
        protected Reference<Match3BoosterInputController> boosterInputController;
        [Dependency]
        protected Reference<Match3GameController> gameController;
        [GetComponent(ComponentLocation.Self)]
        protected InputHandler inputHandler;

        private ViewController FieldView { get { return fieldViewController.Value; } }
        private Match3GameController GameController { get { return gameController.Value; } }
        private Match3BoosterInputController BoosterInput { get { return boosterInputController.Value; } }
        private ValroNex.Match3.View.UI.Match3UIController UiController { get { return uiController.Value; } }
        private ValroNex.Match3.Field Field { get { return this.GameController.Field; } }

        private bool allowedInput = false;

        /// <summary>
        /// Point.Default means nothing is selected; HasSelection tests for it.
        /// </summary>
        private Point selectedChip = Point.Default;
        private bool HasSelection { get { return selectedChip != Point.Default; } }

        /// <summary>
        /// When empty, every point is accepted; otherwise only the listed points react to input.
        /// </summary>
        public List<Point> ProcessedPoints { get; set; }

        public bool ForcelyLocked { get; private set; }

        public bool AllowedInput
        {
            get
            {
                return allowedInput;
            }

            internal set
            {
                // While ForcelyLocked is set, any assignment stores false. LockInput only sets the
                // flag, so a value stored earlier stays until the next assignment.
                allowedInput = ForcelyLocked ? false : value;
            }
        }

        private bool InputBlocked
        {
            get
            {
                // Input is blocked when it is not allowed, the field view is animating, or swaps
                // are denied.
                return !AllowedInput || FieldView.AnimationProcess || FieldView.SwapDenied;
            }
        }

        private void Awake()
        {
            // Created here so IsProcessedPoints never reads a null list.
            ProcessedPoints = new List<Point>();
            BuildUp();
        }

        private void Start()
        {
            // Start runs after Awake, so the injected uiController is already available when its
            // event is subscribed.
            inputHandler.OnScreenClicked += this.OnTap;
            inputHandler.OnScreenDrag += this.OnDrag;
            inputHandler.OnScreenDragStarted += this.OnDragBegin;
            inputHandler.OnScreenDragFinished += this.OnDragEnd;
            UiController.OnUIClick += this.OnUIClick;
        }

        private bool IsProcessedPoints(Point point)
        {
            // A rejected point also clears the current selection. With ProcessedPoints = [(2,3)],
            // tapping (4,4) deselects and ignores the tap.
            if (ProcessedPoints.Count == 0)
            {
                return true;
            }
            if (ProcessedPoints.Contains(point))
            {
                return true;
            }
            DeselectChip();
            return false;
        }

        public void LockInput(bool newLock)
        {
            ForcelyLocked = newLock;
        }

        public void DropSelection()
        {
            DeselectChip();
        }

        public void DropSelection(Point point)
        {
            if (IsSelected(point))
            {
                DeselectChip();
            }
        }

        public bool IsSelected(Point point)
        {
            return selectedChip == point;
        }

        private void OnTap(Point position)
        {
            if (InputBlocked)
            {
                return;
            }
            if (!IsProcessedPoints(position))
            {
                return;
            }

            // A tap outside any cell clears the selection and, if a booster is chosen, shows the
            // miss effect.
            if (!Field.HasCell(position))
            {
                DeselectChip();
                MissApplyBooster(position);
                return;
            }

            // If a chosen booster fails to apply here, its miss effect has already been shown and
            // the tap still falls through to normal selection.
            if (TryApplyBooster(position))
            {
                return;
            }

            if (Field.IsSwapAllowed(position))
            {
                // The first tap on a swappable chip selects it and highlights it.
                if (!HasSelection)
                {
                    SelectChipVisible(position);
                }
                else if (Field.IsNeighbors(position, selectedChip))
                {
                    // Tapping a neighbor of the selected chip swaps the two.
                    Point from = selectedChip;
                    TrySwap(from, position);
                }
                else
                {
                    // Tapping a non-neighbor drops the old selection and offers the pair to the
                    // swap booster. If that does not apply, the new chip becomes selected.
                    Point from = selectedChip;
                    DeselectChip();
                    bool isBooster = BoosterInput.TryApplyBooster(from, position);
                    if (!isBooster)
                    {
                        SelectChipVisible(position);
                    }
                }
            }
        }

        /// <summary>
        /// Any chosen booster turns all three drag handlers into no-ops.
        /// </summary>
        private bool DragLocked { get { return this.BoosterInput.IsSelectedBooster(); } }

        private void OnDragBegin(Point point) {
            if (DragLocked) {
                return;
            }
            // Clears any old selection even when input turns out to be blocked.
            DeselectChip();
            if (InputBlocked) {
                return;
            }
            if (!IsProcessedPoints(point)) {
                return;
            }
            if (!Field.HasCell(point)) {
                MissApplyBooster(point);
                return;
            }
            if (TryApplyBooster(point)) {
                return;
            }
            if (Field.IsSwapAllowed(point)) {
                // A drag start selects without a highlight, unlike a tap.
                SelectChip(point);
            }
        }

        private void OnDragEnd(Point point) {
            if (DragLocked) {
                return;
            }
            // Ending a drag drops any selection that is left, for example when the drag never
            // reached a neighbor.
            if (!InputBlocked) {
                if (HasSelection) {
                    DeselectChip();
                }
            }
        }

        private void OnDrag(Point point) {
            if (DragLocked) {
                return;
            }
            if (InputBlocked) {
                return;
            }
            if (!HasSelection) {
                return;
            }

            // The drag point is reduced to a single step from the selected chip before any check.
            Point newSelectedChip = this.FindNeighbour(point);
            if (!IsProcessedPoints(newSelectedChip)) {
                return;
            }
            if (this.Field.IsSwapAllowed(newSelectedChip)) {
                Point from = this.selectedChip;
                if (this.Field.IsNeighbors(from, newSelectedChip)) {
                    this.TrySwap(from, newSelectedChip);
                }
            }
        }

        /// <summary>
        /// Prefers a horizontal step, then a vertical one, each only if that cell exists, and
        /// otherwise takes the diagonal step. With (3,3) selected and the pointer at (5,2), the
        /// direction is (1,-1). It returns (4,3) if that has a cell, else (3,2) if that has one,
        /// else (4,2).
        /// </summary>
        private Point FindNeighbour(Point point) {
            Point direction = point - selectedChip;
            direction.x = Math.Sign(direction.x);
            direction.y = Math.Sign(direction.y);
            if (direction.x != 0 && Field.HasCell(selectedChip + new Point(direction.x, 0))) {
                return selectedChip + new Point(direction.x, 0);
            }
            if (direction.y != 0 && Field.HasCell(selectedChip + new Point(0, direction.y))) {
                return selectedChip + new Point(0, direction.y);
            }
            return selectedChip + direction;
        }

        private bool TryApplyBooster(Point point)
        {
            if (BoosterInput.IsSelectedBooster())
            {
                if (BoosterInput.TryApplyBooster(point))
                {
                    DeselectChip();
                    return true;
                }
                else
                {
                    MissApplyBooster(point);
                    return false;
                }
            }
            return false;
        }

        private void MissApplyBooster(Point point)
        {
            if (BoosterInput.IsSelectedBooster())
            {
                // The miss effect is shown only while a booster is chosen.
                FieldView.MissApplyBooster(point);
            }
        }

        private void TrySwap(Point from, Point to)
        {
            // The selection is cleared before either path, so the highlight does not outlast the
            // swap attempt.
            DeselectChip();
            if (BoosterInput.TryApplyBooster(from, to))
            {
                return;
            }
            // Without an applicable swap booster, the game controller handles the swap.
            this.GameController.TrySwap(from, to);
        }

        private void OnUIClick()
        {
            DeselectChip();
        }

        private void SelectChipVisible(Point position)
        {
            // An empty position (chip type None) cannot be selected.
            if (!Field.IsChipOfType(position, ChipType.None))
            {
                selectedChip = position;
                FieldView.SelectChip(position);
            }
        }

        private void SelectChip(Point position)
        {
            if (!Field.IsChipOfType(position, ChipType.None))
            {
                selectedChip = position;
            }
        }

        private void DeselectChip()
        {
            // The field view gets DeselectChip only when there is a real selection.
            if (HasSelection)
            {
                FieldView.DeselectChip(selectedChip);
                selectedChip = Point.Default;
            }
        }
    }
}
