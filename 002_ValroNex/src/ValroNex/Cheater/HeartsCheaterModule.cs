/*
 * Adds debug buttons that raise or lower the match-3 life count, toggle infinite lives, and give
 * or take a heart from a farm animal. Life changes are reported to the daily quest controller so
 * quests count them as if they happened in play. The controllers are injected in the constructor,
 * and the animal handler is resolved by the name "MyFarm".
 */
using Discord;
using ValroNex.DailyQuests;
using ValroNex.Farm;
using ValroNex.Match3;
using System;
using System.Linq;
using UnityDI;
using UnityEngine;

namespace ValroNex.Cheater
{
    public class HeartsCheaterModule : CheaterModule
    {
#pragma warning disable 0649
        [Dependency]
        private IMatch3Controller match3Controller;
        [Dependency]
        protected DailyQuestController dailyQuestController;
        [Dependency("MyFarm")]
        private FarmControllerAnimalHandler farmAnimalController;
#pragma warning restore 0649

        public HeartsCheaterModule(CheaterViewStylesGetter stylesGetter) : base()
        {
            Core.BuildUp(this);

            // Picks the first fully upgraded animal whose heart state differs from the wanted one.
            // With animals A (heart) and B (no heart), adding changes B and spending changes A. If
            // no animal matches, nothing happens.
            Action<bool> changeAnimalHeart = (needAdd) =>
            {
                var animal = farmAnimalController.FarmAnimals.FirstOrDefault((a) => a.IsFullyUpgraded && a.HasHeart() != needAdd);
                if (animal == null)
                {
                    return;
                }

                // After the heart is set, the wish and its indicator are refreshed so the animal's
                // display matches the new state.
                Action setHeart = needAdd ? (Action)animal.ActivateHeart : (Action)animal.DeactivateHeart;
                setHeart();
                animal.UpdateWish();
                animal.Wish.UpdateIndicator();
            };

            Cheats = new Cheat[]
            {
                new Cheat
                {
                    Name = "Add Heart",
                    OnClicked = () =>
                                {
                                    // The cap check keeps the count within MaxLives, and the quest
                                    // event is sent only when a life was actually restored.
                                    if(match3Controller.Lives < match3Controller.MaxLives)
                                    {
                                        match3Controller.RestoreLife();
                                        dailyQuestController.NotifyEventHappened(DailyQuestEvent.GatherHeart);
                                    }
                                },
                    OnDraw = (rect) => GUI.Label(rect, string.Format("Add heart ({0})", match3Controller.Lives), stylesGetter.ButtonStyle)
                },

                new Cheat
                {
                    Name = "Spend Heart",
                    OnClicked = () =>
                                {
                                    // Spending is skipped at zero lives, so LoseHeart is not
                                    // reported for a life that did not exist.
                                    if(match3Controller.Lives > 0)
                                    {
                                        match3Controller.TryLoseLife();
                                        dailyQuestController.NotifyEventHappened(DailyQuestEvent.LoseHeart);
                                    }
                                },
                    OnDraw = (rect) => GUI.Label(rect, string.Format("Spend heart ({0})", match3Controller.Lives), stylesGetter.ButtonStyle)
                },

                new Cheat()
                {
                    Name = "Infinite lives",
                    OnClicked = () =>
                                {
                                    // When infinite lives are on, a duration of one tick switches
                                    // them off almost at once; otherwise they are granted for 24
                                    // hours.
                                    match3Controller.ApplyInfiniteLives(match3Controller.HasInfiniteLives ? TimeSpan.FromTicks(1) : TimeSpan.FromHours(24));
                                },
                    OnDraw = (rect) => GUI.Label(rect, "On/off infinity lives", stylesGetter.ButtonStyle)
                },

                new Cheat
                {
                    Name = "Add Animal Heart",
                    OnClicked = () =>
                                {
                                    changeAnimalHeart(true);
                                },
                    OnDraw = (rect) => GUI.Label(rect, "Add animal heart", stylesGetter.ButtonStyle)
                },

                new Cheat
                {
                    Name = "Spend Animal Heart",
                    OnClicked = () =>
                                {
                                    changeAnimalHeart(false);
                                },
                    OnDraw = (rect) => GUI.Label(rect, "Spend animal heart", stylesGetter.ButtonStyle)
                }
            };
        }

        public override string Name
        {
            get
            {
                return "Hearts";
            }
        }

        private void AddHeart()
        {

        }

        #region CheaterModule

        public void Activate()
        {
        }

        public void DrawCustomModule(Rect rect)
        {
        }

        public void OnSelect()
        {
        }

        public void OnDeselect()
        {
        }
        #endregion
    }
}
