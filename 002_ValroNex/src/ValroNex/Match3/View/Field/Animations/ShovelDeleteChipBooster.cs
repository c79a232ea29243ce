/*
 * Stages a shovel dig-out around a helper animal, with the target point shifted by the "shovel"
 * offset. While the animal is hidden, the shovel falls from the queue's fall height and digs in.
 * The animal then appears and takes the shovel, which digs out and is detached. At the end the
 * animal, the shovel and the puff all go back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;
using UnityDI;
using Discord;
using ValroNex.Match3.Animal.Little;
using ValroNex.Match3.Animal;

namespace ValroNex.Match3.View.Field.Animations {
    public class ShovelDeleteChipBooster : FieldAnimation {
        [Dependency]
        Reference<LittleAnimalSettings> settingsRef;
        Vector3 position;
        bool isRight;

        public ShovelDeleteChipBooster(FieldAnimationQueue queue, Vector3 position, bool isRight, Duration time) : base(queue, time) {
            Core.BuildUp(this);

            var options = settings.GetTransformOptions("shovel");
            this.position = position + options.TargetPosition;
            this.isRight = isRight;
        } 
                
        LittleAnimalSettings settings { 
            get { return settingsRef.Value; }
        }

        protected override IEnumerable DuringCoroutine() {
            return Shovel();
        }
        
        IEnumerable Shovel() {
            var puppy = Queue.GetLittleAnimal();
            var shovel = Queue.GetShovel();
            var wushFX = Queue.GetPuppyFX();
            puppy.SetPosition(position);
            // The animal stays hidden during stage 0, so only the falling shovel shows; Show
            // brings it back after the first yield.
            puppy.Hide();
            // The fall is timed by Time[0], which matches the stage that yields 0.
            shovel.Fall(position, Queue.GetShovelFallHeight(), Time[0]);
            shovel.DigIn();
            yield return 0;
            puppy.Show();
            puppy.Shovel(isRight);
            wushFX.PlayAt(puppy.RootObject.transform.position);
            yield return 1;
            // From here the shovel is attached to the animal while DigOut plays; Detach in the
            // next stage lets go of it.
            puppy.Attach(shovel.GameObject, true);
            shovel.DigOut();
            yield return 2;
            shovel.Detach();
            yield return 3;
            // The puff pools itself when it finishes; the animal and the shovel go back to the
            // pool immediately.
            wushFX.PlayAt(puppy.RootObject.transform.position,
                          () => Queue.PutOntoPool(wushFX.gameobject));
            Queue.PutOntoPool(puppy.GameObject);
            Queue.PutOntoPool(shovel.GameObject);
        }  
    }
}
