/*
 * Adds Win Game, Lose Game and Add turns debug buttons for a match-3 game, each calling the
 * matching debug method on the injected game controller. The module is active only in the scene
 * named "Match". The controller is read through its Reference wrapper when a button is clicked, so
 * it only needs to exist by then.
 */
using Discord;
using ValroNex.Extensions;
using ValroNex.Match3;
using System;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ValroNex.Cheater
{
    public class Match3CheaterModule : CheaterModule
    {
        private Vector2 scrollPosition;

#pragma warning disable 0649
        [Dependency]
        private Reference<Match3GameController> match3GameController;
#pragma warning restore 0649

        public Match3CheaterModule() : base()
        {
            Core.BuildUp(this);

            // The list is copied into the Cheats array once, so later changes to the list would
            // not reach the panel.
            var cheats = new List<Cheat>();
            cheats.Add(new Cheat()
            {
                Name = "Win Game",
                OnClicked = () => match3GameController.Value.DebugWin()
            });
            cheats.Add(new Cheat()
            {
                Name = "Lose Game",
                OnClicked = () => match3GameController.Value.DebugLose()
            });
            cheats.Add(new Cheat()
            {
                Name = "Add turns",
                OnClicked = () => match3GameController.Value.DebugAddMoves()
            });

            Cheats = cheats.ToArray();
        }

        public override string Name
        {
            get
            {
                return "Match 3";
            }
        }

        public override bool IsActive
        {
            get
            {
                return SceneManager.GetActiveScene().name.Equals("Match");
            }
        }

        public override int Priority
        {
            get
            {
                // Priority 10, higher than the farm modules' 1.
                return 10;
            }
        }

        private void WinGame()
        {
            match3GameController.Value.DebugWin();
        }

        private void LoseGame()
        {
            match3GameController.Value.DebugLose();
        }

        private void AddMoves()
        {
            match3GameController.Value.DebugAddMoves();
        }
    }
}
