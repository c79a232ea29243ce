/*
 * Hands out pooled effect and chip views for the match-3 field and animates some of them. Almost
 * every method takes an object from the shared GameObjectPool by a string key, usually parented to
 * the serialized bonuses transform, then positions it and returns a component for the caller to
 * drive. Some methods also finish the object's life here: they tween it or wait a delay, then put
 * it back into the pool. The little-animal methods read their pool keys and heights from
 * LittleAnimalSettings. Keys and positions must match prefabs registered in the pool.
 */
namespace ValroNex.Match3.View.Field
{
    using System.Linq;
    using DG.Tweening;
    using GameObjectPooling;
    using Animal.Little;
    using UnityEngine;
    using UnityDI;

    public class FieldAnimationQueue : AnimationQueue.AbstractAnimationQueue
    {
        #region #fields
        /// <summary>
        /// Shared pool that every getter here draws from; GetObjectPool exposes the same instance
        /// to outside code.
        /// </summary>
        [Dependency]
        protected GameObjectPool gameObjectPool;
        /// <summary>
        /// Parent container for most pooled instances; localPosition values below are relative to
        /// it.
        /// </summary>
        [SerializeField]
        private Transform bonuses;

        /// <summary>
        /// Settings are read through this reference on each access to littleAnimalSettings, not
        /// cached.
        /// </summary>
        [Dependency]
        private Discord.Reference<LittleAnimalSettings> littleAnimalSettingsRef;
        #endregion

        private LittleAnimalSettings littleAnimalSettings
        {
            get { return littleAnimalSettingsRef.Value; }
        }

        #region #unity_methods
        /// <summary>
        /// Every getter reads the [Dependency] fields, so BuildUp runs here in Awake, before the
        /// field is used.
        /// </summary>
        private void Awake()
        {
            BuildUp();
        }
        #endregion

        #region #methods
        /// <summary>
        /// Private counterpart of PutOntoPool, used by the delayed and tween-completion callbacks.
        /// </summary>
        private void Put(GameObject instance)
        {
            gameObjectPool.Put(instance);
        }
        #region #bonuses

        #region #get
        /// <summary>
        /// Getter for externe pooling manner
        /// </summary>
        public GameObjectPool GetObjectPool()
        {
            return gameObjectPool;
        }

        #endregion

        #endregion

        #endregion

        #region #animations

        #region #bonus_animations

        #region #combination

        /// <summary>
        /// No position is set here; the caller places the Combination itself.
        /// </summary>
        public Combination Combination()
        {
            var obj = gameObjectPool.Get("combination", bonuses);
            return obj.GetComponent<Combination>();
        }

        /// <summary>
        /// Sets localPosition, so the point is in the bonuses container's space; the same holds for
        /// Vertical and the two combination getters below.
        /// </summary>
        internal BonusSplash Horizontal(Vector2 localPosition)
        {
            var obj = gameObjectPool.Get("horizontal", bonuses);
            obj.transform.localPosition = localPosition;
            var bonusSplash = obj.GetComponent<BonusSplash>();
            return bonusSplash;
        }

        internal BonusSplash Vertical(Vector2 localPosition)
        {
            var obj = gameObjectPool.Get("vertical", bonuses);
            obj.transform.localPosition = localPosition;
            var bonusSplash = obj.GetComponent<BonusSplash>();
            return bonusSplash;
        }

        internal CombinationAoeAndLine CombinationAoeAndLine(Vector2 localPosition)
        {
            var obj = gameObjectPool.Get("aoeLine", bonuses);
            obj.transform.localPosition = localPosition;
            var combinationAoeAndLine = obj.GetComponent<CombinationAoeAndLine>();
            return combinationAoeAndLine;
        }

        /// <summary>
        /// Looks up the component by interface, so any prefab under this key whose component
        /// implements ICombinationColorBombAndColorBomb is accepted.
        /// </summary>
        internal ICombinationColorBombAndColorBomb CombinationColorBombAndColorBomb(Vector2 localPosition)
        {
            var obj = gameObjectPool.Get("colorBombAndColorBomb", bonuses);
            obj.transform.localPosition = localPosition;
            var combinationAoeAndLine = obj.GetComponent<ICombinationColorBombAndColorBomb>();
            return combinationAoeAndLine;
        }

        /// <summary>
        /// Stage 1 and stage 2 differ only in the pool key passed to SplashCast.
        /// </summary>
        internal void AOEStage1Explosion(Vector2 position, Color color, float duration)
        { SplashCast("bombSplash", position, color, duration); }

        internal void AOEStage2Explosion(Vector2 position, Color color, float duration)
        { SplashCast("doubleBombSplash", position, color, duration);}

        /// <summary>
        /// Owns the whole splash lifecycle: the Splash is tinted, cast for the duration, and its
        /// completion callback returns the object to the pool, so callers get nothing back.
        /// </summary>
        private void SplashCast(string key, Vector2 position, Color color, float duration)
        {
            var splashObj = gameObjectPool.Get(key, bonuses);
            splashObj.transform.localPosition = position;
            var splash = splashObj.GetComponent<Splash>();
            splash.SetColor(color);
            splash.Cast(duration, () => { PutOntoPool(splash.GameObject); });
        }
        public ColorBombTentacle ColorBombTrail(Vector2 from)
        {
            var obj = gameObjectPool.Get("colorBombTrail", bonuses);
            obj.transform.localPosition = from;

            return obj.GetComponent<ColorBombTentacle>();
        }

        public Seeker Seeker(Vector2 from)
        {
            var obj = gameObjectPool.Get("seeker", bonuses);
            obj.transform.localPosition = from;

            return obj.GetComponent<Seeker>();
        }

        /// <summary>
        /// Same Seeker component as Seeker, but from a different prefab key.
        /// </summary>
        public Seeker AoeSeeker(Vector2 from)
        {
            var obj = gameObjectPool.Get("aoeSeeker", bonuses);
            obj.transform.localPosition = from;

            return obj.GetComponent<Seeker>();
        }

        public BonusSplash BoxWithSeekers(Vector2 localPosition)
        {
            var obj = gameObjectPool.Get("boxWithSeekers", bonuses);
            obj.transform.localPosition = localPosition;

            return obj.GetComponent<BonusSplash>();
        }
        public ColorBombSplashObject ColorBombSplash(Vector2 position)
        {
            var obj = gameObjectPool.Get("colorBombSplash", bonuses);
            obj.transform.localPosition = position;

            return obj.GetComponent<ColorBombSplashObject>();
        }


        #endregion

        #region #collected_goals
        /// <summary>
        /// Initializes the view from the chip before starting the flight, and CollectGoal returns
        /// it to the pool after the duration; the returned view should not be kept past that point.
        /// </summary>
        public CollectedGoalChip CollectChipGoal(BaseChip chip, Vector2 start, Vector2 end, float duration)
        {            
            var instance = gameObjectPool.Get("collectedGoalChip", bonuses);
            var chipView = instance.GetComponent<CollectedGoalChip>();
            chipView.Init(chip);
            CollectGoal(instance, start, end, duration);
            return chipView;
        }

        /// <summary>
        /// Uses a world position. Sorting order is raised by the number of active
        /// CollectedHiddenObject components under bonuses, so one created while three are present
        /// gets +3 and draws above the earlier ones.
        /// </summary>
        internal CollectedHiddenObject CollectHiddenObject(Vector2 start)
        {
            var instance = gameObjectPool.Get("collectedHiddenObject", bonuses);
            instance.transform.position = start;            
            var collectedObjects = bonuses.GetComponentsInChildren<CollectedHiddenObject>();
            var renderer = instance.GetComponentInChildren<SpriteRenderer>();
            renderer.sortingOrder += collectedObjects.Length;
            return instance.GetComponent<CollectedHiddenObject>();
        }        
        
        /// <summary>
        /// The particle system is optional on this prefab; if present it starts before the flight.
        /// </summary>
        internal void CollectCoin(Vector2 start, Vector2 end, float duration)
        {
            var instance = gameObjectPool.Get("collectedCoin", bonuses);
            var particleSystem = instance.GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                particleSystem.Play();
            }
            
            CollectGoal(instance, start, end, duration);
        }
        
        /// <summary>
        /// Drop-item and extra-resource views are only fetched; placing, animating and returning
        /// them is left to the caller.
        /// </summary>
        internal CollectedDropItem CollectDropItem()
        {
            var instance = gameObjectPool.Get("collectedDropItem", bonuses);
            return instance.GetComponent<CollectedDropItem>();
        }

        internal CollectedExtraResource CollectExtraResource()
        {
            var instance = gameObjectPool.Get("collectedExtraResource", bonuses);
            return instance.GetComponent<CollectedExtraResource>();
        }
        
        /// <summary>
        /// Sets the world start, starts the flight tweens, and schedules the return to the pool
        /// after the same duration the tweens use.
        /// </summary>
        private void CollectGoal(GameObject instance, Vector2 start, Vector2 end, float duration)
        {
            instance.transform.position = start;
            MoveAsGoal(instance, start, end, duration);
            DoAfterDelay(duration, () => { Put(instance); });
        }
        /// <summary>
        /// Two blendable moves run together and add up. With start (0,0) and end (3,4), the first
        /// moves by (-1,-1) over half the duration and the second by (4,5) over the full duration.
        /// The net is (3,4), so it lands on end after a short backwards swing, while scaling to
        /// zero.
        /// </summary>
        public void MoveAsGoal(GameObject instance, Vector2 start, Vector2 end, float duration)
        {
            var horizontal = new Vector2(-1f, -1f);            
            instance.transform.DOBlendableMoveBy(horizontal, duration / 2f)
                .SetEase(Ease.OutCubic);
            
            instance.transform.DOBlendableMoveBy(end-(start+horizontal),duration)
                .SetEase(Ease.InOutCubic);
            
            instance.transform.DOScale(0,duration)
                .SetEase(Ease.InBack);
        }

        /// <summary>
        /// Same flight path as MoveAsGoal but with no scale-down and no scheduled return to the
        /// pool; the caller owns the returned instance.
        /// </summary>
        public CollectedMovesChip CollectMovesChip(ChipType type, Vector2 start, Vector2 finish, float duration)
        {
            var instance = gameObjectPool.Get("collectedMoves", bonuses);
            instance.transform.position = start;
            
            var chipView = instance.GetComponent<CollectedMovesChip>();
            chipView.Init(type);
            var horizontal = new Vector2(-1f, -1f);
            instance.transform.DOBlendableMoveBy(horizontal, duration / 2f)
                .SetEase(Ease.OutCubic);
            
            instance.transform.DOBlendableMoveBy(finish-(start+horizontal),duration)
                .SetEase(Ease.InOutCubic);

            return chipView;
        }
        
        #endregion
        #region #chip_booster

        /// <summary>
        /// The Vector3 is written to localPosition, so it is relative to bonuses; the object is
        /// returned after the duration with no tween.
        /// </summary>
        public void DeleteChipBooster(Vector3 position, float duration)
        {
            var instance = gameObjectPool.Get("deleteChipBooster", bonuses);
            instance.transform.localPosition = position;            
            DoAfterDelay(duration, () => { Put(instance); });
        }

        #endregion

        #region #chip_move
        /// <summary>
        /// Copies the chip's look into a temporary container, slides it in local space and puts it
        /// back into the pool when the move tween completes.
        /// </summary>
        public void MoveChip(BaseChip chip, Vector2 from, Vector2 to, float duration)
        {
            var instance = gameObjectPool.Get("cellContainerChip", bonuses);
            var cellContainerChip = instance.GetComponent<CellContainerChip>();
            cellContainerChip.Init(chip);
            instance.transform.localPosition = from;
            instance.transform.DOLocalMove(to, duration).OnComplete(() =>
            {
                Put(instance);
            });
        }

        #endregion

        #region #chip_swap        

        #endregion

        #region #prompt
        /// <summary>
        /// Two independent delays from AppConfig: the particle effect starts after
        /// MatchDetectionDelay and the object is returned after BlinkingDelay, so their relative
        /// order depends on those values.
        /// </summary>
        public void HighlightCell(Vector3 position)
        {
            var instance = gameObjectPool.Get("highlightPromptCell", bonuses);
            instance.transform.position = position;
            var effect = instance.GetComponentInChildren<ParticleSystem>();
            DoAfterDelay(AppConfig.MatchDetectionDelay, effect.Play);
            DoAfterDelay(AppConfig.BlinkingDelay, () => { Put(instance); });
        }

        #endregion

        #region #jump_out_chip

        /// <summary>
        /// Only fetches the chip view; the position argument is not applied here.
        /// </summary>
        public JumpOutChip InstantiateJumpOutChip(Vector3 position)
        {
            var instance = gameObjectPool.Get("jumpOutFieldChip", bonuses);
            return instance.GetComponent<JumpOutChip>();
        }

        #endregion

        #region #littles

        /// <summary>
        /// The prefab key is chosen at random by the settings, so successive calls can yield
        /// different animal prefabs.
        /// </summary>
        public LittleAnimal GetLittleAnimal()
        {
            var key = littleAnimalSettings.GetRandomAnimalKey();
            var instance = gameObjectPool.Get(key, bonuses);
            return instance.GetComponent<LittleAnimal>();
        }

        /// <summary>
        /// Builds the animal keys for which the pool currently reports no instance and hands them
        /// to GetRandomAnimalKey, which picks the final key.
        /// </summary>
        public LittleAnimal GetStoredLittleAnimal()
        {
            var notStoredAnimalkeys = littleAnimalSettings.AnimalPoolKeys.Where(x => !gameObjectPool.HasInstance(x)).ToArray();
            var key = littleAnimalSettings.GetRandomAnimalKey(notStoredAnimalkeys);
            var instance = gameObjectPool.Get(key, bonuses);
            return instance.GetComponent<LittleAnimal>();
        }

        public Shovel GetShovel()
        {
            var key = littleAnimalSettings.ShovelPoolKey;            
            var instance = gameObjectPool.Get(key, bonuses);
            return instance.GetComponent<Shovel>();
        }

        /// <summary>
        /// Read from settings on each call, so changes to the settings asset are seen immediately.
        /// </summary>
        public float GetShovelFallHeight()
        {
            return littleAnimalSettings.ShovelHeight;
        }

        /// <summary>
        /// Second key is drawn with the first passed in. Both instances come from the pool overload
        /// without the bonuses parent.
        /// </summary>
        public LittleAnimal[] GetLittleAnimalForSwap()
        {
            var animals = new LittleAnimal[2];
           
            var key1 = littleAnimalSettings.GetRandomAnimalKey();
            var key2 = littleAnimalSettings.GetRandomAnimalKey(key1);
                        
            animals[0] = gameObjectPool.Get(key1).GetComponent<LittleAnimal>();
            animals[1] = gameObjectPool.Get(key2).GetComponent<LittleAnimal>();
            return animals;
        }

        public Flower GetFlower()
        {
            var key = littleAnimalSettings.FlowerKey;
            var instance = gameObjectPool.Get(key, bonuses);
            var flower = instance.GetComponent<Flower>();
            return flower;
           
        }
        /// <summary>
        /// Shares the ChipKey prefab with GetPassiveBoosterChip, but is initialized here as a
        /// color-bomb chip; the passive variant is returned uninitialized.
        /// </summary>
        public BoosterChip GetColorBomb()
        {
            var keyAnimal = littleAnimalSettings.ChipKey;
            var instance = gameObjectPool.Get(keyAnimal, bonuses);
            var colorbomb = instance.GetComponent<BoosterChip>();
            colorbomb.Init(new BaseChip(ChipType.ColorBomb, ChipBonusType.ColorBomb));
            return colorbomb;
        }

        public BoosterChip GetPassiveBoosterChip()
        {
            var keyAnimal = littleAnimalSettings.ChipKey;
            var instance = gameObjectPool.Get(keyAnimal, bonuses);
            return instance.GetComponent<BoosterChip>();
        }

        /// <summary>
        /// Like GetFromPool and several FX getters below, this uses the Get overload without the
        /// bonuses container.
        /// </summary>
        public GameObject GetShadow()
        {
            var keyShadow = littleAnimalSettings.ShadowKey;
            return gameObjectPool.Get(keyShadow);
        }

        /// <summary>
        /// Raw pool access by key. Objects from it, or from any getter here, should be returned
        /// through PutOntoPool.
        /// </summary>
        public GameObject GetFromPool(string key)
        {
            return gameObjectPool.Get(key);
        }

        public void PutOntoPool(GameObject obj)
        {
            gameObjectPool.Put(obj);
        }
        #endregion

        #region #final_cascade
        /// <summary>
        /// Final cascade effects are only fetched; positioning and release are up to the caller.
        /// </summary>
        public FinalCascadeExplosionFX GetFinalCascadeExplosion()
        {
            var instance = gameObjectPool.Get("finalCascadeFX", bonuses);
            var final = instance.GetComponent<FinalCascadeExplosionFX>();            
            return final;
        }

        public CoinTrail GetCoinTrail()
        {
            var instance = gameObjectPool.Get("coinTrail", bonuses);            
            var coinTrail = instance.GetComponent<CoinTrail>();            
            return coinTrail;
        }

        #endregion
        #region #step_fx

        /// <summary>
        /// Key is used as given, with no parent container.
        /// </summary>
        public StepFX GetStepFX()
        {
            var instance = gameObjectPool.Get("Match3_Puppy_Step");
            var stepFX = instance.GetComponent<StepFX>();
            return stepFX;
        }
        #endregion
        #region #colorbombs_two_puppy        
        /// <summary>
        /// Position is local to bonuses despite being a Vector3.
        /// </summary>
        public TwoColorBombDogFX GetTwoColorBombsFX(Vector3 position)
        {
            var instance = gameObjectPool.Get("twoColorBombDogFX", bonuses);
            instance.transform.localPosition = position;            
            var puppyFX = instance.GetComponent<TwoColorBombDogFX>();
            return puppyFX;
        }
        #endregion        

        #region #puppyFX

        public PuppyFX GetPuppyFX()
        {
            var instance = gameObjectPool.Get("PuppyWushFX");           
            var puppyFX = instance.GetComponent<PuppyFX>();
            return puppyFX;
        }

        #endregion

        #region #gravity_cell
        /// <summary>
        /// Fetched without the bonuses parent, so the world position is set directly.
        /// </summary>
        public GravityLineFx GetGravityView(Vector3 position)
        {            
            var gravityFX = gameObjectPool.Get("gravity");
            gravityFX.transform.position = position;
            return gravityFX.GetComponent<GravityLineFx>();
        }
        #endregion

        #region #triggered explosion

        /// <summary>
        /// Placement is delegated to the component's Place method rather than to the transform.
        /// </summary>
        public TriggeredExplosion GetTriggeredExplosion(Vector2 pos)
        {
            var obj = gameObjectPool.Get("triggeredExplosion");
            TriggeredExplosion teComp = obj.GetComponent<TriggeredExplosion>();
            teComp.Place(pos);
            return teComp;
        }
        #endregion
        #endregion
        #endregion
    }
}
