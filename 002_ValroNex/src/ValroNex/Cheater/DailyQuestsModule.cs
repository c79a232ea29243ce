/*
 * Offers a single debug button that asks the injected daily quest controller to regenerate the
 * current quests, shown only while the scene named "Farm" is active.
 */
using Discord;
using ValroNex.DailyQuests;
using ValroNex.Extensions;
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ValroNex.Cheater
{
    public class DailyQuestsModule : CheaterModule
    {
#pragma warning disable 0649
        [Dependency]
        private DailyQuestController dailyQuestController;
#pragma warning restore 0649

        public DailyQuestsModule() : base()
        {
            Core.BuildUp(this);

            Cheats = new Cheat[]
            {
                new Cheat()
                {
                    Name = "Regenerate",
                    OnClicked = () => dailyQuestController.RegenerateQuests()
                }
            };
        }

        public override string Name
        {
            get
            {
                return "Daily Quests";
            }
        }

        public override bool IsActive
        {
            get
            {
                return SceneManager.GetActiveScene().name.Equals("Farm");
            }
        }

        public override int Priority
        {
            get
            {
                // Same priority as the daily bonus module.
                return 1;
            }
        }
    }
}
