/*
 * Drives the three passive-booster slot buttons on the level start screen. Awake binds each button
 * to BoosterClick with a 1-based slot number. ShowBoosters first locks all three slots, then
 * unlocks as many as the current stage has passive boosters, filling each slot's sprite and count
 * and restoring its highlight. A click on an owned booster toggles it in the started level's
 * SelectedBoosters. A click on an unowned booster opens the buy window and selects it from the
 * purchase callback. The selectedSlots and needSaveSelection fields link clicks to the next
 * ShowBoosters call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityDI;

using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.Boosters.BoostersPack;
using ValroNex.Utils;
using ValroNex.UI;
using ValroNex.Triggers;

using System;
using System.Collections.Generic;

namespace ValroNex.Match3.UI.StartLevel
{
    public class BoostersSectionBehaviour : BaseMonoBehaviour, BoostersSection
    {
        [Dependency]
        protected IMatch3Controller match3Controller;
        [Dependency]
        protected BoosterShop boosterShop;
        [Dependency]
        protected BoosterInventary boosterInventary;
        [Dependency]
        TriggerSystem triggerSystem;
        [Dependency]
        Settings.Match3Settings match3Settings;

        /// <summary>
        /// The child names Booster1..Booster3 match slot numbers 1..3, which SelectBooster also
        /// uses to find each glow Animator.
        /// </summary>
        [GetComponentInChildren(ChildName=("Booster1"))]
        Button booster1;
        [GetComponentInChildren(ChildName=("Booster2"))]
        Button booster2;
        [GetComponentInChildren(ChildName=("Booster3"))]
        Button booster3;

        /// <summary>
        /// These are 1-based slot numbers currently highlighted, kept in step with the entries
        /// added to and removed from SelectedBoosters.
        /// </summary>
        List<int> selectedSlots;
        /// <summary>
        /// This tint is applied to booster images when CanSelectBoosters returns false.
        /// </summary>
        Color greyedButtonColor = new Color(0.85f, 0.85f, 0.85f, 1f);
        /// <summary>
        /// Set when the buy window opens, so the next ShowBoosters keeps selectedSlots instead of
        /// clearing them; it is consumed once.
        /// </summary>
        bool needSaveSelection;


        void Awake () {
            BuildUp();
            selectedSlots = new List<int>();
            Button[] buttons = GetButtons ();
            for(int i = 0; i < buttons.Length; i++) {
                // A per-iteration copy is needed because the for variable i is shared across
                // iterations; capturing it would give every closure the final value.
                int index = i + 1;
                Button button = buttons [i];
                button.onClick.AddListener (() => BoosterClick (index, button));
            }
        }

        void BoosterClick(int slot, Button button) {
            ReadOnlyArray<BoosterType> boosters = match3Controller.StartedLevel.CurrentStage.Boosters.PassiveBoosters;
            // Clicks on slots beyond the stage's booster count do nothing; for example, with two
            // boosters a slot 3 click is ignored.
            if (boosters.Length >= slot) {
                BoosterType boosterType = boosters [slot - 1];
                int count = boosterInventary.GetBoosterCount (boosterType);
                if (count > 0) {
                    if (selectedSlots.Contains(slot))
                        RemoveBooster (slot, boosterType, button);
                    else
                        AddBooster (slot, boosterType, button);
                } else {
                    BoosterPackType packType = boosterShop.GetBoosterPackType (boosterType);
                    needSaveSelection = true;
                    // The callback first refreshes the count and add icon of the slot, then
                    // selects the bought booster.
                    boosterShop.ShowBoosterPackBuyWindow (packType, () => {
                        UpdateSlot (button, boosterType);
                        AddBooster (slot, boosterType, button);
                    });
                }
            }
        }

        void AddBooster(int slot, BoosterType boosterType, Button button) {
            selectedSlots.Add (slot);
            match3Controller.StartedLevel.SelectedBoosters.Add(boosterType);
            SelectBooster (slot, button);
        }

        void RemoveBooster(int slot, BoosterType boosterType, Button button) {
            selectedSlots.Remove (slot);
            match3Controller.StartedLevel.SelectedBoosters.Remove (boosterType);
            UnselectBooster (slot, button);
        }

        void SelectBooster (int slot, Button button) {
            // For example, slot 2 looks up the "Selected" particle system and the Animator on the
            // child named "Booster2" under the button.
            var selected = GetComponentInChildren<ParticleSystem> (button.gameObject, "Selected", true);
            var glow = GetComponentInChildren<Animator> (button.gameObject, "Booster" + slot, true);
            selected.Play ();
            glow.SetBool ("show", true);
        }

        void UnselectBooster (int slot, Button button) {
            var selected = GetComponentInChildren<ParticleSystem> (button.gameObject, "Selected", true);
            var glow = GetComponentInChildren<Animator> (button.gameObject, "Booster" + slot, true);
            selected.Stop ();
            glow.SetBool ("show", false);
        }
           
        public void ShowBoosters(){
            bool canSelectBoosters = CanSelectBoosters ();
            ReadOnlyArray<BoosterType> boosters = match3Controller.StartedLevel.CurrentStage.Boosters.PassiveBoosters;
            // The saved selection survives only one redraw after a purchase, and the flag is reset
            // here.
            if (needSaveSelection)
                needSaveSelection = false;
            else
                selectedSlots.Clear ();
            // All three slots are locked first, so slots past the stage's booster count stay
            // locked after the loop.
            ResetSection();
            // The count of buttons is capped at three, so boosters[i] is read only for i below
            // both the stage count and three.
            Button[] buttons = GetButtons (boosters.Length);
            for(int i = 0; i < buttons.Length; i++) {
                Button button = buttons [i];
                int slot = i + 1;
                ShowBooster (button, boosters[i], canSelectBoosters);
                // Slots remembered in selectedSlots get their particle and glow turned back on
                // after the reset.
                if (selectedSlots.Contains (slot))
                    SelectBooster (slot, button);
            }
        }

        void SaveSelected(){}

        // Включает блокировку и прячет изображения бустеров
        void ResetSection(){
            Button[] buttons = GetButtons ();
            for(int i = 0; i < buttons.Length; i++) {
                Button button = buttons [i];
                button.interactable = false;
                var parent = button.gameObject;
                Image image = GetComponentInChildren<Image> (parent, "BoosterImage", true);
                image.gameObject.SetActive (false);
                var back = GetComponentInChildren<Image> (parent, "ButtonAddBack", true);
                back.gameObject.SetActive (false);
                GetComponentInChildren<Image>(parent, "ButtonLock", true).gameObject.SetActive (true);
            }
        }

        // Показывает изображение бустера и убирает блокировку
        void ShowBooster(Button button, BoosterType type, bool available){
            // An unavailable slot still shows its sprite, greyed, but cannot be clicked.
            button.interactable = available;
            var parent = button.gameObject;
            var back = GetComponentInChildren<Image> (parent, "ButtonAddBack", true);
            back.gameObject.SetActive (available);
            GetComponentInChildren<Image> (parent, "ButtonLock", true).gameObject.SetActive (false);
            Image boosterImage = GetComponentInChildren<Image> (parent, "BoosterImage", true);
            boosterImage.color = available ? Color.white : greyedButtonColor;
            boosterImage.gameObject.SetActive (true);
            boosterImage.sprite = boosterShop.GetBoosterSprite (type);
            UpdateSlot (button, type);
        }

        /// <summary>
        /// A positive inventory count shows the Count text and hides the add icon; a zero count
        /// does the reverse.
        /// </summary>
        void UpdateSlot(Button button, BoosterType type){
            var parent = button.gameObject;
            GetComponentInChildren<Image> (parent, "ButtonLock", true).gameObject.SetActive(false);
            if (boosterInventary.GetBoosterCount (type) > 0) {
                GetComponentInChildren<Text> (parent, "Count", true).gameObject.SetActive(true);
                GetComponentInChildren<Text>(parent, "Count", true).text = boosterInventary.GetBoosterCount (type).ToString();
                GetComponentInChildren<Image>(parent, "ButtonAdd", true).gameObject.SetActive(false);
            } else {
                GetComponentInChildren<Text>(parent, "Count", true).gameObject.SetActive(false);
                GetComponentInChildren<Image>(parent, "ButtonAdd", true).gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// other is ignored, and the slots are rebuilt from the controller's started level.
        /// </summary>
        public void BuildFrom(GameObject other){
            ShowBoosters ();
        }

        /// <summary>
        /// Selection is allowed when the level has no restriction, when the trigger id it reports
        /// has no block, or when that block is FINISHED.
        /// </summary>
        bool CanSelectBoosters(){
            int currentLevelIndex = match3Controller.LevelIndex;
            string triggerId = string.Empty;
            bool hasRestrictionbyLevel = match3Settings.HasPassiveBoosterRestriction (currentLevelIndex, ref triggerId);
            return !hasRestrictionbyLevel
                || !triggerSystem.HasBlock (triggerId)
                || triggerSystem.GetBlockStatus(triggerId) == BlockStatus.FINISHED;
        }

        /// <summary>
        /// Returns the first lenght buttons in slot order, at most three; zero or a negative value
        /// returns an empty array.
        /// </summary>
        Button[] GetButtons(int lenght = 3){
            List<Button> buttons = new List<Button> ();
            if (lenght > 0)
                buttons.Add (booster1);
            if (lenght > 1)
                buttons.Add (booster2);
            if (lenght > 2)
                buttons.Add (booster3);
            return buttons.ToArray ();
        }
	}
}
