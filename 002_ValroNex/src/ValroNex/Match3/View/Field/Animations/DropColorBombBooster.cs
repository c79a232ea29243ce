/*
 * Plays a helper animal delivering a color bomb. The constructor shifts the drop point by the
 * configured "dropColorBomb" offset. The coroutine then takes an animal, a bomb and a puff effect
 * from the queue, drops the bomb over three yielded stages and returns each object to the pool.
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
    public class DropColorBombBooster : FieldAnimation {
        [Dependency]
        Reference<LittleAnimalSettings> settingsRef;
        Vector3 position;
        bool isRight;

        public DropColorBombBooster(FieldAnimationQueue queue, Vector3 position, bool isRight, Duration time) : base(queue, time) {
            // Fills the [Dependency] fields, so it has to come before the settings lookup below.
            Core.BuildUp(this);

            var options = settings.GetTransformOptions("dropColorBomb");
            this.position = position + options.TargetPosition;
            this.isRight = isRight;
        } 
                
        LittleAnimalSettings settings { 
            get { return settingsRef.Value; }
        }

        protected override IEnumerable DuringCoroutine() {
            var puppy = Queue.GetLittleAnimal();
            var colorBomb = Queue.GetColorBomb();
            var wushFX = Queue.GetPuppyFX();
            puppy.SetPosition(position);
            puppy.DropColorBomb(isRight);
            wushFX.PlayAt(puppy.RootObject.gameObject.transform.position);
            // The bomb rides on the animal until the next stage calls DropTo.
            puppy.Attach(colorBomb.GameObject);
            yield return 0;
            colorBomb.DropTo(position);
            yield return 1;
            Queue.PutOntoPool(colorBomb.GameObject);
            yield return 2;
            // The closing puff returns itself to the pool from its completion callback, while the
            // animal goes back to the pool at once.
            wushFX.PlayAt(puppy.RootObject.gameObject.transform.position,
                          () => Queue.PutOntoPool(wushFX.gameobject)); 
            Queue.PutOntoPool(puppy.GameObject);
		}  
    }
}
