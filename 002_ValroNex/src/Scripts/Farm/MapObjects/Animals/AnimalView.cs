/*
 * Drives one farm animal's scene object for its AnimalController. Activate sets the controller and
 * farm, injects dependencies, finds the indicator, selection indicator, name banner and A* mover,
 * sets speeds, builds the level graphics, hooks wish changes and clicks, and last starts the state
 * machine. Most movement, selection, zoom, interaction and phrase requests become events passed to
 * AnimalStateMachine with argument objects. The view keeps flags such as Selected, IsZoomed,
 * Locked and IsInteracting for those states and other code to read. The current wish is also an
 * order on the resource inventory, so a matching gathered resource flies to the animal. Graphics
 * come from the object pool and go back there on rebuild or Deactivate.
 */
using System;
using System.Collections.Generic;
using Discord;
using DG.Tweening;
using ValroNex.Farm.Animals;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Animals.Args;
using ValroNex.Farm.MapObjects.Animals.States;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.MapObjects.Buildings.SlotInteractors;
using ValroNex.Farm.Pathfinding;
using ValroNex.Farm.Settings;
using ValroNex.Farm.Terrain;
using ValroNex.Farm.UI;
using ValroNex.GameObjectPooling;
using ValroNex.UI;
using ValroNex.Wishes;
using UnityDI;
using UnityEngine;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm.MapObjects.Animals
{
    /// <summary>
    /// An animal on the farm: its looks, its state machine (walking, zoom, interactions, evolution, sleep),
    /// its wish, name banner and phrases. Created by FarmView for each AnimalController.
    /// </summary>
    public class AnimalView : BaseMonoBehaviour
    {
        /// <summary>
        /// Static is the only value, and ChangeState always enters the static state.
        /// </summary>
        public enum State
        {
            Static
        }

        [Dependency] protected Reference<TerrainGrid> terrain;
        [Dependency] protected GameObjectPool objectPool;
        [Dependency] protected FarmAnimalSettings animalSettings;
        [Dependency] protected AccessoryGenerator accessoryGenerator;
        [Dependency] protected PhrasesController phrasesController;
        [Dependency] protected ValroNex.Inventories.ResourceInventoryController inventory;
        [Dependency] protected ValroNex.Triggers.TriggerSystem triggerSystem;


        /// <summary>
        /// Null until Activate; IsStatic guards against that, but the movement, selection and
        /// interaction methods call it directly and need Activate first.
        /// </summary>
        private AnimalStateMachine stateMachine;
        private WishInteractor interactor;
        /// <summary>
        /// Keys of particle effects started and not yet stopped; the Contains check keeps each key
        /// listed once.
        /// </summary>
        private readonly List<string> playingParticles = new List<string>();
        /// <summary>
        /// Keys recorded by PlayAdditiveAnimation and removed by StopAdditiveAnimation.
        /// </summary>
        private readonly List<string> playingAdditiveAnimations = new List<string>();

        /// <summary>
        /// The empty default delegates let these events be raised without null checks.
        /// </summary>
        public event Action<AnimalView> Clicked = delegate { };
        public event Action<AnimalView> WishMeeted = delegate { };
        public event Action<AnimalView, Vector3> MovingTo = delegate { };

        public AnimalController Controller { get; private set; }
        /// <summary>
        /// Reads through Controller, so it throws before Activate sets the controller.
        /// </summary>
        public AnimalInfo Info { get { return Controller.Info; } }
        public FarmView Farm { get; private set; }
        public TerrainGrid Terrain { get { return terrain.Value; } }
        public NewAstarMove AstarMove { get; private set; }
        public AnimalGraphics Graphics { get; private set; }
        public AnimalAnimator AnimalAnimator { get; private set; }
        public AnimalSelectionIndicator SelectionIndicator { get; private set; }
        /// <summary>The bubble over the animal: its wish, hearts, attention.</summary>
        public AnimalIndicator AnimalIndicator { get; private set; }
        public AnimalNameBanner AnimalNameBanner { get; private set; }
        public AnimalBehaviour CurrentBehaviour { get; private set; }
        public Resource BehaviourResource { get; private set; }
        public int AstarTag { get; set; }

        public bool Selected { get; private set; }
        /// <summary>
        /// Same value as IsZoomed.
        /// </summary>
        public bool Zoomed { get { return IsZoomed; } }
        public bool IsZoomed { get; set; }
        public bool Locked { get; private set; }
        public bool Sleeping { get; set; }
        public bool IsMovementWasStarted { get; set; }
        public bool OccupyRandomMovement { get; set; }
        public bool IsInteracting { get; private set; }
        public float InteractionProgress { get; private set; }
        public SlotInteractor ActiveSlotInteractor { get; set; }

        /// <summary>The phrase the animal says now (a string key), null when it says nothing.</summary>
        public string CurrentPhrase { get; private set; }

        /// <summary>
        /// A wish object can exist without being a real wish; only real wishes count here and in
        /// ShowWishIndicator and SayWishes.
        /// </summary>
        public bool HasWish { get { return Controller.Wish != null && Controller.Wish.IsRealWish; } }
        public Vector3 Position { get { return transform.position; } }
        public Vector3 EulerAngles { get { return transform.eulerAngles; } }

        /// <summary>
        /// Recomputed from the current position on every read; null outside any area, which
        /// MoveToRandomPosition handles.
        /// </summary>
        public FarmArea CurrentArea { get { return Farm.GetArea(Terrain.WorldToAnimalGrid(transform.position)); } }
        /// <summary>
        /// Area of the latest MoveTo target, cleared by ReachPosition.
        /// </summary>
        public FarmArea DirectionArea { get; private set; }

        public bool IsStatic { get { return stateMachine != null && stateMachine.CurrentState is AnimalStateStatic; } }

        public void Activate(AnimalController controller, FarmView farm)
        {
            // Controller and Farm are set before BuildUp and before anything below reads them.
            Controller = controller;
            Farm = farm;
            BuildUp();
            // Names the object "<type>_<id>" from the animal's info.
            name = controller.Info.Type + "_" + controller.Info.Id;
            AnimalIndicator = GetComponentInChildren<AnimalIndicator>(true);
            // Prefers the indicator's own selection indicator and otherwise searches the children,
            // inactive ones included.
            SelectionIndicator = AnimalIndicator != null && AnimalIndicator.SelectionIndicator != null
                ? AnimalIndicator.SelectionIndicator
                : GetComponentInChildren<AnimalSelectionIndicator>(true);
            // Called without includeInactive, so a banner on an inactive child is not found,
            // unlike the two lookups above.
            AnimalNameBanner = GetComponentInChildren<AnimalNameBanner>();
            if (AnimalNameBanner != null)
            {
                AnimalNameBanner.Activate(controller.Info);
            }
            // Used below without a null check, so the A* mover must sit on this same object.
            AstarMove = GetComponent<NewAstarMove>();
            var settings = animalSettings.GetAnimalTypeData(controller.Info.Type);
            if (settings != null)
            {
                AstarMove.SetSpeed(settings.MovingSpeed, settings.RunningSpeed);
            }
            // AstarTag must be set before Activate for this call to use it.
            AstarMove.SetAstarTag(AstarTag);
            UpdateView();
            if (AnimalIndicator != null)
            {
                AnimalIndicator.Activate(this, 2f, Vector3.zero);
            }
            // Subscribes to wish changes and then calls InitWish once for the wish the animal
            // already has.
            controller.WishChanged += InitWish;
            InitWish();
            var reader = GetComponent<BuildingInputReader>();
            if (reader != null)
            {
                // The click data is ignored; every click just raises Clicked.
                reader.Clicked += data => OnAnimalClicked();
            }
            // Created last, so the default state starts on a fully set up view.
            stateMachine = new AnimalStateMachine(this);
            stateMachine.PlayDefaultState();
        }

        public void Deactivate()
        {
            if (Controller != null)
            {
                Controller.WishChanged -= InitWish;
            }
            // Withdraws any pending inventory order so OnOrderArrived no longer fires for this
            // view.
            PlaceOrder(Resource.Nothing);
            if (Graphics != null)
            {
                AnimalGraphics.Dispose(Graphics, objectPool);
                Graphics = null;
            }
            // Takes the animal off the terrain grid; this relies on terrain.Value still resolving
            // at this point.
            Terrain.RemoveAnimalFromGrid(this);
        }

        /// <summary>
        /// Runs on Activate and on each WishChanged. It binds the wish to this view and its
        /// indicator, then moves the order to the wish's resource, or to no order when the wish is
        /// null.
        /// </summary>
        private void InitWish()
        {
            var wish = Controller.Wish;
            if (wish != null)
            {
                wish.Init(this, AnimalIndicator);
            }
            PlaceOrder(wish != null ? wish.Resource : Resource.Nothing);
        }

        // The wish is the animal's order: a gathered resource it wishes for flies to it.
        private Resource orderedResource = Resource.Nothing;

        /// <summary>
        /// Keeps at most one order per view: the old order is removed with the same callback before
        /// the new one is added. Example: a wish change from resource A to B calls RemoveOrder(A,
        /// ...) then AddOrder(B, ...).
        /// </summary>
        private void PlaceOrder(Resource resource)
        {
            if (orderedResource != Resource.Nothing)
            {
                inventory.RemoveOrder(orderedResource, OnOrderArrived);
            }
            orderedResource = resource;
            if (resource != Resource.Nothing)
            {
                inventory.AddOrder(resource, OnOrderArrived);
            }
        }

        /// <summary>
        /// Takes a pooled screen view for the currently ordered resource and moves it from the
        /// given point to the animal.
        /// </summary>
        private void OnOrderArrived(Vector3 from)
        {
            var view = objectPool.Get<AnimalResourceScreenView>("AnimalResourceScreen");
            view.Init(orderedResource);
            view.MoveFrom(from, transform.position);
        }

        /// <summary>Puts on the graphics of the animal's current level.</summary>
        public void UpdateView()
        {
            // Old graphics go back to the pool first, so a rebuild never leaves two bodies.
            if (Graphics != null)
            {
                AnimalGraphics.Dispose(Graphics, objectPool);
                Graphics = null;
            }
            var levelData = animalSettings.GetAnimaLevelData(Info.Type, Info.Level);
            // Without level data or a body, Graphics stays null and the animator is searched among
            // the children instead.
            if (levelData != null && levelData.Body != null)
            {
                Graphics = AnimalGraphics.Generate(Info, levelData, objectPool, transform);
                Graphics.transform.localPosition = Vector3.zero;
                // The accessories offered are chosen by the animal type's archetype.
                accessoryGenerator.SetAccessoryListForAnimal(Info.Type.ToArcheType(), Graphics.SelectableAccessories);
            }
            AnimalAnimator = Graphics != null && Graphics.AnimalAnimator != null ? Graphics.AnimalAnimator : GetComponentInChildren<AnimalAnimator>();
            if (AnimalAnimator != null)
            {
                AnimalAnimator.Init(Info.Type);
            }
        }

        #region Behaviour

        public void ChangeBehaviour(AnimalBehaviour behaviour, bool instantly = false, Action onStarted = null, Action onComplete = null,
            Action onKilled = null, Resource resource = Resource.Nothing, bool forceChange = false, bool instantlyDeferredEnter = true)
        {
            // Behaviour and resource are recorded even when no animator can play them.
            CurrentBehaviour = behaviour;
            BehaviourResource = resource;
            // Without an animator, onStarted and then onComplete run at once and onKilled never
            // runs, so callers waiting on the behaviour still continue.
            if (AnimalAnimator == null)
            {
                if (onStarted != null)
                {
                    onStarted();
                }
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            AnimalAnimator.PlayBehaviour(behaviour, instantly, onStarted, onComplete, onKilled, forceChange, instantlyDeferredEnter);
        }

        public void ChangeState(State state)
        {
            // Always builds a new static state with empty arguments, whatever state is passed.
            stateMachine.ChangeState(new AnimalStateStatic(stateMachine, this), new StaticEventArgs());
        }

        /// <summary>Plays the particle effect; with a duration, stops it after that many seconds.</summary>
        public void PlayParticle(string key, float duration = 0f)
        {
            if (!playingParticles.Contains(key))
            {
                playingParticles.Add(key);
            }
            // The effect is the child object at "particles/<key>", switched on.
            SetChildActive("particles/" + key, true);
            if (duration > 0f)
            {
                DoAfterDelay(duration, () => StopParticle(key));
            }
        }

        public void SetShadowEnabled(bool enabled)
        {
            SetChildActive("shadow", enabled);
        }

        public void StopParticle(string key)
        {
            playingParticles.Remove(key);
            SetChildActive("particles/" + key, false);
        }

        /// <summary>
        /// Only records the key; no animation is started in this class.
        /// </summary>
        public void PlayAdditiveAnimation(string key)
        {
            if (!playingAdditiveAnimations.Contains(key))
            {
                playingAdditiveAnimations.Add(key);
            }
        }

        public void StopAdditiveAnimation(string key)
        {
            playingAdditiveAnimations.Remove(key);
        }

        private void SetChildActive(string path, bool active)
        {
            // Transform.Find takes a path relative to this object; a missing child is silently
            // skipped.
            var child = transform.Find(path);
            if (child != null)
            {
                child.gameObject.SetActive(active);
            }
        }

        public void UpdateHighlightState()
        {
            // The highlight child stays on while the animal is selected or zoomed, and goes off
            // only when both are false.
            SetChildActive("highlight", Selected || IsZoomed);
        }

        public void Rotate(Vector3 euler, float duration, Action onComplete = null)
        {
            // A DOTween rotation; onComplete runs when the tween finishes.
            transform.DORotate(euler, duration).OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        public void FadeIn(bool instantly)
        {
            // The object is activated first so that handlers on active children are found;
            // GetComponentsInChildren without includeInactive skips inactive ones.
            gameObject.SetActive(true);
            foreach (var handler in GetComponentsInChildren<AnimalFadeInHandler>())
            {
                handler.OnAnimalFadingIn(instantly);
            }
        }

        public void FadeOut(bool instantly)
        {
            // Only notifies the handlers; the object stays active.
            foreach (var handler in GetComponentsInChildren<AnimalFadeOutHandler>())
            {
                handler.OnAnimalFadingOut(instantly);
            }
        }

        public void LookToCamera(bool instantly, bool forceLookDown = false, bool focusOnTarget = false)
        {
            var camera = UnityEngine.Camera.main;
            if (camera == null)
            {
                return;
            }
            // Direction is flattened to the ground plane, so the animal only turns around its
            // vertical axis.
            var direction = camera.transform.position - transform.position;
            direction.y = 0f;
            // When the camera is almost straight above (horizontal distance under 0.01), the
            // direction is undefined and the animal does not turn.
            if (direction.sqrMagnitude < 0.0001f)
            {
                return;
            }
            var euler = Quaternion.LookRotation(direction).eulerAngles;
            if (instantly)
            {
                transform.eulerAngles = new Vector3(0f, euler.y, 0f);
            }
            else
            {
                // Turns over 0.3 seconds; only the yaw of the look rotation is kept.
                Rotate(new Vector3(0f, euler.y, 0f), 0.3f);
            }
        }

        #endregion

        #region Moving

        public void Lock()
        {
            // Blocks the A* mover and MoveToRandomPosition; MoveTo does not check this flag.
            Locked = true;
            AstarMove.SetLocked(true);
        }

        public void UnLock()
        {
            Locked = false;
            AstarMove.SetLocked(false);
        }

        public void Stop()
        {
            AstarMove.Pause();
            // Clears the pending end-of-move action so a paused move does not fire it later.
            AstarMove.ResetEndMoveAction();
        }

        /// <summary>Walks (or runs) to a free cell of the animal's area, nearby or anywhere in it.</summary>
        public void MoveToRandomPosition(bool nearby, bool run)
        {
            if (Locked)
            {
                return;
            }
            // Falls back to the farm's walkable area when the animal stands outside any area.
            var area = CurrentArea ?? Farm.GetArea(Farm.GetEnableToWalkArea());
            var current = Terrain.WorldToAnimalGrid(transform.position);
            Point target;
            if (area == null)
            {
                // With no area at all, any cell of the animal grid can be chosen.
                target = new Point(UnityEngine.Random.Range(0, Terrain.AnimalCellCountX), UnityEngine.Random.Range(0, Terrain.AnimalCellCountY));
            }
            else if (nearby)
            {
                // Random.Range with ints excludes the upper bound, so the offset is -3 to 3 and is
                // clamped into the area. Example: x 10 in bounds x 8 width 5 allows 8..12, so an
                // offset of +3 gives 13, clamped to 12.
                target = new Point(
                    Mathf.Clamp(current.x + UnityEngine.Random.Range(-3, 4), area.Bounds.x, area.Bounds.x + area.Bounds.width - 1),
                    Mathf.Clamp(current.y + UnityEngine.Random.Range(-3, 4), area.Bounds.y, area.Bounds.y + area.Bounds.height - 1));
            }
            else
            {
                // Any cell within the area's bounds rectangle.
                target = new Point(area.Bounds.x + UnityEngine.Random.Range(0, area.Bounds.width), area.Bounds.y + UnityEngine.Random.Range(0, area.Bounds.height));
            }
            MoveTo(Terrain.AnimalGridToWorld(target, true), run);
        }

        public void MoveTo(Vector3 position, bool run, Action onFinished = null)
        {
            // Records the target's area before the move starts.
            DirectionArea = Farm.GetArea(Terrain.WorldToAnimalGrid(position));
            var evt = run ? AnimalStateMachineEvent.SetRunToPosition : AnimalStateMachineEvent.SetMoveToPosition;
            stateMachine.EventHandler(evt, new MovingEventArgs(position, onFinished));
        }

        public void Repath()
        {
            // Sends a move event to the animal's own position with the extra flag set to true.
            stateMachine.EventHandler(AnimalStateMachineEvent.SetMoveToPosition, new MovingEventArgs(transform.position, null, true));
        }

        public void NotifyMovingTo(Vector3 position)
        {
            MovingTo(this, position);
        }

        public void ReachPosition()
        {
            // Movement flags are cleared before the state machine hears of the arrival, so the new
            // state sees them reset.
            DirectionArea = null;
            IsMovementWasStarted = false;
            OccupyRandomMovement = false;
            stateMachine.EventHandler(AnimalStateMachineEvent.ReachPosition, new StaticEventArgs());
        }

        public void ClearInteractionSlot()
        {
            ActiveSlotInteractor = null;
        }

        #endregion

        #region Selection and zoom

        public void OnAnimalClicked()
        {
            Clicked(this);
        }

        public void Select(bool selected)
        {
            Selected = selected;
            // The event is sent on every call, even when the selection does not change.
            stateMachine.EventHandler(selected ? AnimalStateMachineEvent.SelectAnimal : AnimalStateMachineEvent.DeselectAnimal, new SelectionEventArgs());
            UpdateHighlightState();
        }

        public void StartZoomIn(WishInteractor interactor)
        {
            this.interactor = interactor;
            IsZoomed = true;
            // Selects first if needed, so the state machine always gets SelectAnimal before
            // StartZoomIn.
            if (!Selected)
            {
                Selected = true;
                stateMachine.EventHandler(AnimalStateMachineEvent.SelectAnimal, new SelectionEventArgs());
            }
            stateMachine.EventHandler(AnimalStateMachineEvent.StartZoomIn, new ZoomingInEventArgs(interactor));
        }

        public void StartZoomOut()
        {
            IsZoomed = false;
            // Zooming out also ends interactions but leaves Selected unchanged.
            IsInteracting = false;
            stateMachine.EventHandler(AnimalStateMachineEvent.StartZoomOut, new ZoomingOutEventArgs());
            UpdateHighlightState();
        }

        #endregion

        #region Interactions

        public void StartInteractions(object data)
        {
            IsInteracting = true;
            // Progress restarts at 0 for each new interaction series.
            InteractionProgress = 0f;
            stateMachine.EventHandler(AnimalStateMachineEvent.StartInteractions, new InteractionsEventArgs(data));
        }

        public void StartInteraction(object data)
        {
            stateMachine.EventHandler(AnimalStateMachineEvent.StartInteraction, new InteractionEventArgs(data));
        }

        public void NotifyInteractionProgress(float amount)
        {
            // Stored as given; no range is enforced here.
            InteractionProgress = amount;
        }

        /// <summary>
        /// Ends the interaction. A complete one fulfils the wish: the animal grows a level and evolves.
        /// </summary>
        public void FinishInteraction(bool isComplete)
        {
            // An incomplete interaction sends the single CompleteInteraction event and leaves
            // IsInteracting set.
            if (!isComplete)
            {
                stateMachine.EventHandler(AnimalStateMachineEvent.CompleteInteraction, new InteractionsEventArgs(null));
                return;
            }
            IsInteracting = false;
            var level = Info.Level;
            // CompleteWish returns the level after completion; the trigger fires only on a
            // level-up. Example: level 2 returning 3 fires it, returning 2 does not. It counts as
            // a full upgrade when the controller reports IsFullyUpgraded.
            if (Controller.CompleteWish() > level)
            {
                triggerSystem.NotifyEventHappened(Controller.IsFullyUpgraded ? ValroNex.Triggers.TriggerEvents.animal_upgraded_full : ValroNex.Triggers.TriggerEvents.animal_upgraded, 1);
            }
            stateMachine.EventHandler(AnimalStateMachineEvent.CompleteInteractions, new InteractionsCompletionEventArgs());
        }

        public void NotifyWishMeeted()
        {
            if (AnimalNameBanner != null)
            {
                // Refreshes the banner with the info after the wish was met, then raises
                // WishMeeted.
                AnimalNameBanner.Activate(Info);
            }
            WishMeeted(this);
        }

        public void StartHappiness()
        {
            stateMachine.EventHandler(AnimalStateMachineEvent.StartHappiness, new HappinessEventArgs());
        }

        #endregion

        #region Wish and phrases

        public void ShowWishIndicator()
        {
            if (HasWish)
            {
                Controller.Wish.IndicatorEnabled = true;
                Controller.Wish.UpdateIndicator();
            }
        }

        public void HideWishIndicator()
        {
            // Works on any wish, real or not, and hides the bubble even without one.
            if (Controller.Wish != null)
            {
                Controller.Wish.IndicatorEnabled = false;
            }
            if (AnimalIndicator != null)
            {
                AnimalIndicator.Hide();
            }
        }

        public void UpdateWish()
        {
            if (Controller.Wish != null)
            {
                Controller.Wish.UpdateIndicator();
            }
        }

        /// <summary>Tells what the animal wishes for.</summary>
        public void SayWishes()
        {
            if (HasWish)
            {
                // The key is "animal_wish_" followed by the lower-cased name of the wished
                // resource, shown for 3.5 seconds.
                Say("animal_wish_" + Controller.Wish.Resource.ToString().ToLower(), 3.5f);
            }
        }

        public void Say(string textKey, float duration, bool lookAtCamera = true)
        {
            // The delayed hide below clears the phrase only if it is still this key, so a newer
            // phrase is not cut short. Example: Say A for 3.5 s, then Say B for 3.5 s one second
            // later; A's timer finds B and leaves it, and B ends at 4.5 s.
            CurrentPhrase = textKey;
            if (lookAtCamera)
            {
                LookToCamera(false);
            }
            DoAfterDelay(duration, () =>
            {
                if (CurrentPhrase == textKey)
                {
                    HideBubble();
                }
            });
        }

        public void HideBubble()
        {
            CurrentPhrase = null;
        }

        public void SayPhrase(string textKey, Action onFinish)
        {
            // An empty key tells the state machine the phrase cannot be said and calls onFinish at
            // once.
            if (string.IsNullOrEmpty(textKey))
            {
                CanNotSayPhrase();
                if (onFinish != null)
                {
                    onFinish();
                }
                return;
            }
            stateMachine.EventHandler(AnimalStateMachineEvent.SetPhraseToSay, new LookingEventArgs(textKey, onFinish));
        }

        public void CanNotSayPhrase()
        {
            stateMachine.EventHandler(AnimalStateMachineEvent.CanNotSayPhrase, new StaticEventArgs());
        }

        public void TryToSayPhraseAfterDelay(AnimalType phraseAnimalType, AnimalPhrases.PhraseType type, Action onFinish = null, float delay = 0f)
        {
            // After the delay, the phrases controller picks and says a phrase of the given animal
            // type and phrase type.
            DoAfterDelay(delay, () => phrasesController.AnimalSayPhrase(this, phraseAnimalType, type, onFinish));
        }

        /// <summary>Tutorial: says the text and plays the tutorial behaviour.</summary>
        public void RunTutorialBehavior(string textKey, bool lookAtCamera, Action onComplete)
        {
            // The text shows for 3.5 seconds, and the tutorial behaviour starts instantly with
            // onComplete as its completion callback.
            Say(textKey, 3.5f, lookAtCamera);
            ChangeBehaviour(AnimalBehaviour.Tutorial, true, null, onComplete);
        }

        #endregion
    }
}
