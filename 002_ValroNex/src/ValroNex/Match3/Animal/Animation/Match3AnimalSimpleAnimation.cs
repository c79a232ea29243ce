/*
 * Plays one clip picked at random from the single-state clips and the three-part clips (begin,
 * loop, end) read from a simple container. It plays them through an AnimalAnimator that must be
 * set before Play or Progress is used. Play cross-fades to a single's hash or to a triple's Begin.
 * The animator's OnStateEnter and OnStateFinish callbacks then run the loop part: a negative Time
 * keeps it looping until Stop, a positive Time starts a timed wait on the animator, and once
 * neither is active the finished loop state is followed by its End. Finishing a single or a
 * triple's End raises OnFinish once and drops its subscribers.
 */
using System;

using UnityEngine;

using System.Linq;

namespace ValroNex.Match3.Animal.Animation
{
    public class Match3AnimalSimpleAnimation : AnimalAnimation
    {
        AnimalCondition state;
        float transitionOffset;

        SingleStateHash[] singles;
        ThreeStateHash[] triples;

        Match3AnimalAnimator animalAnimator;

        /// <summary>
        /// Non-null while a timed loop wait runs; CompleteAnimation sets it back to null when the
        /// wait ends.
        /// </summary>
        Coroutine waitCoroutine;

        bool loopUntilStop; //кидаем цикл до вызова стоп

        public Match3AnimalSimpleAnimation(Match3AnimalSimpleContainer asset)
        {
            state = asset.State;
            transitionOffset = asset.TransitionOffset;
            singles = asset.SingleHashes;
            triples = asset.TripleHashes;
        }

        public event Action OnStart;

        public event Action OnFinish;

        /// <summary>
        /// While true, a finished loop state does not move on to its End.
        /// </summary>
        public bool IsWaitToResume { get { return waitCoroutine != null || loopUntilStop; } }

        public bool HasSingles { get { return singles.Length > 0; } }

        public bool HasTriples { get { return triples.Length > 0; } }

        public Match3AnimalAnimator AnimalAnimator
        {
            get { return animalAnimator; }
            set { animalAnimator = value; }
        }

        public AnimalCondition State { get { return state; } }

        public AnimationProgress Progress
        {
            get
            {
                var activeState = AnimalAnimator.GetCurrentState();

                // Singles are checked first and report End, since they consist of one state.
                if (singles.Any(x => x.Hash == activeState))
                    return AnimationProgress.End;

                var t = triples.FirstOrDefault(x => x.Begin == activeState || x.Loop == activeState || x.End == activeState);

                if (t != null)
                {
                    if (t.Begin == activeState)
                        return AnimationProgress.Begin;
                    else if (t.Loop == activeState)
                        return AnimationProgress.Loop;
                    else if (t.End == activeState)
                        return AnimationProgress.End;
                }

                return AnimationProgress.None;
            }
        }

        public void Play()
        {
            var hash = SelectAnim();
            AnimalAnimator.CrossFadeState(hash, transitionOffset);
        }

        /// <summary>
        /// Only clears the endless-loop flag, so the next finish of the loop state plays its End; a
        /// running timed wait is not cancelled here.
        /// </summary>
        public void Stop()
        {
            loopUntilStop = false;
        }

        public void OnStateEnter(int hash)
        {
            if (HasTriples)
            {
                //начальные и конечные обрабатываются внутри самой анимации
                var t = triples.FirstOrDefault(x => x.Loop == hash);

                // Skipped while a wait or endless loop is already active, so entering the loop
                // state again does not start a second wait; a Time of exactly 0 sets neither, so
                // the loop ends at its first finish.
                if (t != null && !IsWaitToResume)
                {
                    if (t.Time < 0)
                        loopUntilStop = true;
                    else if (t.Time > 0)
                        waitCoroutine = AnimalAnimator.Wait(t.Time, CompleteAnimation);
                }
            }
        }

        public void OnStateExit(int hash) { }

        /// <summary>
        /// When a loop state finishes during a wait, the first branch is skipped and the hash only
        /// acts if it is also listed as a single or an End.
        /// </summary>
        public void OnStateFinish(int hash)
        {
            //одиночная завершается со своим хешем, тройная завершится, когда достигнет своей конечной
            if (HasTriples && !IsWaitToResume && triples.Any(x => x.Loop == hash))
            {
                var t = triples.FirstOrDefault(x => x.Loop == hash);

                if (t != null)
                    AnimalAnimator.PlayState(t.End);
            }
            else if (singles.Any(x => x.Hash == hash) || triples.Any(x => x.End == hash))
                PlayOnFinish();
        }

        /// <summary>
        /// Callback for the animator's wait; clearing the coroutine lets the next finish of the
        /// loop state play End.
        /// </summary>
        void CompleteAnimation()
        {
            waitCoroutine = null;
        }

        #region Select Animation Strategy

        int GetRandomAnimIndex()
        {
            return UnityEngine.Random.Range(0, singles.Length + triples.Length);
        }

        int GetRandomSingleIndex()
        {
            return UnityEngine.Random.Range(0, singles.Length);
        }

        int GetRandomTripleIndex()
        {
            return UnityEngine.Random.Range(0, triples.Length);
        }

        int SelectAnim()
        {
            // Stays 0 when both arrays are empty, and Play then cross-fades to that hash.
            var hash = 0;

            if (HasSingles && HasTriples)
            {
                var index = GetRandomAnimIndex();

                // Indices past the singles map onto triples: with 2 singles and 3 triples,
                // Range(0, 5) yields 0 to 4, and 3 becomes triples[1].Begin.
                if (index >= singles.Length)
                {
                    index -= singles.Length;
                    hash = triples[index].Begin;
                }
                else
                    hash = singles[index].Hash;
            }
            else if (HasTriples)
            {
                var index = GetRandomTripleIndex();
                hash = triples[index].Begin;
            }
            else if (HasSingles)
            {
                var index = GetRandomSingleIndex();
                hash = singles[index].Hash;
            }

            return hash;
        }

        #endregion Select Animation Strategy

        void PlayOnFinish()
        {
            if (OnFinish != null)
            {
                OnFinish.Invoke();
                // Cleared after invoking, so each subscription fires for one finish only.
                OnFinish = null;
            }
        }
    }
}
