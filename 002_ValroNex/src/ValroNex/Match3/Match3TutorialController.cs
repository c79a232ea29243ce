/*
 * Chooses and starts the tutorial chain for the current match-3 level. On Start it picks blocks by
 * the started level's type. Default levels take the blocks from the container injected as
 * Match3Tutorials. Snow adventure levels get a fixed list of four new blocks. Any other type
 * throws ArgumentOutOfRangeException. Skipping also lifts swap denial and replaces the allowed
 * input points with an empty list.
 */
using System;
using System.Collections.Generic;
using Discord;
using Opencoding.CommandHandlerSystem;
using Opencoding.CommandHandlerSystem.Attributes;
using UnityDI;
using UnityEngine;
using ValroNex.Match3.View;
using ValroNex.Tutorial;
using UnityEngine.Events;

namespace ValroNex.Match3
{
    public class Match3TutorialController : TutorialController
    {
        [SerializeField]
        private FarmTutorialPanel tutorialPanel;

        protected override FarmTutorialPanel TutorialPanel { get { return tutorialPanel; } }

        [Dependency]
        protected Reference<ViewController> fieldViewController;
        [Dependency]
        protected Reference<Match3InputController> inputController;
        [Dependency]
        protected IMatch3Controller match3Controller;
        
        [Dependency("Match3Tutorials")]
        private Reference<TutorialBlockContainer> match3Tutorials;
        

        public Match3TutorialController()
        {
            
        }

        private void Start()
        {
            // Runs once on Start; the chosen chain is passed to Activate.
            Activate(ChooseChain());
        }


        /// <summary>
        /// Exposed as a console command; after the base skip, it resets the swap and input limits
        /// that lessons set.
        /// </summary>
        [CommandHandler]
        protected override void SkipTutorial()
        {
            base.SkipTutorial();
            fieldViewController.Value.SwapDenied = false;
            inputController.Value.ProcessedPoints = new List<Point>();
        }

        private IEnumerable<TutorialBlock> ChooseChain()
        {
            switch (match3Controller.StartedLevel.Type)
            {
                case LevelType.Default:
                    return DefaultChain;
                case LevelType.SnowAdventureEvent:
                    return SnowAdventureChain;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
         
        private IEnumerable<TutorialBlock> DefaultChain
        {
            get { return match3Tutorials.Value.GetTutorialBlocks(); }
        }

        /// <summary>
        /// A new array of new blocks is built on every get.
        /// </summary>
        private IEnumerable<TutorialBlock> SnowAdventureChain
        {
            get
            {
                return new TutorialBlock[]
                {
                    new Match3ContainerBlock(),
                    new Match3SuperStoneBlock(),
                    new BushBlock(),
                    new IceBarrierBlock()
                };
            }
        }
    }
}
