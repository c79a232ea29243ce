/*
 * Explains whether a farm blocker can be cleared and lets the player try. Initialize takes the
 * blocker's BuildingType, finds its FarmArea for the unlock price and required animal count, and
 * asks the blocker handler three questions in a fixed priority: adjacent blockers removed, enough
 * animals, enough money. The first failing check picks which message and panels appear.
 * OnSubmitButton asks the same questions again at click time, so its outcome reflects the state
 * then rather than when the dialog opened.
 */
using DG.Tweening;
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.Settings;
using ValroNex.Inventories;
using ValroNex.Saga;
using ValroNex.Wishes;
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class ClearBlockerDialog : WindowBehaviour
    {
#pragma warning disable 0649

        /// <summary>
        /// Localization keys passed to descriptionText.SetKey, one for each of the three outcomes.
        /// </summary>
        private static string AdjacentLocked = "clear_blocker_adjacent_locked";
        private static string InsufficientLevel = "clear_blocker_insufficient_level";
        private static string ClearBlocker = "clear_blocker_text";

        [GetComponent(ComponentLocation.Self)] private CanvasGroup canvasGroup;
        [GetComponent(ComponentLocation.Children, ChildName = "PriceText")] private Text priceText;
        [GetComponent(ComponentLocation.Children, ChildName = "DescriptionText")] private TextInitializer descriptionText;
        [GetComponent(ComponentLocation.Children, ChildName = "SubmitBtn")] private Button submitButton;
        [GetComponent(ComponentLocation.Children, ChildName = "Exit")] private Button cancelButtonObject;
        [GetComponent(ComponentLocation.Children, ChildName = "NotPriceBlock")] private Transform notPriceBlock;
        [GetComponent(ComponentLocation.Children, ChildName = "PriceBlock")] private Transform priceBlock;
        [GetComponent(ComponentLocation.Children, ChildName = "LevelTitle")] private TextInitializer nextLevelText;
        [GetComponent(ComponentLocation.Children, ChildName = "GoalText")] private TextInitializer goalText;
        [GetComponent(ComponentLocation.Children, ChildName = "RequirementPanel")] private Transform requirementPanel;
        [GetComponent(ComponentLocation.Children, ChildName = "LevelPanel")] private Transform levelPanel;

        [SerializeField] private Color lockedTextColor;
        [SerializeField] private Color unlockedTextColor;

        [Dependency] protected FarmSettings farmSettings;
        [Dependency("MyFarm")] protected FarmControllerBlockerHandler blockerHandler;
        [Dependency("MyFarm")] protected FarmControllerAnimalHandler animalHandler;
        [Dependency] protected SagaModificator saga;
        [Dependency] protected UiManager uiManager;
        [Dependency("Farm")] protected StrictedResourceSequence strictResourceSequence;
        [Dependency] protected ResourceInventoryController resourceInventory;

#pragma warning restore 0649
        
        private Farm.Info.BuildingType blockerID;
        private int price;

        public override void Initialize(object data)
        {
            BuildUp();
            blockerID = (Farm.Info.BuildingType)data;
            FarmArea control = null;
            // The loop does not stop at a match, so if several areas share the blocker ID the last
            // one wins.
            foreach(var area in farmSettings.farmAreas)
            {
                if (area.BlockerBuildingID.Equals(blockerID))
                {
                    control = area;
                }
            }
            if (control == null)
            {
                Log.Warning("FarmAreas doesn't contain area with blockerID = {0}", data.GetType());
                // Close still fades out before the base close runs.
                Close();
                return;
            }
            price = control.UnlockPrice;

            // These three results are read once here to choose the layout; OnSubmitButton queries
            // them again.
            var isEnoughMoeny = blockerHandler.IsEnoughMoneyToRemoveBlocker(blockerID);
            var isEnoughAnimals = blockerHandler.IsEnoughAnimalsCountToRemoveBlocker(blockerID);
            var isAdjasentRemoved = blockerHandler.IsAdjacentBlockersRemoved(blockerID);

            // The default layout hides the price block, and only the last branch swaps it in.
            priceBlock.gameObject.SetActive(false);
            notPriceBlock.gameObject.SetActive(true);

            if (!isAdjasentRemoved)
            {
                descriptionText.SetKey(AdjacentLocked);
                descriptionText.Fill();
                requirementPanel.gameObject.SetActive(false);
                levelPanel.gameObject.SetActive(false);
            }
            else if (!isEnoughAnimals)
            {
                descriptionText.SetKey(InsufficientLevel);
                // Shows the current animal count against the area's requirement, e.g. 3 of 5.
                descriptionText.SetParameters(animalHandler.FarmAnimals.Length, control.UnlockAnimalsCount);
                descriptionText.Fill();
                requirementPanel.gameObject.SetActive(false);
                levelPanel.gameObject.SetActive(false);
            }
            else
            {
                requirementPanel.gameObject.SetActive(true);
                // The goal shows the Toolbox count held against the unlock price.
                goalText.SetParameters(resourceInventory[Resource.Toolbox], price);
                goalText.Fill();
                priceBlock.gameObject.SetActive(true);
                notPriceBlock.gameObject.SetActive(false);
                priceText.color = isEnoughMoeny ? unlockedTextColor : lockedTextColor;
                descriptionText.SetKey(ClearBlocker);
                descriptionText.Fill();
                // The level panel appears only when money is short, and then shows the level
                // returned by GetNextLevelWithToolBox for the current ProceedLevel.
                levelPanel.gameObject.SetActive(!isEnoughMoeny);
                if (!isEnoughMoeny)
                {
                    nextLevelText.SetParameters(strictResourceSequence.GetNextLevelWithToolBox(saga.ProceedLevel).ToString());
                    nextLevelText.Fill();
                }
            }
            submitButton.onClick.RemoveAllListeners();
            submitButton.onClick.AddListener(() => OnSubmitButton());
            // The exit button is hidden while ProceedLevel is 2 or lower.
            cancelButtonObject.gameObject.SetActive(saga.ProceedLevel > 2);
        }

        public void OnSubmitButton()
        {
            var isEnoughMoney = blockerHandler.IsEnoughMoneyToRemoveBlocker(blockerID);
            var isEnoughAnimal = blockerHandler.IsEnoughAnimalsCountToRemoveBlocker(blockerID);
            var isAdjacentBlockersRemoved = blockerHandler.IsAdjacentBlockersRemoved(blockerID);
            var buyFarmBlockerConditions = isEnoughAnimal && isEnoughMoney && isAdjacentBlockersRemoved;

            if (buyFarmBlockerConditions)
            {
                // The dialog starts closing before the removal is attempted.
                Close();
                blockerHandler.TryToRemoveBlocker(blockerID);
            }
            else if (!isEnoughAnimal || !isAdjacentBlockersRemoved)
            {
                // A missing animal count or a locked neighbour closes the dialog without removing
                // anything.
                Close();
            }
            else
            {
                // Reaching here means animals and neighbours pass but money does not, so the
                // localized not_enough_resource text always replaces the default; the popup sits
                // 300 screen pixels above the button.
                var pos = Camera.main.WorldToScreenPoint(submitButton.transform.position);
                pos += new Vector3(0, 300, 0);
                var message = "Unknown error";
                if (!isEnoughMoney)
                    message = Strings.Get("not_enough_resource");
                uiManager.ShowTextPopup(new PopupText.PopupData(message, pos));
            }
        }

        public override void Show()
        {
            BuildUp();
            // base.Show runs only after the half-second fade-in completes.
            canvasGroup.DOFade(1.0f, 0.5f).OnComplete(() => base.Show());
        }

        public override void Close(Action onHide = null)
        {
            // The onHide callback reaches the base close only after the fade-out completes.
            canvasGroup.DOFade(0.0f, 0.5f).OnComplete(() => base.Close(onHide));
        }
    }
}
