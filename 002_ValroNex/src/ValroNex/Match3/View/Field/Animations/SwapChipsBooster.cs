/*
 * Stages two helper animals swapping a pair of pieces, with both endpoints shifted by the
 * "swapChips" offset. The first animal appears at from, while the second waits hidden at to until
 * the next stage. Both animals then dig. After stages 2 to 4 pass with no new calls, both puffs
 * pool themselves and both animals go back to the pool.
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
    public class SwapChipsBooster : FieldAnimation {
        [Dependency]
        Reference<LittleAnimalSettings> settingsRef;
        Vector3 from;
        Vector3 to;
        bool firstSide;
        bool secondSide;
        
        public SwapChipsBooster(FieldAnimationQueue queue, Vector3 from, Vector3 to, bool firstSide, bool secondSide, Duration time) : base(queue, time) {
            Core.BuildUp(this);

            // The same offset is added to both points, so the distance and direction between them
            // stay unchanged.
            var options = settings.GetTransformOptions("swapChips");
            this.from = from + options.TargetPosition;  
            this.to = to + options.TargetPosition;
            this.firstSide = firstSide; 
            this.secondSide = secondSide;
        } 
                
        LittleAnimalSettings settings { 
            get { return settingsRef.Value; }
        }

        protected override IEnumerable DuringCoroutine() {
            // Only indices 0 and 1 are read, so the queue must supply at least two animals.
            LittleAnimal[] puppies = Queue.GetLittleAnimalForSwap();
            var wushFX1 = Queue.GetPuppyFX();
            var wushFX2 = Queue.GetPuppyFX();
            puppies[0].SetPosition(from);
            puppies[0].SwapChips(firstSide);
            wushFX1.PlayAt(puppies[0].RootObject.transform.position);
            puppies[1].Hide();
            puppies[1].SetPosition(to);
            yield return 0;
            puppies[1].Show();
            puppies[1].SwapChips(secondSide);
            wushFX2.PlayAt(puppies[1].RootObject.transform.position);
            yield return 1;
            puppies[0].Dig();
            puppies[1].Dig();
            // Stages 2 to 4 add no calls; they only hold the coroutine while the dig animations
            // play.
            yield return 2;
            yield return 3;
            yield return 4;
            wushFX1.PlayAt(puppies[0].RootObject.transform.position, 
                           () => Queue.PutOntoPool(wushFX1.gameobject));
            wushFX2.PlayAt(puppies[1].RootObject.transform.position, 
                           () => Queue.PutOntoPool(wushFX2.gameobject));
            Queue.PutOntoPool(puppies[0].GameObject);
            Queue.PutOntoPool(puppies[1].GameObject);
		}  
    }
}
