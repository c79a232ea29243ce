/*
 * Owns the active match-three field and the set of field mechanics, and gives the game loop one
 * entry point for each step: swapping, matching, falling, shuffling, timers, cascade counting,
 * bush spawning, roads, wind and triggers. The constructor injects dependencies, builds the field
 * from the current stage, and then creates the mechanics that need it. Two flags gate the work.
 * MechanicsLocked stops most steps and is also passed on to the match and wind mechanics.
 * SwapLocked only blocks player swaps. Cascade counting is bracketed by BeginDestroyedChipsCount,
 * which NotifySwap calls, and EndDestroyedChipsCount.
 */
using UnityEngine;
using Discord;
using UnityDI;

using FallMechanic = ValroNex.Match3.FieldMechanics.FallMechanic;
using SpawnMechanic = ValroNex.Match3.FieldMechanics.SpawnMechanic;
using FallDiagonalMechanic = ValroNex.Match3.FieldMechanics.FallDiagonalMechanic;
using DropSpotMechanic = ValroNex.Match3.FieldMechanics.DropSpotMechanic;
using FallFinishedMechanic = ValroNex.Match3.FieldMechanics.FallFinishedMechanic;
using TeleportMechanic = ValroNex.Match3.FieldMechanics.Teleports.TeleportMechanic;
using ShuffleMechanic = ValroNex.Match3.FieldMechanics.ShuffleMechanic;
using DropItemMechanic = ValroNex.Match3.FieldMechanics.DropItemMechanic;
using GenerateField = ValroNex.Match3.FieldMechanics.GenerateField;
using GenerateFieldMechanic = ValroNex.Match3.FieldMechanics.GenerateFieldMechanic;
using CreateBonusMechanic = ValroNex.Match3.FieldMechanics.CreateBonus.CreateBonusMechanic;
using ChipSwap = ValroNex.Match3.FieldMechanics.ChipSwap;
using DelayedBonusesMechanic = ValroNex.Match3.FieldMechanics.BonusTimerMechanic;
using ExtraResourceMechanic = ValroNex.Match3.FieldMechanics.ExtraResourceMechanic;
using CascadeCounter = ValroNex.Match3.FieldMechanics.CascadeCounter;
using RoadMechanic = ValroNex.Match3.FieldMechanics.RoadMechanic;
using WindMechanic = ValroNex.Match3.FieldMechanics.WindMechanic;
using TriggerMechanic = ValroNex.Match3.FieldMechanics.TriggerMechanic;
using BushSpawnMechanic = ValroNex.Match3.FieldMechanics.BushSpawnMechanic;

namespace ValroNex.Match3
{
	public class FieldController
	{
		public FieldController()
		{
			// Injection must run first, because the next line reads the injected match3Controller
			// and CreateFields reads the injected game state.
			Core.BuildUp(this);
			Settings.Stage firstStage = match3Controller.StartedLevel.CurrentStage;
			CreateFields(firstStage);
			// Mechanics are created after the field, because the bush spawner is handed the active
			// field.
			CreateMechanics();
		}

		public GameState GameState
		{
			get { return gameState.Value; }
		}

		private void CreateFields(Settings.Stage settings)
		{
			field = new Field(settings, GameState.SimpleGoal.ChipType);
		}

		private void CreateMechanics()
		{
			dropItemMechanic = new DropItemMechanic(GameState);
			fallMechanic = new FallMechanic();
			fallDiagonalMechanic = new FallDiagonalMechanic();
			dropSpotMechanic = new DropSpotMechanic();
			// The spawn mechanic receives the drop-item mechanic created above, so that one must
			// be built first.
			fillMechanic = new SpawnMechanic(dropItemMechanic);
			teleports = new TeleportMechanic();
			generateFieldMechanic = new GenerateFieldMechanic();
			chipSwap = new ChipSwap();
			createBonus = new CreateBonusMechanic();
			shuffleMechanic = new ShuffleMechanic();
			// The fall-finished mechanic is given the same vertical and diagonal fall instances
			// that FallChips runs.
			fallFinishedMechanic = new FallFinishedMechanic(fallMechanic, fallDiagonalMechanic);
			delayedBonusesMechanic = new DelayedBonusesMechanic();
			extraResourceMechanic = new ExtraResourceMechanic();
			cascadeCounter = new CascadeCounter();
			bushSpawner = new BushSpawnMechanic(ActiveField);
		}

		public Field ActiveField
		{
			get { return field; }
		}

		public bool MechanicsLocked
		{
			get; private set;
		}

		public bool SwapLocked
		{
			get; private set;
		}

		public void LockMechanics(bool newLock = true)
		{
			MechanicsLocked = newLock;
		}

		public void LockSwap(bool newLock)
		{
			SwapLocked = newLock;
		}

		public void CheckTimers()
		{
			delayedBonusesMechanic.Process(ActiveField);
		}

		public bool CheckMatches()
		{
			// Once BlockMatches has been called, this always reports true without running match
			// processing, because nothing here clears the flag.
			if (matchBlock)
				return true;
			return createBonus.Process(ActiveField, MechanicsLocked);
		}

		public void GenerateField()
		{
			generateFieldMechanic.Process(ActiveField);
		}

		public void FallChips()
		{
			// When mechanics are locked, the whole fall step is skipped. Otherwise the passes run
			// in a fixed order, and each one sees the field as the previous pass left it:
			// teleports, vertical fall, drop spots, spawning new chips, diagonal fall, then the
			// fall-finished check.
			if (MechanicsLocked)
				return;

			teleports.Process(ActiveField);
			fallMechanic.Process(ActiveField);
			dropSpotMechanic.Process(ActiveField);
			fillMechanic.Process(ActiveField);
			fallDiagonalMechanic.Process(ActiveField);
			fallFinishedMechanic.Process(ActiveField);
		}

		public ShuffleResult ShuffleChips()
		{
			if (MechanicsLocked)
				return ShuffleResult.None;

			// Returns ShuffleResult.None without touching the field while mechanics are locked.
			return shuffleMechanic.DoProcess(ActiveField);
		}

		public void TrySwap(Point from, Point to)
		{
			// Either lock rejects the swap silently, and the field stays unchanged.
			if (MechanicsLocked || SwapLocked)
				return;

			chipSwap.Process(ActiveField, from, to);
		}

		public void CollectExtraResource()
		{
			extraResourceMechanic.Process(ActiveField);
		}

		public void BeginDestroyedChipsCount()
		{
			cascadeCounter.BeginCount();
		}

		public void EndDestroyedChipsCount()
		{
			cascadeCounter.EndCount();
		}

		public void CountDestroyedChips()
		{
			if (MechanicsLocked)
				return;

			// Destroyed chips are only counted while mechanics are unlocked. The total is read
			// back through GetDestroyedChipsCount or GetCascadeSize.
			cascadeCounter.Process(ActiveField);
		}

		public int GetDestroyedChipsCount()
		{
			return cascadeCounter.GetResult();
		}

		public CascadeSize GetCascadeSize()
		{
			return cascadeCounter.GetResultSize();
		}

		public bool HasMatches
		{
			get
			{
				if (MechanicsLocked)
					return false;
				return createBonus.HasMatches();
			}
		}

		public void BlockMatches()
		{
			this.matchBlock = true;
		}

		public void MoveRoads()
		{
			roadMechanic.Process(ActiveField);
		}

		public void NotifySwap(Point from, Point to)
		{
			// Starts a new cascade count, then tells the bush, road, wind and trigger mechanics
			// that a swap happened, in that order.
			BeginDestroyedChipsCount();
			bushSpawner.OnSwap(ActiveField);
			roadMechanic.NotifySwap(ActiveField);
			windMechanic.NotifySwap(ActiveField, from, to);
			triggerMechanic.NotifySwap(ActiveField);
		}

		public void SpawnBush()
		{
			if (!MechanicsLocked)
				bushSpawner.Process(ActiveField);
		}

		public void ProcessShiftingMechanics()
		{
			var activeField = ActiveField;
			// Roads move first and wind second. Wind also receives the mechanics lock.
			roadMechanic.Process(activeField);
			windMechanic.Process(activeField, MechanicsLocked);
		}

		public void CheckMoveTriggers()
		{
			triggerMechanic.Process(ActiveField);
		}

		public void OnGameOver(bool success)
		{
			// Only a failed game inserts the simple goal into the field's drop.
			if (success)
				return;
			field.InsertSimpleGoalIntoDrop();
		}

		/// <summary>
		/// Fields marked Dependency are filled by Core.BuildUp in the constructor. The remaining
		/// mechanics are created in CreateMechanics.
		/// </summary>
		[Dependency]
		protected IMatch3Controller match3Controller;
		[Dependency]
		private Reference<GameState> gameState;
		[Dependency]
		private RoadMechanic roadMechanic;
		[Dependency]
		private WindMechanic windMechanic;
		[Dependency]
		private TriggerMechanic triggerMechanic;
		private Field field;
		private FallMechanic fallMechanic;
		private SpawnMechanic fillMechanic;
		private FallDiagonalMechanic fallDiagonalMechanic;
		private DropSpotMechanic dropSpotMechanic;
		private FallFinishedMechanic fallFinishedMechanic;
		private TeleportMechanic teleports;
		private ShuffleMechanic shuffleMechanic;
		private DropItemMechanic dropItemMechanic;
		private GenerateField generateFieldMechanic;
		private CreateBonusMechanic createBonus;
		private ChipSwap chipSwap;
		private DelayedBonusesMechanic delayedBonusesMechanic;
		private ExtraResourceMechanic extraResourceMechanic;
		private CascadeCounter cascadeCounter;
		private BushSpawnMechanic bushSpawner;
		private bool matchBlock;
	}
}
