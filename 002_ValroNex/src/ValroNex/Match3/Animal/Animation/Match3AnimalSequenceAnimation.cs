/*
 * Plays a fixed chain of animator states, read from a sequence container, one after another. It
 * does this through a Match3AnimalAnimator that must be assigned to AnimalAnimator before Play or
 * Progress is used. Play clears the stop flag and cross-fades into the first state. Each
 * OnStateFinish callback then starts the next hash in the array, and finishing the last state
 * calls Stop, which cross-fades to the Root state.
 */
using System;

using UnityEngine;
using System.Linq;

namespace ValroNex.Match3.Animal.Animation
{
    public class Match3AnimalSequenceAnimation : AnimalAnimation
    {
        /// <summary>
        /// Hash of the animator's Root state; Stop cross-fades here to leave the chain.
        /// </summary>
        readonly int StopState = Animator.StringToHash("Root");

        float transitionOffset;
        Match3AnimalAnimator animator;
        AnimalCondition animalState;
        SingleStateHash[] statesHashes;

        /// <summary>
        /// Set by Stop and cleared by Play; while set, a finished middle state does not start the
        /// next one.
        /// </summary>
        bool needStop;

        public Match3AnimalSequenceAnimation(Match3AnimalSequenceContainer asset)
        {
            transitionOffset = asset.TransitionOffset;
            animalState = asset.State;
            statesHashes = asset.Hashes;
        }

        /// <summary>
        /// First and Last assume a non-empty array; an empty one throws IndexOutOfRangeException.
        /// </summary>
        SingleStateHash First { get { return statesHashes[0]; } }

        SingleStateHash Last { get { return statesHashes[statesHashes.Length - 1]; } }

        bool Containts(int hash)
        {
            return statesHashes.Any(x => x.Hash == hash);
        }

        int GetIndex(int hash)
        {
            return Array.FindIndex(statesHashes, x => x.Hash == hash);
        }

        public Match3AnimalAnimator AnimalAnimator
        {
            get { return animator; }
            set { animator = value; }
        }

        public AnimationProgress Progress
        {
            get
            {
                var activeState = AnimalAnimator.GetCurrentState();

                if (Containts(activeState))
                {
                    // Checked before Last, so a one-state sequence reports Begin, never End.
                    if (First.Hash == activeState)
                        return AnimationProgress.Begin;

                    if (Last.Hash == activeState)
                        return AnimationProgress.End;

                    return AnimationProgress.Loop;
                }

                return AnimationProgress.None;
            }
        }

        public AnimalCondition State { get { return animalState; } }

        public event Action OnFinish;

        public event Action OnStart;

        public void OnStateEnter(int hash) { }

        public void OnStateExit(int hash) { }

        public void OnStateFinish(int hash)
        {
            if (hash == Last.Hash)
                Stop();
            else if (!needStop)
            {
                // Only reached for states other than Last, so index + 1 stays in range for any
                // hash from the array: with hashes A, B, C, finishing A plays B and finishing B
                // plays C.
                var index = GetIndex(hash);
                AnimalAnimator.PlayState(statesHashes[index + 1].Hash);
            }
        }

        public void Play()
        {
            needStop = false;
            AnimalAnimator.CrossFadeState(First.Hash, transitionOffset);
        }

        public void Stop()
        {
            needStop = true;
            AnimalAnimator.CrossFadeState(StopState, transitionOffset);
        }
    }
}
