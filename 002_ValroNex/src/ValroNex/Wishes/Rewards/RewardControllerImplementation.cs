/*
 * Keeps the pending match-3 reward in saved state and delivers it when the farm scene's object
 * pool initializes. NotifyMatch3Won builds the reward and booster item from the current saga level
 * and sets a won flag. The pool handler then either queues a farm view event, when arriving from
 * the match scene, or applies the reward straight to the barn and diamonds, and clears the flag.
 * Rewards come from a fixed per-level resource sequence when it has an entry, otherwise from the
 * active wish and barn stock. GenerateRewards replays past levels into the barn, spending
 * horseshoes and toolboxes on migrated animals and areas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Opencoding.CommandHandlerSystem;
using Discord;
using UnityDI;
using ValroNex.Farm;
using ValroNex.Inventories;
using ValroNex.Saga;
using ValroNex.Farm.Camera;
using ValroNex.AnimationQueue;
using ValroNex.Match3.Boosters;
using System.Linq;
using ValroNex.Farm.Animals;
using ValroNex.GameObjectPooling;
using ValroNex.SceneLoading;
using ValroNex.Rewards.UI;
using ValroNex.UI;
using ValroNex.Triggers;
using ValroNex.User;
using DG.Tweening.Core.Easing;
using ValroNex.Common;
using ValroNex.Extensions;
using ValroNex.Match3.Settings;
using ValroNex.Wishes.Rewards;
using ValroNex.Wishes.Sequence;

namespace ValroNex.Wishes.Rewards {
[InjectableObject(InjectableScope.Neutral, new Type[] { typeof(RewardController), typeof(DefaultRewardController) })]
public class RewardControllerImplementation : DataController<RewardState>, RewardController, FarmViewEventGenerator {
	[Dependency] protected RewardSequence settings;
	[Dependency] protected SagaInfo saga;
	[Dependency] protected SagaModificator sagaModificator;
	[Dependency("MyFarm")] protected MyFarmLoader farmLoader;
	[Dependency] protected ResourceInventoryController barn;
	[Dependency] protected UiManager uiManager;
	[Dependency] protected TriggerSystem triggerSystem;
	[Dependency]	protected WishController wishController;
	[Dependency] protected UserController userController;
 	[Dependency] protected BoosterRewardSequence boosterRewards;
	[Dependency("Farm")] protected StrictedResourceSequence resourceSequence;
	[Dependency] protected RewardSettings rewardSettings;
	[Dependency] protected GameObjectPool objectPool;
	[Dependency] protected Reference<FarmViewEventQueue> farmViewEvents;
	[Dependency] protected BoosterInventary boosterInventory;
	[Dependency] protected SceneLoader sceneLoader;
	[Dependency] protected Reference<FarmViewIndicatorsHandler> farmViewIndicators;
	[Dependency] protected Reference<CameraController> cameraController;
	[Dependency] protected Reference<EventInterceptionOverlay> eventInterceptionOverlay;
	[Dependency] protected Core core;
	[Dependency] private Match3Settings match3Settings;
	[Dependency] protected MigrationEvents MigrationEvents;
	[Dependency("MyFarm")] protected FarmControllerMigrationHandler farmMigrationInfo;
	[Dependency] protected WishesSequence sequence;
	
	// Each event starts with an empty handler, so Invoke can be called without a null check even
	// when nobody has subscribed.
	public event Action<Reward> RewardGiven = r => { };
	public event Action<Reward, Action> RewardShown = (r, a) => { };
	public event Action NoRewardCheckCompleted = () => { };
	
	// Overwritten by every GetRewardForCurrentOrder call just before the reward is generated from
	// it.
	private RewardSequence.Element currentRewardInfo;
	
	// When set, it is stopped and cleared at the start of each object-pool initialization.
	private Coroutine reenablePopupsCoroutine;
	
	// Wish events re-push the level's reward element to the wish controller; the direct call seeds
	// it once at startup.
	protected override void Init() {
		wishController.WishFulfilled += UpdateWishResources;
		wishController.ActiveWishChanged += UpdateWishResources;
		
		UpdateWishResources();
		
		CommandHandlers.RegisterCommandHandlers(this);
	}

	// The pool Initialized subscription is what drives reward delivery after every scene load.
	public override void OnInjected() {
		base.OnInjected();

		MigrationEvents.onMigrationBeforeStart += OnMigrationBeforeStart;
		MigrationEvents.onMigrationStart += OnMigrationStart;
		MigrationEvents.onMigrationComplete += OnMigrationComplete;
		objectPool.Initialized += OnObjectPoolInitialized;
	}

	// The pending reward starts as an empty Reward rather than null, so ShowReward and
	// ApplyRewards can read its Keys; a null booster item means no booster is pending.
	protected override RewardState CreateDefaultState() {
		return new RewardState {
			pendingReward = new Reward(),
			pendingBoosterReward = null,
		};
	}

	protected override string componentName {
		get { return "rewards"; }
	}

	// True only when a non-null pending reward has at least one key.
	public bool HasPendingRewards {
		get { return Data.pendingReward != null && Data.pendingReward.Keys.Count > 0; }
	}

	// Returns false in every case; readiness is reported per scene load through CanLaunchQueue
	// instead.
	public bool IsGeneratorAlwaysReady {
		get { return false; }
	}

	// Set to Yes only by a Farm load that follows a won level, and to No for every other load,
	// including scenes other than Farm.
	public QueueLaunchDecision CanLaunchQueue { get; set; }

	// Runs for every scene, but only "Farm" acts. Coming from "Match" after a win, the reward is
	// shown on the farm; from any other scene, boosters are checked, the reward is applied and
	// animal indicators refresh. Clearing lastLevelWon and saving stops the next farm load from
	// delivering the same reward again.
	private void OnObjectPoolInitialized(string sceneName) {
		if (reenablePopupsCoroutine != null) {
			core.StopCoroutine(reenablePopupsCoroutine);
			reenablePopupsCoroutine = null;
		}

		var anyWindowsAvailable = QueueLaunchDecision.No;
		if (sceneName.Equals("Farm")) {
			if (Data.lastLevelWon) {
				// PreviousSceneName is null-checked before Equals is called on it.
				bool isLoadingFromMatch3 = sceneLoader.PreviousSceneName != null && sceneLoader.PreviousSceneName.Equals("Match");
				if (isLoadingFromMatch3) {
					ShowRewardOnFarm();
				} else {
					CheckIfHasBoosterReward();
					ApplyRewards();
					farmViewIndicators.Value.UpdateAnimalIndicators();
				}
				anyWindowsAvailable = QueueLaunchDecision.Yes;
				Data.lastLevelWon = false;
				Save();
			} else {
				// Fires only for farm loads that did not follow a win.
				NoRewardCheckCompleted.Invoke();
			}
			
			UpdateWishResources();
		}

		CanLaunchQueue = anyWindowsAvailable;
	}

	// A pending booster takes priority over the next-level hint. Example: with
	// RewardNotificationLevel 5 and ProceedLevel 4, the hint is not queued even if a booster
	// exists. This only queues events; granting happens in ApplyBoosterReward.
	private void CheckIfHasBoosterReward() {
	    var rewardItem = GetBoosterReward();
	    bool hasRewardOnNextLevel = HasBoosterRewardOnNextLevel();

	    if (rewardItem != null) {
		    farmViewEvents.Value.AddEvent(new BoosterRewardEvent(rewardItem));
	    }
	    else if (hasRewardOnNextLevel && saga.ProceedLevel >= boosterRewards.RewardNotificationLevel) {
		    farmViewEvents.Value.AddEvent(new BoosterNextLevelEvent());
	    }
    }
    
	// OnExit is optional and is only invoked on close when it was supplied.
	public void ShowDialogBoosterReward(BoosterRewardSequence.Item rewardItem, Action OnExit = null) {
		uiManager.ShowDialogWindow("EpicReward", new WindowOptions { Data = new UI.EpicReward.Data {
				RewardType = EpicReward.RewardType.Booster,
				RewardItem = rewardItem
			}}).SetOnCloseCallback(() => {
				if (OnExit != null)
					OnExit();
			});
	    }
    
	private bool HasBoosterRewardOnNextLevel() {
		var nextLevelRewardItem = boosterRewards.GetItemForLevel(saga.ProceedLevel);
		return nextLevelRewardItem != null;
	}
	
	// Called at init, on wish events and after each farm load, so the wish controller always holds
	// the element for the current ProceedLevel.
	private void UpdateWishResources() {
		var rewardInfo = settings.GetRewardForOrder(saga.ProceedLevel);
		wishController.SetCurrentRewardInfo(rewardInfo);
	}
	
	[CommandHandler]
	void RunResourceSimulation() {
		var match3Settings = this.match3Settings;

		var sagaModificator = this.sagaModificator;
		var barn = this.barn;
		
		for (int i = match3Settings.maxProceedLevel, j = saga.ProceedLevel; j <= i; ++j) {
			UpdateWishResources();
			Debug.LogFormat("{0} {1} {2}", j, wishController.AdditionalSimpleReward, wishController.AdditionalExtraReward);
			
			sagaModificator.GoToNext();
			var reward = GetRewardForCurrentOrder();
			foreach (Resource resource in reward.Keys) {
				barn[resource] += reward[resource];
			}
		}
		
		barn.DoBarnRevision();
		
		(wishController as WishControllerImplementaion).LogResourcePool();
	}
	
	// Does not apply the reward; that happens after the farm loads and sees lastLevelWon. With an
	// empty pending reward it does nothing, and the farm is not loaded either.
	public void ShowReward() {
		var reward = Data.pendingReward;
		
		if (reward.Keys.Count > 0) {
			OrderReward.Data rewardInfo = new OrderReward.Data {
				Type = OrderReward.Type.Resource,
				Reward = reward
			};
		
			if (rewardSettings.ShouldShowRewardWindow(saga.ProceedLevel)) {
				uiManager.ShowDialogWindow("OrderRewards", new WindowOptions {
					Data = rewardInfo,
					BlackoutOpacity = 0.6f,
				}).SetOnCloseCallback(() => {
					farmLoader.LoadMyFarm();
				});
			} else {
				farmLoader.LoadMyFarm();
			}
		}
	}

	// Checks the window setting for ProceedLevel - 1. The spawn event receives the reward object
	// before ApplyRewards swaps Data.pendingReward for a fresh Reward, so the event keeps the
	// applied amounts. With an empty reward, no booster event is queued. Returns true only on the
	// spawn-event path.
	private bool ShowRewardOnFarm() {
		var reward = Data.pendingReward;
		
		if (reward.Keys.Count > 0) {
			if (rewardSettings.ShouldShowRewardWindow(saga.ProceedLevel - 1)) {
				farmViewEvents.Value.AddEvent( new SpawnMatch3RewardEvent(reward, () => {}) );
				ApplyRewards(false);
				CheckIfHasBoosterReward();
				return true;
			} else  {
				CheckIfHasBoosterReward();
				ApplyRewards();
			}
		}
		return false;
	}
	
	// Example: Diamonds 5 and ExtraDiamonds 3 add 8 diamonds; totals of zero or less add none.
	// Resetting to an empty Reward and saving afterwards prevents a second application.
	private void ApplyRewards(bool updateUI = true) {
		var reward = Data.pendingReward;
		
		foreach (Resource resource in reward.Keys) {
			barn[resource] += reward[resource];
		}

		var coins = reward.Diamonds + reward.ExtraDiamonds;
		if (coins > 0) {
			userController.AddDiamonds(coins, Locations.RewardBox);
		}
		
		triggerSystem.NotifyEventHappened(TriggerEvents.match3_reward_given, 1);

		RewardGiven.Invoke(reward);
		
		Data.pendingReward = new Reward();
		Save();
	}
	
	public Reward GetReward() {
		return GetRewardForCurrentOrder();
	}

	public Reward GetGoals() {
		return GetRewardForCurrentOrder();
	}

	// Generates a fresh reward on each call, so repeated calls can differ when GenerateReward
	// picks a random wish.
	public Reward GetRewardForCurrentOrder() {
		currentRewardInfo = settings.GetRewardForOrder(saga.ProceedLevel);
		return GenerateReward(currentRewardInfo);
	}

	// Returns null when the fixed sequence has no entry for the level, which tells callers to fall
	// back. Resources set to Nothing are skipped, but Diamonds is always copied. Example:
	// SimpleResource X, ExtraResource Nothing and simpleRewardNumber 10 give {X: 10} plus the
	// element's diamonds.
	private Reward TryToGenerateStrictedReward(RewardSequence.Element rewardInfo, int level) {
		var data = resourceSequence.GetDataForLevel(level);

		if (data == null)
			return null;

		var reward = new Reward();
		
		if (data.SimpleResource != Resource.Nothing)
			reward.AddResource(data.SimpleResource, rewardInfo.simpleRewardNumber);
		
		if (data.ExtraResource != Resource.Nothing)
			reward.AddResource(data.ExtraResource, rewardInfo.extraRewardNumber);
		
		reward.Diamonds = rewardInfo.diamondsNumber;
		
		return reward;
	}
	
	// Extra-type resources get extraRewardNumber and horseshoes get simpleRewardNumber; simple
	// resources swap the two counts. Example: the active wish needs 20 of a simple resource and
	// the barn holds 12, so that resource gets simpleRewardNumber. With 25 in the barn,
	// AdditionalSimpleReward gets it instead.
	private Reward GenerateReward(RewardSequence.Element rewardInfo) {
		Reward reward = TryToGenerateStrictedReward(rewardInfo, saga.ProceedLevel);
		if (reward != null)
			return reward;
		
		reward = new Reward();
		
		
		Resource resourceType = wishController.ActiveWish.ResourceType;
		int resourceCount = wishController.ActiveWish.Number;
		
		// The maximum LeftToFulfill is taken over all animal wishes, including those whose
		// Resource is Nothing. Example: values 5 (Nothing) and 3 (R) give a maximum of 5, the
		// filtered list comes out empty, and DefaultRewardResource is used instead.
		if (resourceType == Resource.Nothing) {
			Resource animalResource = Resource.Nothing;
			if (wishController.AllAnimalsWishes != null && wishController.AllAnimalsWishes.Count > 0) {
				var maxLeftValue = wishController.AllAnimalsWishes.Max(w => w.LeftToFulfill);
				var maxLeftWishes = wishController.AllAnimalsWishes.FindAll(w => w.Resource != Resource.Nothing && w.LeftToFulfill == maxLeftValue);
				if (maxLeftWishes.Count > 0) {
					var randomWish = maxLeftWishes.Random();
					animalResource = randomWish.Resource;
				} else if (wishController.DefaultRewardResource != Resource.Nothing) {
					animalResource = wishController.DefaultRewardResource;
				}
			}
			else if (wishController.DefaultRewardResource != Resource.Nothing) {
				animalResource = wishController.DefaultRewardResource;
			}
			
			if (Tools.IsExtraResource(animalResource)) {
				reward.AddResource(animalResource, rewardInfo.extraRewardNumber);
				reward.AddResource(Resource.Horseshoe, rewardInfo.simpleRewardNumber);
			} else {
				reward.AddResource(animalResource, rewardInfo.simpleRewardNumber);
				reward.AddResource(Resource.Horseshoe, rewardInfo.extraRewardNumber);
			}
		} else if (Tools.IsExtraResource(resourceType)) {
			// Extra resource case
			if (barn[resourceType] < resourceCount) {
				// we don't have enough of this
				reward.AddResource(resourceType, rewardInfo.extraRewardNumber);
				reward.AddResource(Resource.Horseshoe, rewardInfo.simpleRewardNumber);
			} else {
				reward.AddResource(wishController.AdditionalExtraReward, rewardInfo.extraRewardNumber);
				reward.AddResource(Resource.Horseshoe, rewardInfo.simpleRewardNumber);
			}
		} else {
			if (barn[resourceType] < resourceCount) {
				// we don't have enough of this
				reward.AddResource(resourceType, rewardInfo.simpleRewardNumber);
				reward.AddResource(Resource.Horseshoe, rewardInfo.extraRewardNumber);
			} else {
				reward.AddResource(wishController.AdditionalSimpleReward, rewardInfo.simpleRewardNumber);
				reward.AddResource(Resource.Horseshoe, rewardInfo.extraRewardNumber);
			}
		}

		// Diamonds are set the same way in every branch.
		reward.Diamonds = rewardInfo.diamondsNumber;
		
		return reward;
	}

	// Reward and booster item are both taken from ProceedLevel at call time; lastLevelWon is what
	// OnObjectPoolInitialized later acts on.
	public void NotifyMatch3Won(int extraDiamonds = 0) {
		Data.lastLevelWon = true;
		Data.pendingReward = GetRewardForCurrentOrder();
		Data.pendingReward.ExtraDiamonds = extraDiamonds;
		Data.pendingBoosterReward = boosterRewards.GetItemForLevel(saga.ProceedLevel);
		
		Save();
	}
	
	// Clears any pending reward so the next farm load delivers nothing.
	public void NotifyMatch3Lost() {
		Data.lastLevelWon = false;
		Data.pendingReward = new Reward();
		Data.pendingBoosterReward = null;
		Save();
	}

	// Returns only the element's diamondsNumber, the same value GenerateReward puts in Diamonds;
	// ExtraDiamonds is not included.
	public int GetCoinReward() {
		var levelRewardInfo = settings.GetRewardForOrder(saga.ProceedLevel);
		return levelRewardInfo.diamondsNumber;
	}
	
	public Reward GetPendingReward() {
		return Data.pendingReward;
	}

	public BoosterRewardSequence.Item GetBoosterReward() {
		return Data.pendingBoosterReward;
	}

	// Does nothing when no booster is pending; it is cleared and saved after granting, so it is
	// granted once.
	public void ApplyBoosterReward() {
		if (Data.pendingBoosterReward != null) {
			boosterInventory.AddBooster(Data.pendingBoosterReward.BoosterType, Data.pendingBoosterReward.Number, Locations.RewardBox);
			Data.pendingBoosterReward = null;
			Save();
		}
	}

	private void Migration_1_1_0_Complete() {
		GenerateRewards();
	}
	
	private void Migration_1_0_2_Complete() {
		GenerateRewards();
	}

	// A required resource and amount, used only by the migration replay.
	private class AnimalWish {
		public Resource resource;
		public int count;

		public AnimalWish(Resource resource, int count) {
			this.resource = resource;
			this.count = count;
		}
	}

	// Remaining wishes in order; only the first is checked for fulfilment each level.
	private List<AnimalWish> animalWishes = new List<AnimalWish>();
	private List<AnimalWish> fullfilledWishes = new List<AnimalWish>();

	// Example: fulfilled wishes for R of 10 and 5 return 15.
	private int GetResourceCountInFullfilledWishes(Resource resource) {
		return fullfilledWishes.FindAll(x => x.resource == resource).Sum(wish => wish.count);
	}

	// Replays levels 1 to ProceedLevel - 1; for example, ProceedLevel 4 replays levels 1, 2 and 3.
	// After each level's rewards, at most one animal and one area are bought, in list order, when
	// their cost is covered.
	private void GenerateRewards() {
		var animals = farmMigrationInfo.GetAnimals();
		var areas = farmMigrationInfo.GetUnlockedAreas();

		foreach (var animal in animals) {
			var resourceWish = sequence.GetAnimalWishes(animal.type);
			foreach (var wish in resourceWish) {
				animalWishes.Add(new AnimalWish(wish.resource, wish.count));
			}
		}

		for (int level = 1; level < saga.ProceedLevel; level++) {
			PutRewardsForLevelToTheBarn(level);

			var horseShoes = barn.HorseShoes;
			if (horseShoes != 0 && !animals.IsEmpty() && animals[0].cost <= horseShoes) {
				barn.SpendHorseShoes(animals[0].cost);
				animals.RemoveAt(0);
			}
			
			var tools = barn[Resource.Toolbox];
			if (tools != 0 && !areas.IsEmpty() && areas[0].cost <= tools) {
				barn.Spend(Resource.Toolbox, areas[0].cost);
				areas.RemoveAt(0);
			}
			
			if (!animalWishes.IsEmpty()) {
				var wish = animalWishes[0];
				var count = barn[wish.resource];
				// Barn stock is never spent on wishes, so earlier fulfilled amounts are added to
				// the requirement. Example: a wish for 10 of R with 15 already fulfilled needs 25
				// in the barn; 24 is not enough.
				if (count >= wish.count + GetResourceCountInFullfilledWishes(wish.resource)) {
					fullfilledWishes.Add(wish);
					animalWishes.RemoveAt(0);
				}
			}
		}

		barn.Save();
	}

	private void PutResourceToTheBarn(Resource resource, int count) {
		barn.Add(resource, count);
	}

	// From the fixed sequence, every resource except Secateurs goes into the barn, and a wish with
	// exactly that resource and count is dropped. Without a fixed entry, the first wish's resource
	// and horseshoes are added, with counts swapped by resource type. With no wishes left, the
	// level adds nothing.
	private void PutRewardsForLevelToTheBarn(int level) {
		var rewardInfo = settings.GetRewardForOrder(level);
		var reward = TryToGenerateStrictedReward(rewardInfo, level);

		if (reward != null) {
			foreach (var pair in reward.ToResourcePairList()) {
				if (pair.resource != Resource.Secateurs) {
					PutResourceToTheBarn(pair.resource, pair.count);

					if (pair.resource != Resource.Toolbox && pair.resource != Resource.Horseshoe) {
						var item = animalWishes.Find(x => x.resource == pair.resource && x.count == pair.count);
						if (item != null) {
							animalWishes.Remove(item);
						}
					}
				}
			}

			return;
		}

		if (!animalWishes.IsEmpty()) {
			if (Tools.IsExtraResource(animalWishes[0].resource)) {
				PutResourceToTheBarn(animalWishes[0].resource, rewardInfo.extraRewardNumber);
				PutResourceToTheBarn(Resource.Horseshoe, rewardInfo.simpleRewardNumber);
			} else {
				PutResourceToTheBarn(animalWishes[0].resource, rewardInfo.simpleRewardNumber);
				PutResourceToTheBarn(Resource.Horseshoe, rewardInfo.extraRewardNumber);
			}

			return;
		}
	}
}
	
}
