/*
 * Adds two debug buttons to the cheat panel for the farm's daily bonus. One queues a daily bonus
 * event on the farm event queue, and the other ends a bonus animation that is already playing.
 * Both dependencies are injected by Core.BuildUp in the constructor and read through Reference
 * wrappers only when a button is clicked.
 */
using Discord;
using ValroNex.Extensions;
using ValroNex.Farm;
using ValroNex.Farm.DailyBonus;
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ValroNex.Cheater
{
    public class DailyBonusModule : CheaterModule
    {
#pragma warning disable 0649
        [Dependency]
        private Reference<FarmViewEventQueue> farmEventQueue;
        [Dependency]
        private Reference<DailyBonusView> dailyBonusView;
#pragma warning restore 0649

        public DailyBonusModule(CheaterViewStylesGetter stylesGetter) : base()
        {
            // Injection must run before any button is used, because each click handler reads the
            // injected fields.
            Core.BuildUp(this);

            Cheats = new Cheat[]
            {
                new Cheat()
                {
                    Name = "Start dBonus",
                    OnClicked = () => farmEventQueue.Value.AddEvent(new DailyBonusEvent()),
                    OnDraw = (rect) => GUI.Label(rect, "Start dBonus", stylesGetter.ButtonStyle)
                },
                new Cheat()
                {
                    Name = "Skip dBonus",
                    OnClicked = () =>
                        {
                            // Skipping only while IsPlaying is true keeps OnPlayingFinished from
                            // firing when no bonus is running.
                            if(dailyBonusView.Value.IsPlaying)
                            {
                                dailyBonusView.Value.OnPlayingFinished(true);
                            }
                        },
                    OnDraw = (rect) => GUI.Label(rect, "Skip dBonus", stylesGetter.ButtonStyle)
                }             
            };
        }

        public override string Name
        {
            get
            {
                return "Daily Bonus";
            }
        }

        public override bool IsActive
        {
            get
            {
                // The module shows only while the active scene is named exactly "Farm"; the
                // comparison is case-sensitive.
                return SceneManager.GetActiveScene().name.Equals("Farm");
            }
        }

        public override int Priority
        {
            get
            {
                return 1;
            }
        }
    }
}
