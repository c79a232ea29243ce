/*
 * Drives the match-3 animal. Game events call the public On... methods, which start or stop
 * AnimalCondition states on its Match3AnimalAnimator, and the animator's NothingToPlay event
 * brings back an idle pose of Fear, Static or a thorns variant. When the saga's ProceedLevel is 1,
 * the animal runs a start-up level instead: it is turned to a cuffed rotation, thorns are taken
 * from the object pool and gameplay triggers are ignored. On that level, match-line deletions are
 * recorded and later applied, through the callback from TryToSetFree, as liberation steps that
 * break the thorns. Final-cascade jumps and the drop-off move, rotate and scale the transform with
 * DOTween tweens while playing their conditions.
 */
using System;

using ValroNex.GameObjectPooling;

using ValroNex.Match3.Animal.Animation;

using UnityEngine;
using UnityEngine.EventSystems;

using ValroNex.Match3.Animal.StartUp;

using DG.Tweening;

using Discord;

using UnityDI;

using ValroNex.Saga;

using ValroNex.Match3.Settings.Graphics;

using ValroNex.Match3.Settings;

namespace ValroNex.Match3.Animal
{
	[InjectableSceneObject]
    public class Match3AnimalBehaviour : BaseMonoBehaviour, Match3Animal, IPointerClickHandler
    {
        #region Dependency

        [Dependency]
        Reference<Match3AnimalSettings> settingsRef;

        [Dependency]
        Reference<GameState> gameState;

        [Dependency]
        Reference<AnimationDurationSettings> animSettingsRef;

        [Dependency]
        GameObjectPool objectPool;

        [Dependency]
        Match3Settings match3settings;

        [Dependency]
        IMatch3Controller match3Controller;

        [Dependency]
        SagaInfo sagaController;

        #endregion Dependency

        #region Components

        [GetComponent(ComponentLocation.Self)]
        Match3AnimalAnimator animalAnimator;

        /// <summary>
        /// Set only on a start-up level by SpawnThorns; elsewhere it stays null, and the
        /// IsStartUpLevel check in OnLiberation keeps ProcessStartUpLiberation from reaching it.
        /// </summary>
        MatchThorns thorns;

        #endregion Components

        #region Fields

        //количество рваний цепи
        int liberationLevel = 0;
        //внутренний счетчик свапов
        int swapCount = -1;

        #endregion Fields

        #region Properties

        Match3AnimalSettings settings { get { return settingsRef.Value; } }

        GameState GameState { get { return gameState.Value; } }

        Match3AnimalAnimator AnimalAnimator { get { return animalAnimator; } }

        public GameObject GameObject { get { return gameObject; } }

        #endregion Properties

        //флаг ожидания свобождения (рвание цепи)
        bool WaitingForLiberation { get; set; }
        //количество экшенов, ожидающих освобождения
        int LiberationActionCount { get; set; } = 0;

        /// <summary>
        /// Decided once in StartAnimal; through CanProceed it blocks every gameplay trigger for the
        /// life of the object.
        /// </summary>
        bool IsStartUpLevel { get; set; }

        #region Proccess

        void Awake()
        {
            BuildUp();
        }

        //инитим стартовое состояние
        void Start()
        {
            AnimalAnimator.NothingToPlay += PlayIdleStatic;
            StartAnimal();
        }

        void StartCondition(AnimalCondition condition)
        {
            AnimalAnimator.Play(condition);
        }

        void StopCondition(AnimalCondition condition)
        {
            AnimalAnimator.Stop(condition);
        }

        #endregion Proccess

        #region On StartUp Level

        void StartAnimal()
        {
            // Level 1 of the saga is the start-up level with the thorns pose; any other level
            // begins from the ordinary idle pose.
            IsStartUpLevel = sagaController.ProceedLevel == 1;

            if (IsStartUpLevel)
                BeginStartUpLevel();
            else
                PlayIdleStatic();
        }

        #endregion

        #region Animation Triggers

        bool CanProceed { get { return !IsStartUpLevel; } }

        public void OnTap()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.Tap);
        }

        public void OnSwap()
        {
            // Counted before the start-up guard, so swaps on a start-up level still advance it.
            // Starting at -1 makes the first swap 0, which reacts: with a threshold of 3, swaps 1,
            // 4 and 7 play Swap. A threshold of 0 would make the modulo throw
            // DivideByZeroException.
            swapCount++;

            if (!CanProceed)
                return;

            // Fear is only tried on swaps that do not react, and needs Moves to equal the danger
            // threshold exactly.
            if (swapCount % settings.SwapReactionThreshold == 0)
                StartCondition(AnimalCondition.Swap);
            else if (GameState.Moves == match3settings.DangerMovesThreshold)
                StartCondition(AnimalCondition.Fear);
        }
        
        public void OnCollectGoal()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.GoalComplete);
        }

        public void OnContinuePlay()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.Continue);
        }

        public void OnMediumCascadeFinished()
        {
        }

        public void OnLargeCascadeFinished()
        {
        }

        public void OnBoosterHint()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.Hint);
        }

        public void OnFinalCascadeLaunched()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.FinalCascade);
        }

        public void OnFinalCascadeFinished()
        {
            if (!CanProceed)
                return;

            StopCondition(AnimalCondition.FinalCascade);
        }

        public void OnSeekerActivation()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.SeekerActivation);
        }

        public void OnSeekerExplosion()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.SeekerExplosion);
        }

        public void OnLineExplosion()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.LineExplosion);
        }

        public void OnAOEBomb1Explosion()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.BombStage1Explosion);
        }

        public void OnAOEBomb2Explosion()
        {
            if (!CanProceed)
                return;

            // Stage 1 is stopped before stage 2 starts so its condition is not left playing; the
            // colour bomb and seeker bonus pairs follow the same order.
            StopCondition(AnimalCondition.BombStage1Explosion);
            StartCondition(AnimalCondition.BombStage2Explosion);
        }

        public void OnColorBombActivated()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.ColorBombActivation);
        }

        public void OnColorBombExploded()
        {
            if (!CanProceed)
                return;

            StopCondition(AnimalCondition.ColorBombActivation);
            StartCondition(AnimalCondition.ColorBombExplosion);
        }

        public void OnBonusCombination()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.BonusCombination);
        }

        public void OnSeekerBonusActivation()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.SeekerWithBonusActivation);
        }

        public void OnSeekerBonusExplosion()
        {
            if (!CanProceed)
                return;

            StopCondition(AnimalCondition.SeekerWithBonusActivation);
            StartCondition(AnimalCondition.SeekerWithBonusExplosion);
        }

        #endregion Animation Triggers

        public bool IsIdle { get { return animalAnimator.IsStatic; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnTap();
        }

        public void OnAnimationFinished(AnimalCondition state)
        {
        }

        #region Idle Play

        /// <summary>
        /// Handles the animator's NothingToPlay event and also gives the first pose on levels other
        /// than the start-up one.
        /// </summary>
        public void PlayIdleStatic()
        {
            if (!IsStartUpLevel)
                PlayOrdinaryStatic();
            else
                PlayStartUpStatic();
        }

        void PlayOrdinaryStatic()
        {
            // Unlike OnSwap, any move count at or below the threshold picks Fear: with a threshold
            // of 5, Moves of 3 plays Fear.
            if (GameState.Moves <= match3settings.DangerMovesThreshold)
                StartCondition(AnimalCondition.Fear);
            else
                StartCondition(AnimalCondition.Static);
        }

        #endregion Idle Play

        #region Final Cascade

        public void OnFinalCascadeJump(Vector3 target, float time)
        {
            // A positive time postpones the jump through DoAfterDelay; zero or negative runs it at
            // once, as OnFinalCascadeDropOff does too.
            if (time > 0)
                DoAfterDelay(time, () => FinalCascadeJump(target));
            else
                FinalCascadeJump(target);
        }

        bool IsLevelHard
        {
            get { return match3Controller.LevelDifficulty == DifficultyLevel.Hard; }
        }

        /// <summary>
        /// Index into the short final cascade steps, advanced by every jump and never reset here,
        /// so the settings array needs one entry per jump; GetShortFinalCascadeStep checks the
        /// index against its length.
        /// </summary>
        int finalCascadeIteration = 0;

        AnimationTransformOptions GetFinalCascadeJumpOptions()
        {
            return settings.GetShortFinalCascadeStep(finalCascadeIteration);
        }

        void FinalCascadeJump(Vector3 target)
        {
            var animSettings = animSettingsRef.Value;
            var animOptions = GetFinalCascadeJumpOptions();
            finalCascadeIteration += 1;

            // The step's offset shifts both the animal and its target, so the tween keeps the
            // original displacement: at (0,0,0) aiming at (2,1,5) with offset (0,1,0), the animal
            // moves to (0,1,0) and tweens toward x 2, y 2, keeping its local z.
            transform.position += animOptions.TargetPosition;
            target += animOptions.TargetPosition;
            target.z = transform.localPosition.z;

            // Move and rotation both last DogJumpDuration; the step's condition starts only when
            // the move tween starts.
            transform.DOMove(target, animSettings.DogJumpDuration, false)
                .OnStart(() => StartCondition(animOptions.Condition))
                .SetEase(animOptions.PositionCurve);

            transform.DORotate(animOptions.TargetRotation, animSettings.DogJumpDuration, RotateMode.Fast)
                .SetEase(animOptions.RotationEase);
        }

        public void OnFinalCascadeDropOff(float time)
        {
            if (time > 0)
                DoAfterDelay(time, FinalCascadeDropOff);
            else
                FinalCascadeDropOff();
        }

        void FinalCascadeDropOff()
        {
            var animSettings = animSettingsRef.Value;
            var animOptions = settings.FinalCascadeDropOff;

            // Scale and move run together over DogWinkingDuration; the blendable move adds
            // TargetPosition as a relative offset so it can combine with other move tweens on the
            // transform.
            transform.DOScale(animOptions.TargetScale, animSettings.DogWinkingDuration)
                .SetEase(animOptions.ScaleCurve)
                .OnStart(() => StartCondition(AnimalCondition.FinalCascadeDropOff));

            transform.DOBlendableMoveBy(animOptions.TargetPosition, animSettings.DogWinkingDuration)
                .SetEase(animOptions.PositionCurve);
        }

        #endregion Final Cascade

        #region TwoColorsBomb

        public void OnTwoColorBombs()
        {
            if (!CanProceed)
                return;

            StartCondition(AnimalCondition.TwoColorBombs);
        }

        #endregion TwoColorsBomb

        #region Start Up Level

        void PlayStartUpStatic()
        {
            // The free pose once liberationLevel reaches LiberationSteps, otherwise the base
            // thorns pose; the start-up idle never plays Fear or Static.
            if (liberationLevel >= settings.LiberationSteps)
                StartCondition(AnimalCondition.StartUpThornsFreeStatic);
            else
                StartCondition(AnimalCondition.StartUpThornsBaseStatic);
        }

        void BeginStartUpLevel()
        {
            // The animal and its thorns both use CuffedRotation and the same position, so they
            // line up.
            CachedTransform.rotation = Quaternion.Euler(settings.CuffedRotation);
            SpawnThorns();
            StartCondition(AnimalCondition.StartUpThornsLaunchStatic);
        }

        void SpawnThorns()
        {
            thorns = objectPool.Get<MatchThorns>("Match3Thorns");
            thorns.Place(CachedTransform.position, settings.CuffedRotation);
        }

        //отложенный эвент рвания цепи
        public void OnDeleteMatchLine()
        {
            // Records at most one pending liberation: WaitingForLiberation blocks further counts
            // until TryToSetFree hands out the callback, so several deletions in between give a
            // single step; nothing is recorded once free.
            if (IsStartUpLevel && !IsFree && !WaitingForLiberation)
            {
                WaitingForLiberation = true;
                LiberationActionCount += 1;
            }
        }

        //эвент рвания цепи
        void OnLiberation()
        {
            // Applies a step only if a deletion was counted, so calling the callback twice for one
            // deletion breaks the thorns once.
            if (IsStartUpLevel && !IsFree && LiberationActionCount > 0)
            {
                LiberationActionCount -= 1;
                ProcessStartUpLiberation();
            }
        }

        /// <summary>
        /// When a deletion is pending, clears the flag and returns OnLiberation for the caller to
        /// run later; otherwise returns null, so callers must check before invoking.
        /// </summary>
        public System.Action TryToSetFree()
        {
            if (WaitingForLiberation)
            {
                WaitingForLiberation = false;
                return OnLiberation;
            }

            return null;
        }

        public bool IsFree
        {
            get { return liberationLevel >= settings.LiberationSteps; }
        }

        void ProcessStartUpLiberation()
        {
            liberationLevel += 1;

            // With 3 steps, level 1 plays FirstBreak, level 2 NormalBreak and level 3 LastBreak;
            // with 1 step, the FirstBreak branch wins. Levels beyond LiberationSteps play nothing
            // and do not break the thorns.
            if (liberationLevel > 0 && liberationLevel <= settings.LiberationSteps)
            {
                if (liberationLevel == 1)
                    StartCondition(AnimalCondition.StartUpFirstBreak);
                else if (liberationLevel == settings.LiberationSteps)
                    StartCondition(AnimalCondition.StartUpLastBreak);
                else
                    StartCondition(AnimalCondition.StartUpNormalBreak);

                thorns.Break(liberationLevel);
            }
        }

        #endregion Start Up Level

        public Vector3 WorldPosition()
        {
            return CachedTransform.position;
        }
    }
}
