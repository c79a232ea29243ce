/*
 * Editor-created asset holding the ordered states and cross-fade time for a sequence animation;
 * GetAnimation builds a new Match3AnimalSequenceAnimation from it on each call.
 */
using System;

using UnityEngine;

using System.Linq;

namespace ValroNex.Match3.Animal.Animation
{
    [CreateAssetMenu(fileName = "Match3 Simple Contaier", menuName = "ValroNex/Match3/Animal/Sequence Container", order = 4)]
    public class Match3AnimalSequenceContainer : Match3AnimalAnimationContainer
    {
        [Range(0f, 1f)]
        [SerializeField]
        float transitionOffset;

        [SerializeField]
        SingleStateAnim[] anims;

        public float TransitionOffset { get { return transitionOffset; } }

        public SingleStateAnim[] Anims { get { return anims; } }

        /// <summary>
        /// Builds a new array on every read, so each animation created from the asset holds its
        /// own.
        /// </summary>
        public SingleStateHash[] Hashes { get { return anims.Select(x => x.ToHash()).ToArray(); } }

        public override AnimalAnimation GetAnimation()
        {
            return new Match3AnimalSequenceAnimation(this);
        }
    }
}
