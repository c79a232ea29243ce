using Discord;
using UnityDI;
using ValroNex.Audio;
using ValroNex.Match3.Animal;
using ValroNex.Match3.FieldModifications;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.Settings.Graphics;
using ValroNex.Match3.View;
using ValroNex.Match3.View.UI;

namespace ValroNex.Match3
{
	// Applies the field modifications of the level: gives each one its context (field, view, UI,
	// dog, goals, durations, log settings), logs it when its type is enabled in the log settings,
	// and runs it with the position mechanics, whose modifications come back here.
	[InjectableObject(InjectableScope.Level, typeof(Modifications))]
	public class ModificationsStore : Modifications
	{
		[Dependency]
		private Reference<ViewController> viewController;
		[Dependency]
		private Reference<Match3UIController> uiController;
		[Dependency]
		private Reference<Match3AnimalBehaviour> animal;
		[Dependency]
		private Reference<Match3GameController> gameController;
		[Dependency]
		private Reference<GoalController> goalController;
		[Dependency]
		private Reference<GameState> gameState;
		[Dependency]
		private AudioManager audioManager;
		[Dependency]
		private Reference<AnimationDurationSettings> durations;
		[Dependency]
		private Reference<LogSettings> logSettings;

		private readonly PositionMechanicsBox mechanics;

		public ModificationsStore()
		{
			Core.BuildUp(this);
			mechanics = new PositionMechanicsBoxImplementation(AddModification);
		}

		public void Modify(FieldModification modification, Field field)
		{
			modification.Field = field;
			modification.viewController = viewController.Value;
			modification.uiController = uiController.Value;
			modification.Animal = animal.Value;
			modification.GameController = gameController.Value;
			modification.goalController = goalController.Value;
			modification.GameState = gameState.Value;
			modification.audioManager = audioManager;
			modification.durations = durations.Value;
			modification.logSettings = logSettings.Value;

			var log = modification.logSettings;
			if (log.LogsEnabled && log.CanLogMod(modification.GetType().Name))
				modification.Notify();

			modification.Modify(field, mechanics);
		}

		public void AddModification(FieldModification modification, Field field)
		{
			Modify(modification, field);
		}
	}
}
