/*
 * Holds the animal's tuning data as a ScriptableObject asset marked for scene-scope injection from
 * the match3/base bundle. The data covers swap reaction rate, queue delay, jump height, start-up
 * liberation steps and cuffed pose, per-step final cascade and two-colour-bomb transforms,
 * interruption relations, and sound keys per animator state. Step arrays are read by iteration
 * through getters that first run a Check.True bounds test. CanContinue answers from the relations
 * and from the declared order of AnimalCondition values. GetAudioData turns the audio entries into
 * a dictionary keyed by state hash, and the serialisable helper types below carry the per-entry
 * data.
 */
using Discord;

using System.Collections.Generic;

using System.Linq;

using UnityEngine;

using ValroNex.Match3.Animal.Animation;

namespace ValroNex.Match3.Animal
{
    [CreateAssetMenu(fileName = "Match 3 Animal Settings", menuName = "ValroNex/Match3/Animal/Settings", order = 3)]
    [InjectableAsset(InjectableScope.Scene, "Animal/Animation/AnimalSettings", AssetBundle = "match3/base")]
    public class Match3AnimalSettings : BaseScriptableObject
    {

        /// <summary>
        /// Divisor for the swap counter in Match3AnimalBehaviour.OnSwap; every N-th swap reacts,
        /// and a value of 0 makes that modulo throw.
        /// </summary>
        [SerializeField]
        int swapReactionThreshold;

        [SerializeField]
        float queueDelay;

        [SerializeField]
        float jumpHeight;

        //Start Up Level Settings
        [Header("Start Up Settings")]

        [SerializeField]
        int liberationSteps;

        /// <summary>
        /// Euler angles applied to the animal and to its thorns when a start-up level begins.
        /// </summary>
        [SerializeField]
        Vector3 cuffedRotation;

        //final cascade
        [Header("Final Cascade")]

        [SerializeField]
        AnimationTransformOptions[] finalCascadeAnims;

        [SerializeField]
        AnimationTransformOptions finalCascadeDropOff;

        /// <summary>
        /// Indexed by the behaviour's jump counter, one entry per final cascade jump in order.
        /// </summary>
        [SerializeField]
        AnimationTransformOptions[] finalCascadeShortAnims;

        //two color bomb
        [Header("Two Color Bombs")]

        [SerializeField]
        [Tooltip("Отступ, необходимый, чтобы пес не перекрывал UI")]
        Vector3 twoColorBombStartOffet;

        [SerializeField]
        AnimationTransformOptions[] twoColorBombs;

        //Animation Relations
        [Header("Relations")]

        [SerializeField]
        [Tooltip("Соотношения, какие анимации могут быть прерваны определенными анимациями")]
        SequenceRelation[] sequenceRelations;

        //Audio
        [Header("Audio Settings")]
        
        [SerializeField]
        AnimalAudio audioData;

        public int SwapReactionThreshold { get { return swapReactionThreshold; } }

        public float QueueDelay { get { return queueDelay; } }

        /// <summary>
        /// Depends on the declared order of AnimalCondition: any condition declared before
        /// LargeCascade passes for TwoColorBombs without a relation entry. Otherwise only the first
        /// relation whose Condition matches is consulted, and a missing relation gives false.
        /// </summary>
        public bool CanContinue(AnimalCondition condition, AnimalCondition sequence)
        {
            //можно прервать любую короткую анимацию, стоящую в очереди, анимацией нокаута
            if (((int)condition) < (int)AnimalCondition.LargeCascade && sequence == AnimalCondition.TwoColorBombs)
                return true;

            var relation = sequenceRelations.FirstOrDefault(x => x.Condition == condition);
            return relation != null && relation.Sequences.Any(x => x == sequence);
        }

        public AnimationTransformOptions GetFinalCascadeStep(int iteration)
        {
            Check.True(iteration >= 0 & iteration < finalCascadeAnims.Length, "Final Cascade Options: There is no element with {0} index", iteration);
            return finalCascadeAnims[iteration];
        }

        public AnimationTransformOptions GetShortFinalCascadeStep(int iteration)
        {
            Check.True(iteration >= 0 & iteration < finalCascadeShortAnims.Length, "Short Final Cascade Options: There is no element with {0} index", iteration);
            return finalCascadeShortAnims[iteration];
        }

        public AnimationTransformOptions FinalCascadeDropOff { get { return finalCascadeDropOff; } }

        public AnimationTransformOptions GetTwoColorBombsStep(int iteration)
        {
            Check.True(iteration >= 0 & iteration < twoColorBombs.Length, "Two Color Bomb Options: There is no element with {0} index", iteration);
            return twoColorBombs[iteration];
        }

        public Vector3 TwoColorBombStartOffet { get { return twoColorBombStartOffet; } }

        public float JumpHeight { get { return jumpHeight; } }

        public int LiberationSteps { get { return liberationSteps; } }

        public Vector3 CuffedRotation { get { return cuffedRotation; } }

        /// <summary>
        /// Builds a fresh dictionary on each call.
        /// </summary>
        public Dictionary<int, string[]> GetAudioData()
        {
            return audioData.GetAudioData();
        }
    }

    /// <summary>
    /// One rule read by CanContinue: it returns true when the asked sequence is listed in Sequences
    /// for this Condition.
    /// </summary>
    [System.Serializable]
    public class SequenceRelation
    {
        [SerializeField]
        AnimalCondition condition;

        [SerializeField]
        AnimalCondition[] sequences;

        public AnimalCondition Condition { get { return condition; } }

        public AnimalCondition[] Sequences { get { return sequences; } }
    }

    /// <summary>
    /// Target transform and easing curves for one animation step; the behaviour adds TargetPosition
    /// as an offset rather than using it as an absolute point, and passes TargetRotation as Euler
    /// angles.
    /// </summary>
    [System.Serializable]
    public class AnimationTransformOptions
    {
        [SerializeField]
        AnimalCondition condition;

        [SerializeField]
        Vector3 targetPosition;

        [SerializeField]
        AnimationCurve positionCurve;

        [SerializeField]
        Vector3 targetRotation;

        [SerializeField]
        AnimationCurve rotationEase;

        [SerializeField]
        Vector3 targetScale;

        [SerializeField]
        AnimationCurve scaleCurve;

        public AnimalCondition Condition { get { return condition; } }

        public Vector3 TargetPosition { get { return targetPosition; } }

        public AnimationCurve PositionCurve { get { return positionCurve; } }

        public Vector3 TargetRotation { get { return targetRotation; } }

        /// <summary>
        /// The same rotation as a quaternion, converted from Euler degrees on each read.
        /// </summary>
        public Quaternion TargetQuaternion { get { return Quaternion.Euler(targetRotation); } }

        public AnimationCurve RotationEase { get { return rotationEase; } }

        public Vector3 TargetScale { get { return targetScale; } }

        public AnimationCurve ScaleCurve { get { return scaleCurve; } }
    }

    [System.Serializable]
    public class AnimalAudio
    {
        [SerializeField]
        Element[] data;

        /// <summary>
        /// Keys are Animator.StringToHash of state names, the same hashing used for the animator's
        /// state hashes; a repeated state name makes Dictionary.Add throw ArgumentException. The
        /// sound key arrays are stored as they are, not copied.
        /// </summary>
        public Dictionary<int, string[]> GetAudioData()
        {
            var result = new Dictionary<int, string[]>();

            for (int i = 0; i < data.Length; i++)
                result.Add(Animator.StringToHash(data[i].AnimalState), data[i].SoundKeys);

            return result;
        }

        /// <summary>
        /// Pairs one animator state name with its sound keys.
        /// </summary>
        [System.Serializable]
        public class Element
        {
            [SerializeField]
            string animalState;

            [SerializeField]
            string[] soundKey;

            public string AnimalState { get { return animalState; } }

            public string[] SoundKeys { get { return soundKey; } }
        }

    }
}
