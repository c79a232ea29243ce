/*
 * On a tap, also plays Tap on every Animator found beneath this object when it woke.
 */
using System;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
    public class PondAreaGraphics : BuildingGraphics
    {
        private Animator[] animators;

        private void Awake()
        {
            animators = GetComponentsInChildren<Animator>();
        }

        /// <summary>
        /// The child animators play Tap even when the base call is refused by its checks.
        /// </summary>
        public override void PlayClickReaction(Action onComplete = null, Action onStart = null)
        {
            base.PlayClickReaction(onComplete, onStart);
            foreach (var anim in animators)
            {
                anim.Play("Tap");
            }
        }
    }
}
