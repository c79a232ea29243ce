/*
 * Shows a stored helper animal carrying a passive booster chip to a cell. Before the first yield,
 * the booster is initialised from the given chip with its own lifetime, and a step effect, a puff
 * and a shadow are attached to the animal. Later stages drop the booster and play the interaction.
 * Then the shadow, the step effect and the animal are pooled, while the booster stays until its
 * lifetime ends.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using ValroNex.Match3.Animal.Little;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class SpawnPassiveBooster : FieldAnimation {
        private BaseChip chip;
        private Vector3 position;
        private int interaction;
        private float chipLifeTime;

        public SpawnPassiveBooster(FieldAnimationQueue queue, BaseChip chip, Vector3 position, int interaction, float chipLifeTime, Duration time) : base(queue, time) {
            this.chip = chip;
            this.position = position;
            this.interaction = interaction;
            this.chipLifeTime = chipLifeTime;
        }

        protected override IEnumerable DuringCoroutine() {
            var puppy = Queue.GetStoredLittleAnimal();
            puppy.SpawnPassiveBooster(position, Time.Duration );
            var passiveBooster = Queue.GetPassiveBoosterChip();
            passiveBooster.Init(chip);
            // The booster outlives this animation: the lifetime callback pools it after
            // chipLifeTime, not the end of the coroutine.
            passiveBooster.SetLifeTime(chipLifeTime, () => Queue.PutOntoPool(passiveBooster.GameObject));
            var step = Queue.GetStepFX();
            step.Launch();
            var wushFX = Queue.GetPuppyFX();
            wushFX.PlayAt(puppy.GameObject.transform.position);
            var shadow = Queue.GetShadow();
            // Parenting the shadow with a zero local position keeps it directly under the animal
            // as it moves.
            shadow.transform.SetParent(puppy.GameObject.transform);
            shadow.transform.localPosition = Vector3.zero;
            puppy.Attach(passiveBooster.GameObject);
            puppy.AttachStepFX(step.GameObject);
            yield return 0;
            puppy.DropPassiveBooster();
            puppy.Interaction(interaction);
            yield return 1;
            passiveBooster.DropTo(position);
            yield return 2;
            Queue.PutOntoPool(shadow);
            wushFX.PlayAt(puppy.GameObject.transform.position, 
                          () => Queue.PutOntoPool(wushFX.gameobject));
            step.Destroy();
            Queue.PutOntoPool(step.GameObject);
            Queue.PutOntoPool(puppy.GameObject);
        }
    }
}
