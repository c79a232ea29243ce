/*
 * Turns per-archetype lists of animator states from the asset into behaviour objects an animal's
 * animator can run. GetBehaviours merges matching entries into one map keyed by behaviour. Each
 * BehaviourData builds a StatesBehaviour, which plays its states in order, advances when the
 * animator reports the current state finished, and raises OnComplete once after the last.
 * EmptyBehaviour completes on entry. CustomSequenceBehaviour completes when its sequence raises
 * Finished.
 */
using System;
using System.Collections.Generic;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Animals;
using UnityEngine;

namespace ValroNex.Farm.Animals
{
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/AnimalAnimatorBehavioursDB", AssetBundle = "farm/base_db")]
    public class AnimalAnimatorBehavioursDB : ScriptableObject
    {
        [Serializable]
        public class Item
        {
            /// <summary>Archetypes using these behaviours; None = every animal.</summary>
            public AnimalArcheType Animals;
            public List<AnimalBehaviours.BehaviourData> Behaviours = new List<AnimalBehaviours.BehaviourData>();
        }

        [SerializeField]
        private List<Item> items = new List<Item>();

        /// <summary>
        /// Items are read in list order, and a later match replaces an earlier one for the same
        /// behaviour, so general (None) entries listed first are overridden by archetype entries
        /// listed after them. Example: item 0 (None) gives behaviours P and Q, and item 1
        /// (archetype X) gives P; an X animal gets item 1's P and item 0's Q. A type that no item
        /// matches gets an empty map, not null.
        /// </summary>
        public Dictionary<AnimalBehaviour, AnimalBehaviours.BehaviourData> GetBehaviours(AnimalType type)
        {
            var archeType = type == AnimalType.Dog ? AnimalArcheType.Dog : type.ToArcheType();
            var result = new Dictionary<AnimalBehaviour, AnimalBehaviours.BehaviourData>();
            foreach (var item in items)
            {
                if (item.Animals == AnimalArcheType.None || item.Animals.Has(archeType))
                {
                    foreach (var data in item.Behaviours)
                    {
                        result[data.Behaviour] = data;
                    }
                }
            }
            return result;
        }
    }

    public static class AnimalBehaviours
    {
        [Serializable]
        public class BehaviourData
        {
            public AnimalBehaviour Behaviour;
            /// <summary>Animator states played one after another.</summary>
            public AnimalAnimatorState[] States = new AnimalAnimatorState[0];
            /// <summary>A looped behaviour lasts until another replaces it.</summary>
            public bool Loop;

            /// <summary>
            /// Each call returns a new StatesBehaviour with its own position in the states; all of
            /// them read this same data.
            /// </summary>
            public AnimalAnimatorBehaviour GenerateBehaviour(AnimalType type)
            {
                return new StatesBehaviour(this);
            }
        }

        /// <summary>Plays its states; a one-shot behaviour completes when the last state finishes.</summary>
        private class StatesBehaviour : AnimalAnimatorBehaviour
        {
            private readonly BehaviourData data;
            /// <summary>
            /// Position of the state now playing; it reaches States.Length after the last state
            /// finishes.
            /// </summary>
            private int index;

            public StatesBehaviour(BehaviourData data)
            {
                this.data = data;
                Type = data.Behaviour;
            }

            public AnimalAnimator Animator { get; set; }
            public Action OnStarted { get; set; }
            public Action OnComplete { get; set; }
            public Action OnKill { get; set; }
            public AnimalBehaviour Type { get; set; }
            public bool IsComplete { get; private set; }

            /// <summary>
            /// Enter clears IsComplete and starts again from the first state, so one instance can
            /// run again after it completed, exited or was killed.
            /// </summary>
            public void Enter(bool instantly)
            {
                IsComplete = false;
                index = 0;
                if (OnStarted != null)
                {
                    OnStarted();
                }
                PlayCurrent();
            }

            private void PlayCurrent()
            {
                if (index < data.States.Length)
                {
                    Animator.SetActiveStateFlag(data.States[index]);
                    Animator.Play(data.States[index]);
                    // The behaviour waits for OnStateFinished when it loops, when there is no
                    // Unity Animator, or when that Animator has a controller; only an Animator
                    // without a controller falls through.
                    if (data.Loop || Animator.Animator == null || Animator.Animator.runtimeAnimatorController != null)
                    {
                        return; // the animator reports when the state finishes
                    }
                    // With no controller only the first state is played, and the behaviour
                    // completes at once.
                    index = data.States.Length - 1; // no animation to wait for
                }
                // Also reached with an empty States array, even a looped one. Example with States
                // [A, B]: Enter plays A, A's finish plays B, and B's finish moves the index to 2
                // and completes.
                Complete();
            }

            /// <summary>
            /// The guard makes OnComplete fire at most once per Enter, and not at all after Exit or
            /// Kill.
            /// </summary>
            private void Complete()
            {
                if (IsComplete)
                {
                    return;
                }
                IsComplete = true;
                if (OnComplete != null)
                {
                    OnComplete();
                }
            }

            /// <summary>
            /// Exit calls the given callback, not OnComplete, and marks the behaviour complete so
            /// later finish reports are ignored.
            /// </summary>
            public void Exit(Action onComplete)
            {
                IsComplete = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }

            public void Kill()
            {
                IsComplete = true;
                if (OnKill != null)
                {
                    OnKill();
                }
            }

            public void OnStateEntered(AnimalAnimatorState state)
            {
            }

            public void OnStateExited(AnimalAnimatorState state)
            {
            }

            public void OnStateFinished(AnimalAnimatorState state)
            {
                // Finish reports are ignored once complete, for any state but the current one, and
                // for looped behaviours. A loop therefore stays on its first state until another
                // behaviour replaces it.
                if (IsComplete || data.Loop || index >= data.States.Length || state != data.States[index])
                {
                    return;
                }
                index++;
                PlayCurrent();
            }
        }
    }

    /// <summary>Behaviour with nothing to play: it completes as soon as it enters.</summary>
    public class EmptyBehaviour : AnimalAnimatorBehaviour
    {
        public AnimalAnimator Animator { get; set; }
        public Action OnStarted { get; set; }
        public Action OnComplete { get; set; }
        public Action OnKill { get; set; }
        public AnimalBehaviour Type { get; set; } = AnimalBehaviour.None;
        /// <summary>
        /// Starts true and is never cleared, so this behaviour counts as done before, during and
        /// after Enter.
        /// </summary>
        public bool IsComplete { get; private set; } = true;

        public void Enter(bool instantly)
        {
            if (OnStarted != null)
            {
                OnStarted();
            }
            if (OnComplete != null)
            {
                OnComplete();
            }
        }

        public void Exit(Action onComplete)
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void Kill()
        {
            if (OnKill != null)
            {
                OnKill();
            }
        }

        public void OnStateEntered(AnimalAnimatorState state)
        {
        }

        public void OnStateExited(AnimalAnimatorState state)
        {
        }

        public void OnStateFinished(AnimalAnimatorState state)
        {
        }
    }

    /// <summary>Plays an animation sequence built by AnimalAnimator.CreateSequence.</summary>
    public class CustomSequenceBehaviour : AnimalAnimatorBehaviour
    {
        private readonly AnimalAnimationSequenceImplementation sequence;

        public CustomSequenceBehaviour(AnimalAnimationSequenceImplementation sequence)
        {
            this.sequence = sequence;
            // Subscribed once, for the object's whole life; the guard keeps OnComplete to one call
            // and blocks it after Kill.
            sequence.Finished += () =>
            {
                if (IsComplete)
                {
                    return;
                }
                IsComplete = true;
                if (OnComplete != null)
                {
                    OnComplete();
                }
            };
        }

        public AnimalAnimator Animator { get; set; }
        public Action OnStarted { get; set; }
        public Action OnComplete { get; set; }
        public Action OnKill { get; set; }
        public AnimalBehaviour Type { get; set; } = AnimalBehaviour.Custom;
        public bool IsComplete { get; private set; }

        public void Enter(bool instantly)
        {
            if (OnStarted != null)
            {
                OnStarted();
            }
            sequence.StartPlayback();
        }

        /// <summary>
        /// Kills the sequence first, then calls the given callback even if the sequence had already
        /// finished.
        /// </summary>
        public void Exit(Action onComplete)
        {
            Kill();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Stops the sequence and raises OnKill only while it is still running; after Finished or
        /// an earlier Kill it does nothing.
        /// </summary>
        public void Kill()
        {
            if (IsComplete)
            {
                return;
            }
            IsComplete = true;
            sequence.Kill();
            if (OnKill != null)
            {
                OnKill();
            }
        }

        public void OnStateEntered(AnimalAnimatorState state)
        {
        }

        public void OnStateExited(AnimalAnimatorState state)
        {
        }

        public void OnStateFinished(AnimalAnimatorState state)
        {
        }
    }
}
