/*
 * Base for a group of tutorial steps. Init injects the dependencies and then runs the subclass
 * setup. CheckTriggers runs the subclass trigger check only while the block is active, and
 * subclasses set that flag through CheckIfActive from the trigger system. OnDestroy stops the
 * delayed actions started through DoAfterDelay. The helpers below drive the shared farm tutorial
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Discord;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
    public abstract class TutorialBlock
    {
        [Dependency] public TriggerSystem triggerSystem;
        [Dependency] public Core core;
        [Dependency] protected Reference<FarmTutorialPanel> tutorialPanelReference;

        private readonly List<Coroutine> delays = new List<Coroutine>();
        private bool isActive;
        private bool isBlockFinished;

        public string BlockId { get; protected set; }

        public FarmTutorialPanel tutorialPanel { get { return tutorialPanelReference.Value; } }

        public Vector2 gameSize { get { return new Vector2(Screen.width, Screen.height); } }

        public Camera mainCamera { get { return Camera.main; } }

        public bool IsBlockFinished
        {
            // True when the local flag is set or, if BlockId is set, when the trigger system
            // reports the block finished; with a null BlockId only the local flag counts.
            get { return isBlockFinished || (BlockId != null && triggerSystem.IsBlockFinished(BlockId)); }
            set { isBlockFinished = value; }
        }

        /// <summary>
        /// BuildUp must run before InitImpl, since the dependency fields are unset until it does.
        /// </summary>
        public void Init()
        {
            Core.BuildUp(this);
            InitImpl();
        }

        public void CheckTriggers()
        {
            if (isActive)
                CheckTriggersImpl();
        }

        public virtual void OnDestroy()
        {
            foreach (var delay in delays)
                if (delay != null)
                    core.StopCoroutine(delay);
            delays.Clear();
        }

        protected abstract void InitImpl();

        protected abstract void CheckTriggersImpl();

        protected void CheckIfActive(string blockId)
        {
            // The block is active only if the trigger system has it and its status is not
            // FINISHED; an unknown id leaves it inactive.
            isActive = triggerSystem.HasBlock(blockId) && triggerSystem.GetBlockStatus(blockId) != BlockStatus.FINISHED;
        }

        protected Coroutine DoAfterDelay(float delay, Action action)
        {
            var coroutine = core.StartCoroutine(Delay(delay, action));
            delays.Add(coroutine);
            return coroutine;
        }

        private static IEnumerator Delay(float delay, Action action)
        {
            // With a zero or negative delay the action runs without yielding, inside the
            // StartCoroutine call.
            if (delay > 0f)
                yield return new WaitForSeconds(delay);
            action();
        }

        protected void ShowEmptyBuilder()
        {
            tutorialPanel.CreateBuilder()
                .SetMode(FarmTutorialPanel.Mode.Empty)
                .SetCloseOnClick(false)
                .SetCloseOnInteraction(false)
                .Show();
        }

        protected void ClearTutorialPanel()
        {
            tutorialPanel.Hide(true);
        }

        protected Vector2 GetDefaultPopupPosition()
        {
            // The screen centre, e.g. (540, 960) on a 1080 by 1920 screen.
            return new Vector2(gameSize.x * 0.5f, gameSize.y * 0.5f);
        }

        protected static T FindObjectOfType<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }
    }
}
