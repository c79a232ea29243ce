/*
 * Chooses one booster hint for the current field by asking a fixed set of rules. The constructor
 * injects dependencies first and then creates the rules, each of which injects its own. Search
 * asks every rule whether it applies and, if it does, for its result. It then returns the single
 * result, a random one of several, or Default when none applies.
 */
using System.Collections.Generic;
using Discord;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.Boosters.Prompter
{
	[InjectableObject(InjectableScope.Level)]
	public class BoosterPrompter
	{
		[Dependency]
		private Reference<GameState> gameState;
		[Dependency]
		private BoosterInventary boosterInventory;

		private HashSet<BoosterPromptRule> rules;

		public BoosterPrompter()
		{
			BuildUp();
			InitRules();
		}

		public GameState GameState 
		{
			get { return gameState.Value; }
		}

		public BoosterInventary BoosterInventory 
		{
			get { return boosterInventory; }
		}

		private void BuildUp()
		{
			Core.BuildUp(this);
		}

		private void InitRules()
		{
			// A HashSet gives no set order, which does not matter because Search picks among
			// triggered results at random.
			rules = new HashSet<BoosterPromptRule>()
			{
				new HiddenObjectRule(),
				new DropItemRule(),
				new SimpleGoalRule(),
				new ExtraResourceRule()
			};
		}

		public BoosterPromptResult Search(Field field)
		{
			// Выбираем только те правила, которые сработали на данном поле
			var triggered = new List<BoosterPromptResult>();
			foreach (var rule in rules) 
			{
				if (rule.ShouldPrompt(field))
				{
					// GetResult runs the rule's point search again, after IsTriggered has already
					// run it once.
					triggered.Add(rule.GetResult(field));
				}
			}

			// Если сработало ровно 1 правило - возвращаем результат 
			if (triggered.Count == 1)
			{
				return triggered[0];
			}
			// Есть несколько правил - выбираем случайное
			else if (triggered.Count > 1)
			{
				// For ints, Unity's Random.Range excludes the upper bound, so with 3 results the
				// index is 0, 1 or 2.
				int randomIdx = Random.Range(0, triggered.Count);
				return triggered[randomIdx];
			}
			// Если ничего не сработало - возвращаем дефолтное сообщение
			return BoosterPromptResult.Default;
		}
	}
}
