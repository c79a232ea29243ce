/*
 * Booster hint rules follow a template. The base class checks the move gate and builds the result,
 * while each subclass supplies the booster type, its trigger test and its point search. All four
 * rules here suggest DeleteChip and fire only when GameState.Moves is exactly 2. Each calls its
 * own FindPoint inside IsTriggered, so a rule triggers only when a point was found. Three rules
 * also need exactly one extra goal left, computed as TotalCount minus DoneCount.
 */
using System.Linq;
using System.Collections.Generic;
using Discord;
using UnityDI;
using UnityEngine;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.Boosters.BoostersPack;
using ValroNex.Match3.PositionMechanics.HiddenObjects;

namespace ValroNex.Match3.Boosters.Prompter
{
	// Паттерн - Template по роботу со списком подсказок
	public abstract class BoosterPromptRule
	{
		[Dependency]
		protected Reference<GameState> gameState;
		[Dependency]
		protected BoosterInventary boosterInventory;

		// Тип бустера, которые предлогаются данным правилом
		public abstract BoosterType ResultType { get; }

		// Условия срабатывания правила
		protected abstract bool IsTriggered(Field field);
		// Поиск точки на котором активируется/будет активирован бустер 
		protected abstract Point FindPoint(Field field);

		/// <summary>
		/// Injects gameState and boosterInventory on construction, so every subclass is ready
		/// before it is asked anything.
		/// </summary>
		public BoosterPromptRule()
		{
			BuildUp();
		}

		protected GameState GameState 
		{
			get { return gameState.Value; }
		}

		protected BoosterInventary BoosterInventory 
		{
			get { return boosterInventory; }
		}

		protected void BuildUp()
		{
			Core.BuildUp(this);
		}

		/// <summary>
		/// Zero or less means no move gate. A subclass returns a positive number to fire only when
		/// Moves equals it.
		/// </summary>
		protected virtual int ActivationMove
		{
			get { return 0; }
		}

		protected bool CanPrompt
		{
			get
			{
				// Если задается ход когда, подсказка заработает - сравниваем со значением
				return GameState.Moves == ActivationMove || ActivationMove <= 0;
			}
		} 

		public bool ShouldPrompt(Field field)
		{
			// The move gate is checked first, so on other moves the point search inside
			// IsTriggered is skipped.
			return CanPrompt && IsTriggered(field);
		}

		public BoosterPromptResult GetResult(Field field)
		{
			var result = BoosterPromptResult.Default;
			result.type = ResultType;
			// FindPoint is called afresh here. For SimpleGoalRule, which picks at random, this
			// point may differ from the one seen in IsTriggered, but it is still a bonus point.
			result.point = FindPoint(field);
			return result;
		}
	}

	// Если осталось генерить последний ресурс в цикле
	public class DropItemRule : BoosterPromptRule 
	{ 
		protected override int ActivationMove 
		{ 
			get { return 2; } 
		}

		public override BoosterType ResultType
		{
			get { return BoosterType.DeleteChip; }
		}

		protected override bool IsTriggered(Field field)
		{
			// Осталась 1 дополнительная цель и найдена точка для бустера
			int count = GameState.ExtraGoal.TotalCount - GameState.ExtraGoal.DoneCount;
			return count == 1 && FindPoint(field) != Point.Default;
		}
		
		protected override Point FindPoint(Field field)
		{
			// Ищем источник на одной строке с единственным падающим предметом,
			// точка между ними - точка для удаления
			if (field.DropSpots != null && field.DropSpots.Length > 0)
			{
				// Точки с падающими предметами
				var dropItems = new List<Point>();
				// Scans all chips for DropItem ones. The rule goes on only when exactly one is
				// found.
				field.Chips.ForEach((point, chip) => {
					if (chip.Type == ChipType.DropItem)
					{
						dropItems.Add(point);
					}
				});
				if (dropItems.Count == 1)
				{
					// Источник на той же строке, что и предмет
					var dropSpot = field.DropSpots.FirstOrDefault(x => x.Position.y == dropItems[0].y);
					// Only the first drop spot on the item's row is checked. Null means no spot
					// shares that row.
					if (dropSpot != null)
					{
						var point = dropSpot.Position;
						// The spot must be exactly two columns to the right of the item. For
						// example, item x 3 and spot x 5 return x 4 on that row, the single cell
						// between them. Any other gap gives Point.Default.
						if (((point - dropItems[0])).x == 2)
						{
							return new Point(point.x - 1, point.y);
						}
					}
				}
			}
			return Point.Default;
		}
	}

	// Если осталось несколько дополнительных ресурсов
	public class ExtraResourceRule : BoosterPromptRule 
	{ 
		protected override int ActivationMove 
		{ 
			get { return 2; } 
		}

		public override BoosterType ResultType
		{
			get { return BoosterType.DeleteChip; }
		}

		protected override bool IsTriggered(Field field)
		{
			// Осталась 1 дополнительная цель и найдена точка для бустера
			int count = GameState.ExtraGoal.TotalCount - GameState.ExtraGoal.DoneCount;
			return count == 1 && FindPoint(field) != Point.Default;
		}
		
		protected override Point FindPoint(Field field)
		{
			var extraResources = new List<Point>();
			// Counts cells whose blocker value is exactly 1, whose blocker is not a SuperStone,
			// and that hold an ExtraGoal chip.
			field.ForEach((point, chip, cell) => {
				if (cell.Blocker.Value == 1 && cell.Blocker.Type != BlockerType.SuperStone && chip.Type == ChipType.ExtraGoal)
				{
					extraResources.Add(point);
				}
			});
			// A point comes back only when exactly one such cell exists. None or several give
			// Point.Default.
			return extraResources.Count == 1 ? extraResources[0] : Point.Default;
		}
	}

	// Если осталась последняя цель и на поле есть скрытые объекты
	public class HiddenObjectRule : BoosterPromptRule 
	{ 
		protected override int ActivationMove 
		{ 
			get { return 2; } 
		}

		public override BoosterType ResultType
		{
			get { return BoosterType.DeleteChip; }
		}

		protected override bool IsTriggered(Field field)
		{
			// Осталась 1 дополнительная цель и на поле есть скрытые объекты
			int count = GameState.ExtraGoal.TotalCount - GameState.ExtraGoal.DoneCount;
			// HasHiddenObjects is checked before the search, so a field without hidden objects
			// skips FindPoint.
			return count == 1 && field.HasHiddenObjects && FindPoint(field) != Point.Default;
		}
		
		protected override Point FindPoint(Field field)
		{
			// Собираем позиции скрытых объектов
			var positions = new List<Point>();
			foreach (var hiddenObject in field.HiddenObjects)
			{
				// Positions from all hidden objects are merged into one list, so a point may
				// appear more than once.
				positions.AddRange(hiddenObject.Settings.Positions);
			} 

			// Ищем клетки с плиткой
			var crashTilePoins = new List<Point>();
			field.Cells.ForEach((point, cell) => {
				if (cell.HasTile)
				{
					crashTilePoins.Add(point);
				}
			});

			// Ищем пересещение множиств
			var intersection = positions.Intersect(crashTilePoins);
			// Intersect keeps distinct hidden-object positions that also have a tile, in
			// hidden-object order, so the first of them is returned. The sequence is enumerated
			// again by First.
			if (intersection.Count() > 0)
			{
				return intersection.First();
			}
			return Point.Default;
		}
	}


	// Если простая цель не достигнута и на поле есть бонусы,
	// предлагаем использовать бустер на точке с бонусом
	public class SimpleGoalRule : BoosterPromptRule 
	{
		protected override int ActivationMove 
		{ 
			get { return 2; } 
		}

		public override BoosterType ResultType
		{
			get { return BoosterType.DeleteChip; }
		}

		protected override bool IsTriggered(Field field)
		{
			// Fires while the simple goal is not achieved and at least one chip carries a bonus.
			return !GameState.SimpleGoal.Achieved && FindPoint(field) != Point.Default;
		}

		protected override Point FindPoint(Field field)
		{
			// Собираем точки с бонусами
			var bonusPositions = new List<Point>();
			field.Chips.ForEach((point, chip) => {
				// Any chip whose BonusType is not None counts as a bonus.
				if (chip.BonusType != ChipBonusType.None)
				{
					bonusPositions.Add(point);
				}
			});
			// Единственный бонус на поле
			if (bonusPositions.Count == 1)
			{
				return bonusPositions[0];
			}
			else if (bonusPositions.Count > 1)
			{
				// With several bonuses, one is picked at random. The upper bound is excluded.
				int randomIdx = Random.Range(0, bonusPositions.Count);
				return bonusPositions[randomIdx];
			}
			return Point.Default;
		}
	}

}
