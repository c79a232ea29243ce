/*
 * Holds the live state of one match-3 board. It keeps a chip grid and a cell grid sized from a
 * Stage, plus spawns, drop spots, teleports, roads, obstacles, hidden objects, special chips and a
 * queued chip generator, all read from the stage settings in the constructor. CreateExtraGoals
 * runs before CreateChips so the special chips are already stored when an optional wish type is
 * swapped into the base chips, the allowed types and the specials. Most other members are queries
 * that read the chip and cell at a position, usually after a bounds check through Contains, to
 * decide swaps, falls, matches, explosions and booster use. The finalize methods move chips out of
 * their "End" states, and the spawn methods pull new chips from the generator.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValroNex.Match3.FieldMechanics.Teleports;
using ValroNex.Utils;
using ValroNex.Match3.PositionMechanics.HiddenObjects;
using ValroNex.Match3.Settings;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.FieldMechanics.Roads;

namespace ValroNex.Match3
{
	/// <summary>
	/// A Field is indexed as [x, y], with x in 0..SizeX-1 and y in 0..SizeY-1. Chips and Cells are
	/// expected to cover that same rectangle, because ForEach and the query methods index both
	/// grids with the same point.
	/// </summary>
	public class Field
	{
		public ChipGrid				Chips;
		public CellGrid				Cells;
		

		private int								sizeX;
		private int								sizeY;
		/// <summary>
		/// Created in CreateChips with one queue per output spawn. ChipGen exposes the same object
		/// through its base type, so random-type queries and spawn draws share its state.
		/// </summary>
		private QueuedChipGenerator  			QueuedChipGenerator;
		private ChipGenerator              		ChipGen			{ get { return QueuedChipGenerator; } }
		private DropSpot[]						spawnsIn;
		private Spawn[]							spawnsOut;
		private Teleport[]						teleports;
		private ReadOnlyArray<DropItem>			dropItems;
		private HiddenObject[]					hiddenObjects;
		private ReadOnlyArray<SpecialChip>		specialChips;
		private Road[]							listRoads;
		/// <summary>
		/// Starts as an empty array, so obstacle queries on a Field made by the parameterless
		/// constructor find nothing instead of looping over null.
		/// </summary>
		private Obstacle[]						obstacles = new Obstacle [0];
		private GroupsMatrix					groupPoints;
		private SurpriseBoxHandler				surpriseBoxHandler;
		//--------------------------------------------------------------------------------------------
		private bool							affectedByWind = false;
		//--------------------------------------------------------------------------------------------
		private bool							showGravity	   = false;
		//--------------------------------------------------------------------------------------------
		private BoosterType[] 					activeBoosters;
		private BoosterType[] 					passiveBoosters;
		//--------------------------------------------------------------------------------------------
		public 		int       					SizeX 					{ get { return sizeX; }	}
		public 		int       					SizeY 					{ get { return sizeY; } }
		/// <summary>
		/// The setter changes only the stored sizes. It does not resize Chips or Cells.
		/// </summary>
		public 		Point	  					Size					{ get { return new Point(SizeX, SizeY); } set { sizeX = value.x; sizeY = value.y; } }
		public 		DropSpot[] 					DropSpots				{ get { return spawnsIn; }	}
		public 		Spawn[] 					SpawnsOut				{ get { return spawnsOut; }	}
		public 		Teleport[] 					Teleports				{ get { return teleports; }	}
		public 		ReadOnlyArray<DropItem>		DropItems				{ get { return dropItems; } 				set { dropItems = value; } }
		public 		HiddenObject[] 				HiddenObjects			{ get { return hiddenObjects; } 			}
		public 		ReadOnlyArray<SpecialChip>	SpecialChips			{ get { return specialChips; }				set { specialChips = value; } }
		public 		Road[] 						Roads					{ get { return listRoads; }					private set { listRoads = value; } }
		/// <summary>
		/// This reflects the generator's list, which can differ from the stage's list once
		/// SwitchChipType has swapped a type in or out.
		/// </summary>
		public ChipType[] ChipTypes { get { return ChipGen.AllowedChipTypes; } }
		public 		GroupsMatrix				GroupPoints				{ get { return groupPoints; } 	set { groupPoints = value; } }
		public		Obstacle[]					Obstacles				{ get { return obstacles;	} }
		
		

		/// <summary>
		/// This reads the group points, then builds the generator and the chip grid. When wishType
		/// is not None, the base chips, allowed types and specialChips are first rewritten by
		/// SwitchChipType; specialChips is passed by ref, so CreateExtraGoals must already have
		/// filled it.
		/// </summary>
		private void CreateChips(Stage settings, ChipType wishType = ChipType.None)
		{
			GroupPoints = settings.BaseField.Groups;

			ChipType[] allowedChipType = settings.BaseField.ChipTypes.ToArray(); 

			BaseChipsMatrix baseChips = settings.BaseField.Chips;
			if(wishType != ChipType.None)
			{
				baseChips = SwitchChipType(settings, baseChips, ref specialChips, ref allowedChipType, wishType);
			}
			// The generator receives the possibly rewritten allowed types and the number of output
			// spawns, which GetSpawnChip(spawnerIndex) later uses as the queue index range.
			QueuedChipGenerator = new QueuedChipGenerator (allowedChipType, settings.BaseField.SpawnsOut.Count, settings.Premade.GetPeriodSpawnSettings());
			Chips = new ChipGrid(baseChips, settings.BaseField.Barriers, settings.Premade.GetMoveTimerConfig());
		}
		
		/// <summary>
		/// Cells are built from the settings; roads are built one per road entry, keeping the
		/// settings order.
		/// </summary>
		private void CreateCells(Stage settings)
		{
			Cells = new CellGrid(settings.BaseField.Cells);
			// A blocker records whether the starting layout places a chip under it, where any base
			// chip type other than None counts.
			Cells.ForEach( (point, cell) => { if(cell.HasBlocker) cell.Blocker.HasChip = settings.BaseField.Chips[point].Type != ChipType.None; } ); // block the cell if needed


			var sett = settings.BaseField.Roads;
			int roadSize = sett.Count;	
			listRoads = new Road[roadSize];
			for(int indx = 0; indx < roadSize; indx++)
				listRoads[indx] = new Road(sett[indx]);
		}

		/// <summary>
		/// Hidden objects are wrapped one per settings entry. Drop items and special chips are
		/// taken as given from the premade settings.
		/// </summary>
		private void CreateExtraGoals(Stage settings)
		{
			hiddenObjects = new HiddenObject[settings.Premade.HiddenObjects.Length];
			for(int indx = 0; indx < hiddenObjects.Length; indx++)
				hiddenObjects[indx] = new HiddenObject(settings.Premade.HiddenObjects[indx]);
			DropItems = settings.Premade.DropItems;
			SpecialChips = settings.Premade.SpecialChips;
		}

		/// <summary>
		/// Leaves every member at its default; CloneElements uses it and then sets only the grids,
		/// sizes, generator and groups.
		/// </summary>
		public Field() 
		{
		}

		public Field(Stage settings)
			: this(settings, ChipType.None)
		{
		}

		/// <summary>
		/// Drop spots and spawns are taken through Clone(), teleports are rebuilt from their
		/// settings, and the remaining members come from the premade settings and the booster
		/// lists.
		/// </summary>
		public Field(Stage settings, ChipType wishType)
		{
			this.sizeX = settings.Size.x;
			this.sizeY = settings.Size.y;

			this.spawnsIn  = settings.BaseField.SpawnsIn.Select(x => (DropSpot)(x.Clone())).ToArray();
			this.spawnsOut = settings.BaseField.SpawnsOut.Select(x => (Spawn)(x.Clone())).ToArray();
			this.teleports = settings.BaseField.Teleports.Select(x => new Teleport(x)).ToArray();
			this.obstacles = settings.Premade.GetObstacles();

			this.surpriseBoxHandler = new SurpriseBoxHandler(settings.Premade.GetSurpriseBoxSettings());

			this.affectedByWind = settings.Premade.AffectedByWind;
			{
				var boosters    = settings.Boosters;
				this.activeBoosters  = boosters.ActiveBoosters.ToArray(); 
				this.passiveBoosters = boosters.PassiveBoosters.ToArray(); 
				this.showGravity = settings.ShowGravity;
				// Order matters here: CreateExtraGoals fills specialChips, which CreateChips may
				// rewrite through SwitchChipType.
				CreateExtraGoals(settings);
				CreateChips(settings, wishType);
				CreateCells(settings);
			}
		}
		
		/// <summary>
		/// Chips and Cells are cloned. The generator and group points are assigned rather than
		/// cloned, and every other member keeps the defaults of the parameterless constructor.
		/// </summary>
		public Field CloneElements()
		{
			var f 					= new Field();
			f.sizeX 				= sizeX;
			f.sizeY 				= sizeY;
			f.Chips					= (ChipGrid)Chips.Clone();
			f.Cells					= (CellGrid)Cells.Clone();
			f.QueuedChipGenerator	= QueuedChipGenerator;
			f.GroupPoints 			= GroupPoints;
			return f;
		}

		// ACTIONS
		public void ForEach(Action <Point, Chip, Cell> action)
		{
			// Visits every position column by column: x is outer and y is inner, so for a 2x2
			// field the order is (0,0),(0,1),(1,0),(1,1). One point variable is reused and updated
			// before each call.
			var point = new Point(0, 0);
			for (int x = 0; x < sizeX; x++)
			{
				for (int y = 0; y < sizeY; y++)
				{
					point.x = x;					point.y = y;
					var chip = Chips[x, y];
					var cell = Cells[x, y];
					action(point, chip, cell);
				}
			}
		}
		
		public void ForEachReverse(Action <Point, Chip, Cell> action)
		{
			var point = new Point(0, 0);
			for (int x = sizeX - 1; x >= 0; x--)
			{
				for (int y = sizeY - 1; y >= 0; y--)
				{
					point.x = x;					point.y = y;
					var chip = Chips[x, y];
					var cell = Cells[x, y];
					action(point, chip, cell);
				}
			}
		}
		
		/// <summary>
		/// Walks in the same reverse order as ForEachReverse, from (SizeX-1, SizeY-1) down to
		/// (0,0), and stops at the first position where func returns true.
		/// </summary>
		public void ForEachBreak(Func <Point, Chip, Cell, bool> func)
		{
			var point = new Point(0, 0);
			for (int x = sizeX - 1; x >= 0; x--)
			{
				for (int y = sizeY - 1; y >= 0; y--)
				{
					point.x = x;					point.y = y;
					var chip = Chips[x, y];
					var cell = Cells[x, y];
					if(func(point, chip, cell))
						return;
				}
			}
		}
		
		/// <summary>
		/// PutIntoSpawnEnd and DismissEnd chips are cleared to Chip.None. ShuffleEnd, CreateEnd and
		/// MoveInRoadEnd chips return to Stop, and all other states are left as they are.
		/// </summary>
		public void FinalizeChipsStates()
		{
			Chips.ForEach((position, chip) => 
			{
				switch(chip.State)
				{
					case ChipState.PutIntoSpawnEnd: 
					case ChipState.DismissEnd: SetDefaultChip(position); break;
					
					case ChipState.ShuffleEnd: 
					case ChipState.CreateEnd: 
					case ChipState.MoveInRoadEnd: chip.State = ChipState.Stop;                             
						break; 
				}
			});
		}
		
		
		
		/// <summary>
		/// Only MoveEnd and FallFinishingEnd chips are settled to Stop; it leaves the states
		/// handled by FinalizeChipsStates untouched.
		/// </summary>
		public void FinalizeChipsStatesMoves()
		{
			Chips.ForEach((position, chip) => 
			{
				switch(chip.State)
				{
					case ChipState.MoveEnd:
					case ChipState.FallFinishingEnd: chip.State = ChipState.Stop; break;
				}
			});
		}

		public void SwapChips(ChipMove move)
		{
			SwapChips(move.startPos, move.endPos);
		}
		
		public void SwapChips(Point left, Point right)
		{
			// The swap is rejected only when both positions hold null; swapping a chip with one
			// null slot is accepted.
			Discord.Check.False(Chips[left] == null && Chips[right] == null, 
			                         "Trying to swap two null chips at positions {0} and {1}", left, right);
			Chips.Swap(left, right);
		}

		public ChipType GetRandomChipType()
		{
			return ChipGen.GetRandomChipType();
		}

		public ChipType GetRandomChipType(params ChipType[] except)
		{
			return ChipGen.GetRandomChipType_Except(except);
		}

		public bool IsAllowed(ChipType type)
		{
			return ChipGen.IsAllowedType(type);
		}

		
		
		// Утилиты
		public List< Point > GetNeighbors(Point point)
		{
			var list = new List<Point> ();
			if(point.x > 0) 			list.Add(new Point (point.x - 1, point.y));
			if(point.y > 0) 			list.Add(new Point (point.x,     point.y - 1));
			if(point.x < this.SizeX - 1)list.Add(new Point (point.x + 1, point.y));
			if(point.y < this.SizeY - 1)list.Add(new Point (point.x,     point.y + 1));
			return list;
		}
		
		/// <summary>
		/// The loop covers the 3x3 block but skips any offset where |x| equals |y|, which removes
		/// the centre and the four diagonals. It yields the same in-bounds orthogonal points as
		/// GetNeighbors, only in a different order.
		/// </summary>
		public List< Point > GetNeighborsAround(Point point)
		{
			var list = new List<Point> ();
			for(int x = -1; x < 2; x++)
				for(int y = -1; y < 2; y++)
			{
				if(UnityEngine.Mathf.Abs(x) == UnityEngine.Mathf.Abs(y))
					continue;
				int xp = point.x + x, yp = point.y + y;
				if(xp >= 0 && xp < this.SizeX && yp >= 0 && yp < this.SizeY)
					list.Add(new Point(xp, yp));
			}
			return list;
		}
		
		public bool IsNeighbors(Point p1, Point p2)
		{
			// Both cells must allow falling before the offset between the points is tested.
			if(!Cells[p1].IsFallAllowed || !Cells[p2].IsFallAllowed) return false;
			var p = p1 - p2;
			return p.MinLength == 0 && p.MaxLength == 1;
		}
		
		public bool Contains(Point position)           { return Contains(position.x, position.y); }
		public bool Contains(int x, int y)             { return x >= 0 && x < SizeX && y >= 0 && y < SizeY; }
		public bool HasCell(int x, int y)              { return HasCell(new Point(x, y)); }
		public bool HasCell(Point position)            { return Contains(position) && Cells[position].IsFieldish; }
		public bool IsChipOfType(Point position, ChipType type) { return Contains(position) && Chips[position].Type == type; }
		public bool IsSwapAllowed(Point position)      { return Contains(position) && Cells[position].IsSwapAllowed && Chips[position].IsSwapAllowed; }

		public bool IsActivePoint(Point position)
		{
			if(Contains(position))
			{ 	
				var cell = Cells[position];
				var chip = Chips[position];
				return cell.IsFallAllowed && chip.IsAllowState && chip.BonusState == ChipBonusState.Inactive;
			}
			return false;
		}


		public bool IsActivePoint(Chip chip, Cell cell)
		{
			return cell.IsFallAllowed && chip.IsAllowState && chip.BonusState == ChipBonusState.Inactive;
		}

		/// <summary>
		/// A position accepts a falling chip only if it is inside the field, its cell allows
		/// falling, no chip exists there, and the chip slot is in the Stop state.
		/// </summary>
		public bool CanFallTo(Point position)
		{
			return   Contains(position) && 
					 Cells[position].IsFallAllowed && 
					!Chips[position].Exists &&
					 Chips[position].State == ChipState.Stop;
		}
		
		/// <summary>
		/// A position counts as locked for falling from exactly when it is a teleport entrance.
		/// </summary>
		public bool IsFallFromLocked(Point position)
		{
			return HasTeleport(position);
		}
		
		public void SetDefaultChip(Point position)
		{
			Chips[position] = Chip.None;
		}
		
		/// <summary>
		/// Both the cell and the chip must allow removal by explosion, the chip must have a type,
		/// and it must be in an allowed state.
		/// </summary>
		public bool IsRemovableByExplosion(Point point)
		{
			if(Contains(point))
			{
				var cell = Cells[point];
				var chip = Chips[point];
				return cell.IsRemovableByExplosion && chip.Type != ChipType.None && chip.IsAllowState && chip.IsRemovableByExplosion;
			}
			return false;
		}
		
		public bool IsRemovableByExplosion(Chip chip, Cell cell)
		{
			return cell.IsRemovableByExplosion && chip.Type != ChipType.None && chip.IsAllowState && chip.IsRemovableByExplosion;
		}
		
		// IsMatchAllowed - чип можно убрать? используется на реакцию бонусов/матчей
		public bool IsMatchAllowed(Point point)
		{
			return IsMatchAllowed(point.x, point.y);
		}
		
		/// <summary>
		/// This adds chip.IsRemovableByExplosion on top of the cell and chip checks, so a chip that
		/// is not removable by explosion never counts as matchable here.
		/// </summary>
		public bool IsMatchAllowed(int x, int y)
		{
			if(Contains(x, y))
			{
				var cell = Cells[x, y];
				var chip = Chips[x, y];
				return cell.IsMatchAllowed && chip.Type != ChipType.None && chip.IsAllowState && !chip.IsMatchDenied && chip.IsRemovableByExplosion;
			}
			return false;
		}
		
		/// <summary>
		/// Unlike the position overloads, this one does not test chip.IsRemovableByExplosion.
		/// </summary>
		public bool IsMatchAllowed(Chip chip, Cell cell)
		{
			return cell.IsMatchAllowed && chip.Type != ChipType.None && chip.IsAllowState && !chip.IsMatchDenied;
		}
		
		/// <summary>
		/// An empty list gives false. The first point's type is the reference, and that point's own
		/// match permission is not tested; each later point must pass IsMatchAllowed(point) and
		/// share that type.
		/// </summary>
		public bool AreSameChips(IList<Point> points)
		{
			var length = points.Count;
			if(length <= 0)
				return false;
			
			var simpleType = Chips[points[0]].Type;
			for(int i = 1; i < length; i++)
			{
				var position = points[i];
				if(!IsMatchAllowed(position) || (Chips[position].IsRemovableByExplosion && Chips[position].Type != simpleType))
					return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// A barrier on either chip rules out any combination. Without barriers, a swap combines
		/// when both chips are bonuses and neither is a BoxWithSeekers, or when either side is a
		/// ColorBomb and the other chip allows combination.
		/// </summary>
		public bool IsMoveGivesBonusCombination(Point fromPosition, Point toPosition)
		{
			var fromChip = Chips[fromPosition];
			var toChip   = Chips[toPosition];		

			if(!fromChip.HasBarrier && !toChip.HasBarrier)
			{

				bool fromSeeker  = fromChip.BonusType == ChipBonusType.BoxWithSeekers;
				bool toSeeker    =   toChip.BonusType == ChipBonusType.BoxWithSeekers;

				bool bonusMerg   = fromChip.IsBonus   && toChip.IsBonus && !(fromSeeker || toSeeker);
				
				bool colorBase   = fromChip.BonusType == ChipBonusType.ColorBomb && toChip.IsCombinationAllowed;
				bool colorMove   = toChip.BonusType	  == ChipBonusType.ColorBomb && fromChip.IsCombinationAllowed;

				return bonusMerg || colorBase || colorMove;
			}
			
			return false;
		}

		public bool AllowApplyBooster(Point position)
		{
			if(Contains(position))
			{ 	
				var chip = Chips[position];
				return Cells[position].IsFieldish 	&& 
				       chip.Type != ChipType.None 	&& 
				       chip.IsBoosterActivateAllowed;
			}
			return false;
		}

		public bool HasRoad(int x, int y)
		{
			return HasRoad(new Point(x, y));
		}
		
		public bool HasRoad(Point position)
		{
			for(int i = 0; i < Roads.Length; i++)
			{
				var road = Roads[i];
				if(road.ContainsPoint(position))
					return true;
			}
			return false;
		}
		


		/// <summary>
		/// The result becomes true once any chip is in Shuffle or ShuffleEnd, and from then on the
		/// callback returns false to stop the walk.
		/// </summary>
		public bool HasShuffledChips
		{
			get 
			{
				bool result = false;
				Chips.ForEachBreak((point, chip) =>
				{					
					if(chip.State == ChipState.Shuffle	 || 
					   chip.State == ChipState.ShuffleEnd
					)
						result = true;
					return !result;
				});
				return result;
			}
		}

		/// <summary>
		/// The scan returns false at the first chip whose bonus state is anything other than
		/// Inactive.
		/// </summary>
		public bool NoActivatedBonuses
		{
			get
			{
				for(int x = 0; x < sizeX; x++)
					for(int y = 0; y < sizeY; y++)
					{
						var chip = Chips[x, y];
						if(chip.BonusState != ChipBonusState.Inactive)
							return false;
					}
				return true;
			}
		}

		public bool NoBlockedCells
		{
			get
			{
				for(int x = 0; x < sizeX; x++)
					for(int y = 0; y < sizeY; y++)
					{
						var point = new Point(x, y);
						var cell  = Cells[point];
						if(cell.IsBlocked)
							return false;
					}
				return true;
			}
		}

		/// <summary>
		/// Collects, in x-then-y order, the positions of every chip that has a bonus type whose
		/// bonus is still Inactive.
		/// </summary>
		public List<Point> InactiveBonuses
		{
			get
			{
				var list = new List<Point>();
				for(int x = 0; x < sizeX; x++)
					for(int y = 0; y < sizeY; y++)
					{
						var chip = Chips[x, y];
						if(chip.BonusType != ChipBonusType.None && chip.BonusState == ChipBonusState.Inactive)
							list.Add(new Point(x, y));
					}
				return list;
			}
		}

		public void OnFinalCascadeLaunched()
		{
			ChipGen.OnFinalCascadeLaunched();
		}

		/// <summary>
		/// A distance of 0 returns only the origin. A distance of -1 spans the whole row and
		/// column. Any other value clamps the span to the field. The origin itself is excluded
		/// whenever the distance is not 0.
		/// </summary>
		public Point[] GetNeighborWithDistance(Point origin, int distance)
		{
			var points 	= new List<Point> ();
			int xFrom 	= -1, xTo  = -1;
			int yFrom 	= -1, yTo  = -1;
			int maxX  	= sizeX - 1, maxY = sizeY - 1;
			bool useWhile = true;

			switch(distance)
			{
				case 0:
					points.Add(origin);
					useWhile = false;
					break;
				case -1:
					xFrom = 0;		yFrom = 0;
					xTo   = maxX;	yTo   = maxY;
					break;
				// Example on a 5x5 field with origin (1,1) and distance 2: x runs from clamp(-1)=0
				// to 3 and y the same, giving (0,1),(2,1),(3,1) then (1,0),(1,2),(1,3).
				default:
					xFrom = UnityEngine.Mathf.Clamp(origin.x - distance, 0, maxX);
					xTo   = UnityEngine.Mathf.Clamp(origin.x + distance, 0, maxX);
					yFrom = UnityEngine.Mathf.Clamp(origin.y - distance, 0, maxY);
					yTo   = UnityEngine.Mathf.Clamp(origin.y + distance, 0, maxY);
					break;
			}


			if(useWhile)
			{
				for(int i = xFrom; i <= xTo; i++)
				{
					if(i == origin.x)
						continue;
					points.Add(new Point(i, origin.y));
				}

				for(int i = yFrom; i <= yTo; i++)
				{
					if(i == origin.y)
						continue;
					points.Add(new Point(origin.x, i));
				}
			}

			return points.ToArray();
		}

		public Chip GetSpawnChip()
		{
			return ChipGen.Next();
		}
		
		/// <summary>
		/// Draws from the queue of the given output spawn; the index follows the order of SpawnsOut
		/// in the stage settings.
		/// </summary>
		public Chip GetSpawnChip(int spawnerIndex)
		{
			return QueuedChipGenerator.Next(spawnerIndex);
		}
		
		public bool HasDropSpot(Point point, Direction direction)
		{
			for(int i = 0; i < DropSpots.Length; i++)
			{
				var spot = DropSpots[i];
				if(spot.Position == point && spot.Direction == direction)
					return true;
			}
			return false;
		}

		public Spawn FindSpawn(Point point)
		{
			for(int i = 0; i < SpawnsOut.Length; i++)
			{
				var spawn = SpawnsOut[i];
				if(spawn.Position == point)
					return spawn;
			}
			return null;
		}

		/// <summary>
		/// This is true when the point is the first cell a spawn feeds into, one step from the
		/// spawn position along that spawn's direction.
		/// </summary>
		public bool IsFirstPointBySpawn(Point point)
		{
			for(int i = 0; i < SpawnsOut.Length; i++)
			{
				var spawn = SpawnsOut[i];
				if(spawn.Position.GetNextPointByDirection(spawn.Direction) == point)
					return true;
			}
			return false;
		}

		public bool HasTeleport(Point position)
		{
			for(int i = 0; i < teleports.Length; i++)
			{
				var teleport = teleports[i];
				if(teleport.Entrance == position)
					return true;
			}
			return false;
		}

		/// <summary>
		/// On a match, exit receives the teleport's exit; otherwise exit is left unchanged. The
		/// first teleport whose entrance matches wins.
		/// </summary>
		public bool HasTeleport(Point point, ref Point exit)
		{
			for(int i = 0; i < teleports.Length; i++)
			{
				var teleport = teleports[i];
				if(teleport.Entrance == point)
				{
					exit = teleport.Exit;
					return true;
				}
			}
			return false;
		}

		public bool HasHiddenObjects
		{
			get { return hiddenObjects.Length > 0; }
		}

		/// <summary>
		/// Returns 0 for no extra goals, 1 for drop items or extra-goal chips on the board or
		/// surprise-box goals, and 2 when hidden objects exist. Hidden objects take priority: a
		/// field with drop items and hidden objects returns 2.
		/// </summary>
		public int GetExtraGoalsStatus()
		{
			int status 		= 0;
			int dropItem	= 0;
			int extraGoal	= 0;
			Chips.ForEach((Point point, Chip chip) => 
			{
				switch(chip.Type)
				{
					case ChipType.DropItem:		dropItem++;		break;
					case ChipType.ExtraGoal:	extraGoal++;	break;
				}
			});
			if(dropItems.Length > 0 || dropItem > 0 || extraGoal > 0)
				status = 1;

			if(surpriseBoxHandler.HasExtraGoals())
				status = 1;

			if(hiddenObjects.Length > 0)
				status = 2;

			return status;
		}
		


		/// <summary>
		/// Here index is the x coordinate and the result walks y; cells that are not fieldish are
		/// skipped.
		/// </summary>
		public Point[] GetRow(int index) 
		{
			var list = new List<Point>();
			for(int y = 0; y < sizeY; y++)
			{
				var point = new Point(index, y);
				if(Cells[point].IsFieldish)
					list.Add(point);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Here index is the y coordinate and the result walks x, so GetRow and GetColumn use the
		/// same [x, y] layout as the grids.
		/// </summary>
		public Point[] GetColumn(int index) 
		{
			var list = new List<Point>();
			for(int x = 0; x < sizeX; x++)
			{
				var point = new Point(x, index);
				if(Cells[point].IsFieldish)
					list.Add(point);
			}
			return list.ToArray();
		}

		public void InsertSimpleGoalIntoDrop()
		{
			QueuedChipGenerator.InserSimpleGoalOnLose ();
		}


		/// <summary>
		/// The result of ContainsSimpleGoalAndWish: Yes when the stage has both a simple goal and
		/// the wish type, No when it has neither, and Empty when it has exactly one.
		/// </summary>
		enum SwitchContainResult
		{
			Empty,
			No,
			Yes
		}
		public  bool HasActiveBooster(BoosterType type)
		{
			for(int i = 0; i < activeBoosters.Length; i++)
				if(activeBoosters[i] == type)
					return true;
			return false;
		}
		
		public SurpriseBoxHandler GetSurpriceBoxHandler()
		{
			return surpriseBoxHandler;
		}

		public bool ShowGravity 
		{
			get { return showGravity; }
		}

		public bool AffectedByWind
		{
			get { return affectedByWind; }
		}
		// Switch chip type for get all wish type

		public bool  				HasBlockerAt(Point point)	{ return Contains(point) && Cells[point].HasBlocker; 	}
		public bool  				HasBarrelAt(Point point)	{ return Contains(point) && Cells[point].HasContainer; 	}
		public bool  				HasTileAt(Point point)		{ return Contains(point) && Cells[point].HasTile; 		}

		

		/// <summary>
		/// Only hidden objects that are not yet collected count, so a point under a collected
		/// object returns false.
		/// </summary>
		public bool HasHiddenObjectAt(Point point)
		{
			for(int i = 0; i < hiddenObjects.Length; i++)
			{
				var box = hiddenObjects[i];
				if(box.Collected == false)
					if(box.Settings.Contains(point))
						return true;
			}
			return false;
		}

		/// <summary>
		/// Only solid obstacles that cover the point are returned; non-solid ones are ignored here
		/// and in every other obstacle query.
		/// </summary>
		public List<Obstacle> GetObstacles(Point point)
		{
			var list = new List<Obstacle>();
			for(int count = obstacles.Length, i = 0; i < count; i++)
			{
				var obstacle = obstacles[i];
				if(obstacle.IsSolid && obstacle.HasPoint(point))
					list.Add(obstacle);
			}
			return list;
		}

		public bool HasObstacles(Point point)
		{
			for(int i = 0; i < obstacles.Length; i++)
			{
				var obstacle = obstacles[i];
				if(obstacle.IsSolid && obstacle.HasPoint(point))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Only a single step is tested. When delta.MaxLength exceeds 1, the step runs from the
		/// start point one cell toward the target, so only the first cell of a longer path is
		/// checked.
		/// </summary>
		public bool HasObstaclesOnWay(Point from, Point to)
		{
			Point start, end;
			var delta = to - from;
			if(delta.MaxLength > 1)
			{
				start = from;
				// A tie or a larger y offset picks the vertical step. From (2,2) to (2,5) the test
				// uses (2,2)-(2,3); from (2,2) to (5,4), |3|<=|2| is false, so it uses
				// (2,2)-(3,2).
				end   = from + (Math.Abs(delta.x) <= Math.Abs(delta.y) ? new Point(0, Math.Sign(delta.y)) : new Point(Math.Sign(delta.x), 0));
			}
			else
			{
				start = from;
				end   = to;
			}

			for(int i = 0; i < obstacles.Length; i++)
			{
				var obstacle = obstacles[i];
				if(obstacle.IsSolid && obstacle.IsBetweenPoints(start, end))
					return true;
			}
			return false;
		}

		public bool NoObstaclesOnWay(Point from, Point to)
		{
			return !HasObstaclesOnWay(from, to);
		}

		/// <summary>
		/// The points are treated as a path, and each consecutive pair is tested as its own segment
		/// against every solid obstacle.
		/// </summary>
		public bool HasObstaclesOnWay(params Point[] points)
		{
			int pointsCount    = points.Length;
			int obstaclesCount = obstacles.Length;
			// With no obstacles, or fewer than two points, there is no segment to block, so the
			// answer is false.
			if(obstaclesCount == 0 || pointsCount <= 1)
				return false;

			for(int i = 0; i < pointsCount - 1; i++)
			{
				var start = points[i];
				var end   = points[i + 1];
				for(int j = 0; j < obstaclesCount; j++)
				{
					var obstacle = obstacles[j];
					if(obstacle.IsSolid && obstacle.IsBetweenPoints(start, end))
						return true;
				}
			}
			return false;
		}

		public bool NoObstaclesOnWay(params Point[] points)
		{
			return !HasObstaclesOnWay(points);
		}




		/// <summary>
		/// With No, a random allowed type is replaced by the wish type in the allowed list, the
		/// specials and the base chips. With Yes, the wish type is replaced by a simple type not
		/// yet allowed, when one exists. With Empty, nothing changes.
		/// </summary>
		private BaseChipsMatrix SwitchChipType(Stage settings, BaseChipsMatrix baseChips, 
		                                       ref ReadOnlyArray<SpecialChip> special, ref ChipType[] allowedChipType, ChipType wishType)
		{
			var contains = ContainsSimpleGoalAndWish(settings, baseChips, special, allowedChipType, wishType);
			switch(contains)
			{
				case SwitchContainResult.No:
				{
					int removeOrder   = UnityEngine.Random.Range(0, allowedChipType.Length);
					var removeType    = allowedChipType[removeOrder];
					allowedChipType[removeOrder]	= wishType;
					SpecialSwitchType(special, removeType, wishType);
					baseChips						= MatrixSwitchType(baseChips, removeType, wishType);
				}
				break;
				case SwitchContainResult.Yes:
				{
					var order = GetNotContainedType(allowedChipType);
					if(order > ChipType.None)
					{
						// If the wish type is not in the allowed list, the list stays as it is,
						// while the specials and board are still rewritten.
						int wishOrder						= Array.IndexOf(allowedChipType, wishType);
						if(wishOrder >= 0)
							allowedChipType[wishOrder]		= order;
						SpecialSwitchType(special, wishType, order); 
						baseChips							= MatrixSwitchType(baseChips, wishType, order); 
					}
				}
				break;
				case SwitchContainResult.Empty: /* Do nothing*/  break;
			}
			return baseChips;
		}
		
		/// <summary>
		/// A container cell anywhere on the stage counts as a simple goal, just like a SimpleGoal
		/// chip on the board or in the specials. The wish type counts as present if it is on the
		/// board, in the specials or among the allowed types.
		/// </summary>
		private SwitchContainResult ContainsSimpleGoalAndWish(Stage settings, BaseChipsMatrix baseChips, 
		                                                      ReadOnlyArray<SpecialChip> special, ChipType[] allowedChipType, ChipType wishType)
		{
			var simpleGoal = ChipType.SimpleGoal;
			int chipSimple  = 0, chipWish  = 0;
			int specSimple  = 0, specWish  = 0;
			
			baseChips.ForEach( (BaseChip x)=>
			                  				{
			                  					var xType = x.Type;
			                  					if(xType == simpleGoal) chipSimple++; 
			                  					else if(xType == wishType) chipWish++; 
			                  				} );
			
			for(int i = 0; i < special.Length; i++)
			{
				var type = special[i].Type;
				if(type == simpleGoal) 	specSimple++; 
				else if(type == wishType) specWish++; 
			}
			
			bool containsContainer = false;
			var cells = settings.BaseField.Cells;
			for(int i = 0; i < cells.Height && !containsContainer; i++)
				for(int j = 0; j < cells.Width && !containsContainer; j++)
					if(cells[i, j].HasContainer)
						containsContainer = true;
			
			var hasSimpleGoal = containsContainer || chipSimple > 0 || specSimple > 0;
			var hasWish       = chipWish > 0 || specWish > 0 || System.Linq.Enumerable.Any(allowedChipType, x => x == wishType);
			
			// Both present gives Yes and both absent gives No; if only one is present the result
			// is Empty.
			return hasSimpleGoal == hasWish ? hasSimpleGoal ? SwitchContainResult.Yes : SwitchContainResult.No : SwitchContainResult.Empty;
		}
		
		/// <summary>
		/// Collects the simple types missing from the list and picks one at random. If none are
		/// missing, Range(0,0) returns 0, which fails 0 &lt; 0, so None is returned.
		/// </summary>
		private ChipType GetNotContainedType(IList<ChipType> list)
		{
			List<ChipType> typesNot = new List<ChipType>();
			var simpleTypes = ChipTypeExtension.GetSimpleTypes();
			foreach(var type in simpleTypes)
				if(!list.Contains(type))
					typesNot.Add(type);
			
			var listSize = typesNot.Count;
			{
				var order = UnityEngine.Random.Range(0, listSize);
				return order >= listSize ? ChipType.None : typesNot[order];
			}
		}
		
		/// <summary>
		/// Every chip of removeType becomes replaceType with its bonus type kept. The matrix is
		/// rewritten in place and then returned.
		/// </summary>
		private BaseChipsMatrix MatrixSwitchType(BaseChipsMatrix matrix, ChipType removeType, ChipType replaceType)
		{
			matrix.ForEach(	(Point position, BaseChip chip) => 
			               			{
			               				if(chip.Type == removeType)
			               				{
			               					var wishBonus = chip.BonusType;
			               					matrix[position] = new BaseChip(replaceType, wishBonus);
			               				}
			               			});
			return matrix;
		}
		
		/// <summary>
		/// Each special chip of oldType takes newType. Its bonus type changes only when newType is
		/// not a simple chip: it becomes ColorBomb for a ColorBomb type and None otherwise.
		/// </summary>
		private void SpecialSwitchType(ReadOnlyArray<SpecialChip> special, ChipType oldType, ChipType newType)
		{
			for(int i = 0; i < special.Length; i++)
			{	
				var chip = special[i] as SpecialChipImpl;
				if(chip.Type == oldType)
					{
						chip.Type = newType;
						if(!newType.IsSimpleChip())
						{
							if(newType == ChipType.ColorBomb)
								chip.BonusType = ChipBonusType.ColorBomb;
							else
								chip.BonusType = ChipBonusType.None;
						}
					}
			}
		}
	}
}
