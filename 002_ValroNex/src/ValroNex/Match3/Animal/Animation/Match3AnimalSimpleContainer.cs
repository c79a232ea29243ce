/*
 * Asset that holds the serialized animation entries for one condition and hands them out as hash
 * arrays. GetAnimation builds a new animation object over this container each time it is called.
 */
using System.Linq;
using UnityEngine;

namespace ValroNex.Match3.Animal.Animation
{
    // The dog's animations for one condition: single states and begin-loop-end triples, one picked at random.
    [CreateAssetMenu(fileName = "Match3 Simple Contaier", menuName = "ValroNex/Match3/Animal/Simple Container", order = 3)]
    public class Match3AnimalSimpleContainer : Match3AnimalAnimationContainer
    {
        /// <summary>
        /// Limited to 0..1 in the inspector.
        /// </summary>
        [Range(0f, 1f)]
        [SerializeField]
        float transitionOffset;

        [SerializeField]
        SingleStateAnim[] singles = new SingleStateAnim[0];

        [SerializeField]
        ThreeStateAnim[] triples = new ThreeStateAnim[0];

        public float TransitionOffset { get { return transitionOffset; } }

        /// <summary>
        /// Both hash properties build a new array on every read from the serialized entries.
        /// </summary>
        public SingleStateHash[] SingleHashes { get { return singles.Select(x => x.ToHash()).ToArray(); } }

        public ThreeStateHash[] TripleHashes { get { return triples.Select(x => x.ToHash()).ToArray(); } }

        public override AnimalAnimation GetAnimation()
        {
            return new Match3AnimalSimpleAnimation(this);
        }
    }
}
