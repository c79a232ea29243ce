/*
 * Shows the current stage's booster buttons and turns their clicks into booster selection on the
 * board's input controller. Awake injects dependencies, collects the child BoosterButton
 * components (inactive ones included) and binds each one to BoosterClick with its own slot index.
 * A click on a booster the player owns toggles its selection. A click on one with no stock opens
 * the pack buy window and selects the slot once that window's callback runs. selectedSlot holds
 * the single selected slot, with int.MaxValue meaning none. SetBoosters and UpdateSlot fill and
 * refresh the buttons from the stage's ActiveBoosters, and BuildFrom carries state over from
 * another instance of this panel.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Discord;
using ValroNex.Audio;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.Boosters.WindowBoosters;
using ValroNex.Match3.Settings.Graphics;
using ValroNex.Match3.View;
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
    public class Boosters : BaseMonoBehaviour, OrientationChangedListener
    {
        [Dependency]
        protected IMatch3Controller match3Controller;
        [Dependency]
        protected BoosterShop boosterShop;
        [Dependency]
        protected BoosterInventary boosterInventary;
        [Dependency]
        protected Reference<Match3BoosterInputController> match3BoosterInputController;
        [Dependency]
        private Reference<GameState> gameStateRef;

        /// <summary>
        /// Index of the selected button, or int.MaxValue when none is selected. Select,
        /// ClearSelection and SetBoosters keep it in step with the button visuals and the input
        /// controller.
        /// </summary>
        private int selectedSlot;
        private BoosterButton[] buttons;
        /// <summary>
        /// Booster types whose highlight punch is waiting or playing. HighlightBooster checks it so
        /// the same button never gets a second stacked animation.
        /// </summary>
        private List<BoosterType> animatedBoosters;

        /// <summary>
        /// Raised on every click while the game is not finished, before the slot is handled.
        /// BuildFrom copies its subscribers from another panel.
        /// </summary>
        public event Action OnBoosterClick;

        public Match3BoosterInputController Match3BoosterInputController { get { return match3BoosterInputController.Value; } }
        
        private GameState GameState { get { return gameStateRef.Value; } }

        void Awake()
        {
            BuildUp();
            selectedSlot = int.MaxValue;
            buttons = GetComponentsInChildren<BoosterButton>(true);
            animatedBoosters = new List<BoosterType>();
            for (int i = 0; i < buttons.Length; i++)
            {
                // The index is copied on each pass because the for-loop variable is shared.
                // Without the copy, every lambda would see the final value, buttons.Length.
                var index = i;
                buttons[index].Bind(() => BoosterClick(index));
            }
        }
        void BoosterClick(int slot)
        {
            // Clicks after the game has finished are ignored completely, OnBoosterClick included.
            if (!GameState.Finished)
            {
                OnBoosterClick();
                var boosters = match3Controller.StartedLevel.CurrentStage.Boosters.ActiveBoosters;
                if (boosters.Length >= slot)
                {
                    // Switching to another slot first cancels the old one, so only one booster is
                    // armed at a time.
                    if (selectedSlot != int.MaxValue && selectedSlot != slot)
                    {
                        CancelSelected();
                    }
                    var boosterType = boosters[slot];
                    var amount = boosterInventary.GetBoosterCount(boosterType);
                    if (amount > 0)
                    {
                        // A second click on the selected slot deselects it. For example, with slot
                        // 1 selected, clicking 1 calls ClearSelection(1), while clicking 2 cancels
                        // 1 and then calls Select(2).
                        if (selectedSlot == slot)
                        {
                            ClearSelection(slot);
                        }
                        else
                        {
                            Select(slot);
                        }
                    }
                    else
                    {
                        // With no stock, the booster's pack buy window opens. Its callback
                        // refreshes this button for the type and selects the slot, so selection
                        // happens only when the shop invokes that callback.
                        var boosterPackType = boosterShop.GetBoosterPackType(boosterType);
                        boosterShop.ShowBoosterPackBuyWindow(boosterPackType, () =>  
                        {
                            buttons[slot].Change(boosterType);  
                            Select(slot); 
                        });  
                    }
                }
            }
        }
        /// <summary>
        /// Records the slot, highlights its button and arms the input controller with the same slot
        /// index.
        /// </summary>
        private void Select(int index)
        {
            selectedSlot = index;
            buttons[index].Select();
            Match3BoosterInputController.BoosterClick(index);
        }
        /// <summary>
        /// Cancels the booster in the input controller first, then clears the recorded slot and the
        /// button highlight.
        /// </summary>
        private void ClearSelection(int index)
        {
            Match3BoosterInputController.BoosterCancel();
            selectedSlot = int.MaxValue;
            buttons[index].Deselect();
        }

        /// <summary>
        /// When the stage has no active boosters, the panel is deactivated and stops blocking
        /// raycasts. Either way, all buttons are hidden and then one button is shown per active
        /// booster in order, so any extra buttons stay hidden.
        /// </summary>
        public void SetBoosters()
        {
            var boosters = match3Controller.StartedLevel.CurrentStage.Boosters.ActiveBoosters;
            if (boosters.Length > 0)
            {
                gameObject.SetActive(true);
                GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                gameObject.SetActive(false);
                GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            // Resets the recorded selection without calling BoosterCancel on the input controller.
            selectedSlot = int.MaxValue;
            ResetSection();
            for (int i = 0; i < boosters.Length; i++)
            {
                ShowBooster(i, boosters[i]);
            }
        }

        private void ResetSection()
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Hide();
            }
        }

        private void ShowBooster(int index, BoosterType type)
        {
            buttons[index].Show(type);
        }

        /// <summary>
        /// Re-applies each active booster type to the button at the same index, for example after
        /// inventory counts change.
        /// </summary>
        public void UpdateSlot()
        {
            var boosters = match3Controller.StartedLevel.CurrentStage.Boosters.ActiveBoosters;
            for (int i = 0; i < boosters.Length; i++)
            {
                buttons[i].Change(boosters[i]);
            }
        }

        public void CancelSelected()
        {
            if (selectedSlot != int.MaxValue)
            {
                ClearSelection(selectedSlot);
            }
        }

        /// <summary>
        /// Copies the click subscribers, rebuilds the buttons from the stage, then replays the
        /// other panel's selection. The controller is cancelled first, and BoosterClick then either
        /// reselects the slot here or opens the buy window if that booster has no stock.
        /// </summary>
        public void BuildFrom(GameObject other)
        {
            var boostersComponent = other.GetComponent<Boosters>();
            OnBoosterClick = boostersComponent.OnBoosterClick;
            SetBoosters();
            var otherSlot = boostersComponent.selectedSlot;
            if (otherSlot != int.MaxValue)
            {
                Match3BoosterInputController.BoosterCancel();
                BoosterClick(otherSlot);
            }
        }

        /// <summary>
        /// Finds the button by the type's position in ActiveBoosters and returns early if that type
        /// is already animating.
        /// </summary>
        public void HighlightBooster(BoosterType type)
        {
            
            if(animatedBoosters.Contains(type))
                return;
            var boosters = match3Controller.StartedLevel.CurrentStage.Boosters.ActiveBoosters;
            var selectedIndex = Array.IndexOf(boosters.ToArray(), type);
            AnimateHighlightBooster(buttons[selectedIndex].transform, type);
        }
        /// <summary>
        /// After a 1-second delay, the button punch-scales by 0.4 over 1 second with vibrato 10.
        /// The type leaves animatedBoosters when the tween completes, which lets the next highlight
        /// run.
        /// </summary>
        private void AnimateHighlightBooster(Transform selected, BoosterType type)
        {
            Check.NotNull(selected, "Animate Highlight Booster: no seleceted booster");
            animatedBoosters.Add(type);
            DoAfterDelay(1f, () =>
            {
                selected.DOPunchScale(Vector3.one * 0.4f, 1f, 10).OnComplete(() =>
                {
                    animatedBoosters.Remove(type);
                });
            });
        }
    }
}
