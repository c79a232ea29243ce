/*
 * Builds and drives the visible side of a match-3 board. It keeps two grids of views, chips and
 * cells, indexed [x, y] in field coordinates, fills them from a Field model in Initialize, and
 * turns each board event into a queued animation whose AnimationQueueEvents handle goes back to
 * the caller. Moves usually clear the source slot at once and write the destination from a start,
 * iteration or finish callback, so while a view is moving it can sit in neither slot. Every
 * queue's counter events feed one shared count behind AllAnimationsFinished. A delayed hint
 * coroutine starts when a cascade finishes and is cancelled when the next one starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Discord;
using UnityDI;
using ValroNex.GameObjectPooling;
using ValroNex;
using ValroNex.AnimationQueue;
using UnityEngine;
using ValroNex.Match3.Settings.Graphics.ExtraGoal;
using ValroNex.Match3.Settings.Graphics;
using ValroNex.Match3.Settings;
using ValroNex.Match3.View.Cell;
using ValroNex.Match3.View.Chip;
using ValroNex.Match3.View.Field;
using ValroNex.Match3.View.UI;
using System.Linq;
using ValroNex.Utils;
using ValroNex.Match3;
using ValroNex.Match3.FieldMechanics.Teleports;
using ValroNex.Match3.FieldMechanics.Roads;
using ValroNex.Match3.PositionMechanics.HiddenObjects;
using HiddenObject = ValroNex.Match3.View.HiddenObject;

namespace ValroNex.Match3.View
{
	/// <summary>
	/// Awake caches settings before any other method here runs. Initialize must be called with the
	/// field model before any of the chip, cell or field animation methods, because they all read
	/// the arrays and factories it creates.
	/// </summary>
	[InjectableSceneObject]
	public class ViewController : BaseMonoBehaviour
	{
		#region DI

		/// <summary>
		/// Only used to find world positions of UI panels (goals, moves counter, coins), which
		/// serve as flight targets for collected items.
		/// </summary>
		[Dependency]
		protected Reference<Match3UIController> uiController;

		/// <summary>
		/// Supplies the outline tile data and the set of zone values that get bubbles.
		/// </summary>
		[Dependency]
		protected Reference<FieldOutlineSettings> outlineSettings;

		[Dependency]
		protected Reference<CellSettings> cellSettingsRef;

		[Dependency]
		protected Reference<GoalSettings> goalSettingsRef;

		[Dependency]
		protected Reference<ExtraGoalSettings> extraGoalSettingsRef;

		/// <summary>
		/// Read in Awake. It gives the simple goal chip type used for cell covers and the extra
		/// goal resource used for goal icons.
		/// </summary>
		[Dependency]
		protected Reference<GameState> gameStateRef;

		/// <summary>
		/// Creates, places and destroys every view object on the board, and scales the content to
		/// the field size.
		/// </summary>
		[GetComponent(ComponentLocation.Self)]
		protected FieldConstructor fieldBuilder;

		/// <summary>
		/// The board-wide animation queue. Its object pool is handed to cells and blockers, and its
		/// counter events are added into countAnimation like those of chip and cell queues.
		/// </summary>
		[GetComponent(ComponentLocation.Self)]
		protected FieldAnimationQueue fieldAnimationQueue;

		#endregion
		
		/// <summary>
		/// Seconds to wait after a cascade finishes before the possible-move hint is shown.
		/// </summary>
		[SerializeField]
		private float hintDelay;

		/// <summary>
		/// Shake strength by distance: index remoteness - 1. A chip whose remoteness is 0 or
		/// greater than the count is not shaken.
		/// </summary>
		[SerializeField]
		private List<float> shakeForces;

		/// <summary>
		/// Explosion wave strength by distance, indexed the same way as shakeForces.
		/// </summary>
		[SerializeField]
		private List<float> waveForces;

		/// <summary>
		/// Maps field points to local and world positions. It is created in InitializeField and
		/// shared by all animation factories.
		/// </summary>
		private FieldGrid grid;
		private ChipAnimationsFactory chipAnimationsFactory;
		private CellAnimationsFactory cellAnimationsFactory;
		private FieldAnimationsFactory fieldAnimationsFactory;
		private LoopingAnimationsFactory loopingAnimationsFactory;

		/// <summary>
		/// One view per field slot. Null means the slot has no chip view, which is also the case
		/// while a moving view waits for its completion callback to place it.
		/// </summary>
		private ChipView[,] chips;
		/// <summary>
		/// Only slots whose model cell IsFieldish get a view; the others stay null.
		/// </summary>
		private CellView[,] cells;
		/// <summary>
		/// Keyed by each hidden object's left-top corner, which is also the key CollectHiddenObject
		/// uses to find and remove it.
		/// </summary>
		private Dictionary<Point, HiddenObject> hiddenObjects;
		private ObstacleView[] obstacles;

		/// <summary>
		/// Starts as empty arrays so the hide methods can loop before any hint has been shown.
		/// ShowHint fills these two arrays index by index, in step with the hinted line's points.
		/// </summary>
		private ChipView[] hintedChipViews = new ChipView[0];
		private CellView[] hintedCellViews = new CellView[0];

		/// <summary>
		/// Number of animations currently running across the field queue and every chip and cell
		/// queue that has subscribed.
		/// </summary>
		private int countAnimation;
		/// <summary>
		/// Stays non-null after the coroutine ends. HideHint treats it only as a sign that a hint
		/// was scheduled at some point.
		/// </summary>
		private Coroutine hintDelayCoroutine;

		/// <summary>
		/// Written with the global prefix because Field is also the name of a namespace imported
		/// above.
		/// </summary>
		private global::ValroNex.Match3.Field field;
		private GameState gameState;

		/// <summary>
		/// Reset to false at the end of Initialize. This class does not read it.
		/// </summary>
		public bool SwapDenied { get; set; }

		/// <summary>
		/// True from the start of a booster animation until that booster's queue finishes.
		/// </summary>
		public bool AnimationProcess { get; private set; }

		public FieldGrid FieldGrid
		{
			get
			{
				return grid;
			}
		}

		private Match3UIController UIController
		{
			get
			{
				return uiController.Value;
			}
		}

		#region Cache

		protected CellSettings cellSettings;
		protected GoalSettings goalSettings;
		protected ExtraGoalSettings extraGoalSettings;

		#endregion

		#region Initialization

		/// <summary>
		/// BuildUp comes first, and the injected references are read after it. The cached settings
		/// must be set before Initialize, which passes cellSettings on and reads the simple goal
		/// from gameState.
		/// </summary>
		private void Awake()
		{
			BuildUp();
			gameState = gameStateRef.Value;
			cellSettings = cellSettingsRef.Value;
			goalSettings = goalSettingsRef.Value;
			extraGoalSettings = extraGoalSettingsRef.Value;
		}

		/// <summary>
		/// The order matters. The arrays are sized first. The grid must exist before the factories
		/// are built. Road points are collected before the cells so that road slots get lily views.
		/// The cells, which subscribe their queues to the counter, exist before any chip is added.
		/// Calling this a second time subscribes the field queue's counter events again.
		/// </summary>
		public void Initialize(global::ValroNex.Match3.Field field)
		{
			this.field = field;
			chips = new ChipView[field.SizeX, field.SizeY];
			cells = new CellView[field.SizeX, field.SizeY];
			InitializeField(field);
			InitializeQueues();
			InstantiateBackground();
			//Спавны
			InstantiateVisualSpawns(field.DropSpots);
			InstantiateVisualSpawns(field.SpawnsOut);
			//Телепорты
			InstantiateTeleports(field, field.Teleports);
			//Роуды
			List<Point> rpoints = CollectRoadsPoints(field.Roads);
			//Ячейки
			InstantiateCells(field.Cells, rpoints, cellSettings, fieldAnimationQueue.GetObjectPool(), gameState.SimpleGoal.ChipType);
			//Контур
			InstantiateOutline(field);
			//Пузырьки
			InstantiateBubbles(field);
			//Волны
			InstantiateWaves(rpoints);
			//Уровневые объекты
			InstantiateHiddenObjects(field.HiddenObjects);
			//Преграды
			CreateObstacles(field.Obstacles);
			SwapDenied = false;
		}

		/// <summary>
		/// Sets whether the total-gravity looping animation may show, then enables it.
		/// CascadeStarted and CascadeFinished later switch it off and on.
		/// </summary>
		public void SetShowingGravityState(bool value)
		{
			loopingAnimationsFactory.TotalGravity.CanShow = value;
			loopingAnimationsFactory.TotalGravity.Enable();
		}

		#endregion

		/// <summary>
		/// Content is scaled before the grid is built, and the builder gets the same grid instance
		/// that the factories will use.
		/// </summary>
		private void InitializeField(global::ValroNex.Match3.Field field)
		{
			fieldBuilder.ScaleContentByFieldSize(field);
			grid = new FieldGrid(field.Size, fieldBuilder.Container);
			fieldBuilder.SetFieldGrid(grid);
		}

		/// <summary>
		/// The chip, cell and field factories all share one grid, so a field point maps to the same
		/// local position whichever factory animates it.
		/// </summary>
		private void InitializeQueues()
		{
			chipAnimationsFactory = new ChipAnimationsFactory(grid);
			cellAnimationsFactory = new CellAnimationsFactory(grid);
			fieldAnimationsFactory = new FieldAnimationsFactory(fieldAnimationQueue, grid);
			loopingAnimationsFactory = new LoopingAnimationsFactory();
			fieldAnimationQueue.OnCountIncremented += IncrementAnimationsCounter;
			fieldAnimationQueue.OnCountDecremented += DecrementAnimationsCounter;
		}

		#region Interface Instantiation

		/// <summary>
		/// Spawns whose Visible flag is false get no view, and nothing here keeps the views it does
		/// create.
		/// </summary>
		public void InstantiateVisualSpawns(Portal[] spawns)
		{
			foreach(var spawn in spawns)
			{
				if(spawn.Visible) 
				{
					var spawnView = fieldBuilder.InstantiateVisualPortal(spawn.Position);
					spawnView.Init(spawn);
				}
			}
		}

		/// <summary>
		/// When the exit point has no cell, the exit marker moves one step along its exit
		/// direction; on this board x grows downward and y grows rightward. Example: exit (3, 5)
		/// facing Down with no cell there is drawn at (4, 5). The exit view still gets the original
		/// ExitDirection.
		/// </summary>
		private void InstantiateTeleports(global::ValroNex.Match3.Field field, ValroNex.Match3.FieldMechanics.Teleports.Teleport[] teleports)
		{
			for(int t = 0; t < teleports.Length; ++t) 
			{
				var teleport = teleports[t];
				var teleportEntrance = fieldBuilder.InstantiateTeleportEntrance(teleport.Entrance);
				teleportEntrance.Initialize(teleport.EntranceDirection);
				var exitDirection = teleport.ExitDirection;
				var exit = teleport.Exit;
				//дл тпшек, проходящих по камню, сдвигаем указатель выхода на свободную ячейку
				if(!field.HasCell(exit))
				{
					switch(exitDirection)
					{
						case Direction.Down:
							exit.x += 1;
							break;

						case Direction.Up:
							exit.x -= 1;
							break;

						case Direction.Left:
							exit.y -= 1;
							break;

						case Direction.Right:
							exit.y += 1;
							break;
					}
				}
				//кидаем в вью
				var teleportExit = fieldBuilder.InstantiateTeleportExit(exit);
				teleportExit.Initialize(teleport.ExitDirection);
			}
		}

		/// <summary>
		/// Merges the points of all roads, keeping the first occurrence of each and preserving
		/// order. InstantiateWaves depends on that order, because consecutive points along one road
		/// are neighbours. The Contains check makes this quadratic in the total number of points.
		/// </summary>
		public List<Point> CollectRoadsPoints(Road[] roads)
		{
			var roadPoints = new List<Point>();
			for(int r = 0; r < roads.Length; ++r) 
			{
				var road = roads[r];
				foreach(var roadPoint in road.Points)
				{
					if(!roadPoints.Contains(roadPoint))
						roadPoints.Add(roadPoint);
				}
			}
			return roadPoints;
		}

		/// <summary>
		/// Non-fieldish slots are skipped and keep a null cell view. A road point gets a lily
		/// instead of a plain cell. Each view's queue joins the shared animation counter.
		/// </summary>
		private void InstantiateCells(CellGrid cellMatrix, List<Point> roadsPositions, CellSettings settings, GameObjectPool objectPool, 
			ChipType barrelCoverType)
		{
			cellMatrix.ForEach((position, cell) =>
			{
				if(cell.IsFieldish)
				{
					var cellView = roadsPositions.Contains(position)
						? fieldBuilder.InstantiateLily(position)
						: fieldBuilder.InstantiateCell(position);
					cells[position.x, position.y] = cellView;
					cellView.Init(cell, settings, objectPool, barrelCoverType);
					cellView.AnimationQueue.OnCountIncremented += IncrementAnimationsCounter;
					cellView.AnimationQueue.OnCountDecremented += DecrementAnimationsCounter;
				}
			});
		}

		/// <summary>
		/// ChipType.None creates nothing and returns null, leaving the slot unchanged. Otherwise
		/// the prefab is chosen by type, all four move chip types share one prefab, and every other
		/// type uses the simple chip prefab. The view receives a new BaseChip built from the type
		/// and bonus type, and it is registered in the chips grid before its queue subscribes to
		/// the counter.
		/// </summary>
		private ChipView AddChipToField(Point position, BaseChip chip)
		{
			if(chip.Type == ChipType.None) return null;
			ChipView chipView = null;
			switch(chip.Type)
			{
				case ChipType.DropItem:
					chipView = fieldBuilder.InstantiateDropItem(position);
					break;

				case ChipType.MovingBox:
					chipView = fieldBuilder.InstantiateMovingBox(position);
					break;

				case ChipType.MovingBox2:
					chipView = fieldBuilder.InstantiateSecondMovingBox(position);
					break;

				case ChipType.ExtraGoal:
					chipView = fieldBuilder.InstantiateExtraGoalChip(position);
					break;

				case ChipType.Move1:
				case ChipType.Move2:
				case ChipType.Move3:
				case ChipType.Move5:
					chipView = fieldBuilder.InstantiateMovesChip(position);
					break;

				default:
					chipView = fieldBuilder.InstantiateSimpleChip(position);
					break;
			}
			chipView.Position = position;
			chipView.Init(new BaseChip(chip.Type, chip.BonusType), position, false);
			chips[position.x, position.y] = chipView;

			// Trigger chips read their move timer from the field model at this position, so the
			// model must already hold the chip here when the view is created.
			if(chip.Type == ChipType.Trigger)
			{
				SetMoveTimer(chipView, field.Chips[position].MoveTimer);
			}

			chipView.AnimationQueue.OnCountIncremented += IncrementAnimationsCounter;
			chipView.AnimationQueue.OnCountDecremented += DecrementAnimationsCounter;
			return chipView;
		}

		/// <summary>
		/// Rebuilds the dictionary on each call. Two hidden objects with the same left-top corner
		/// make Add throw.
		/// </summary>
		private void InstantiateHiddenObjects(ValroNex.Match3.PositionMechanics.HiddenObjects.HiddenObject[] hiddenObjects)
		{
			this.hiddenObjects = new Dictionary<Point, View.HiddenObject>();
			for(int ho = 0; ho < hiddenObjects.Length; ++ho)
			{
				var hiddenObject = hiddenObjects[ho];
				var leftTopAngle = hiddenObject.Settings.LeftTopAngle;
				var rightBottomAngle = hiddenObject.Settings.RightBottomAngle;
				var view = fieldBuilder.InstantiateHiddenObject(leftTopAngle, rightBottomAngle);
				view.Initialize(hiddenObject);
				this.hiddenObjects.Add(leftTopAngle, view);
			}
		}

		private void InstantiateBackground()
		{
			fieldBuilder.InstantiateBackground();
		}

		/// <summary>
		/// CalculateOutline produces the tile list from the field and the outline settings. Each
		/// tile is passed to the builder as is.
		/// </summary>
		private void InstantiateOutline(global::ValroNex.Match3.Field field)
		{
			var outlineTiles = ValroNex.Match3.Settings.Graphics.FieldOutline.CalculateOutline(field, outlineSettings.Value);
			foreach(var outlinePiece in outlineTiles)
			{
				fieldBuilder.InstantiateOutlineTile(outlinePiece);
			}
		}

		/// <summary>
		/// A bubble is placed on every marked point whose zone value is in the outline settings'
		/// bubble zones. The mark grid is one larger than the cell grid, so index x maps to point x
		/// - 1. For example, mark index 0 becomes point -1, just outside the first cell.
		/// </summary>
		private void InstantiateBubbles(global::ValroNex.Match3.Field field)
		{
			var points = ValroNex.Match3.Settings.Graphics.FieldOutline.MarkPoints(field);

			var bubbleZones = outlineSettings.Value.GetBubbleZones();

			for(int x = 0; x < points.GetLength(0); ++x) //на одну точку больше чем ячейки
			{
				for(int y = 0; y < points.GetLength(1); ++y)
				{
					var pointZone = points[x, y];
					var point = new Point(x - 1, y - 1); //делаем отсчет точек от 0 до size а не от 1 до size + 1
					if(bubbleZones.Contains(pointZone))
					{
						fieldBuilder.InstantiateBubble(point);
					}
				}
			}
		}

		/// <summary>
		/// Each wave faces the step to the next road point, and the last point uses the step from
		/// its previous point. A step longer than one cell means the next point is on another road
		/// in the merged list, so the step from the previous point is used instead. Example: (2,3)
		/// followed by (3,3) gives (1,0), so the direction is Down; a negative x gives Up; y
		/// decides Right or Left only when x does not change.
		/// </summary>
		private void InstantiateWaves(List<Point> roadPositions)
		{
			int lastPoint = roadPositions.Count - 1;
			for(int p = 0; p < roadPositions.Count; ++p)
			{
				Point pointToPrev = Point.Default;
				if(p == lastPoint)
				{
					pointToPrev = roadPositions[p] - roadPositions[p - 1];
				}
				else
				{
					pointToPrev = roadPositions[p + 1] - roadPositions[p];
				}
				if(Mathf.Abs(pointToPrev.x) > 1 || Mathf.Abs(pointToPrev.y) > 1)
				{
					pointToPrev = roadPositions[p] - roadPositions[p - 1];
				}
				Direction direction = Direction.None;
				if(pointToPrev.x != 0)
				{
					direction = pointToPrev.x > 0 ? Direction.Down : Direction.Up;
				}
				else if(pointToPrev.y != 0)
				{
					direction = pointToPrev.y > 0 ? Direction.Right : Direction.Left;
				}
				fieldBuilder.InstantiateWave(roadPositions[p], direction);
			}
		}

		/// <summary>
		/// The slot is cleared only if it still holds this exact view, so a different view that has
		/// already moved in is left in place.
		/// </summary>
		private void DeleteChipFromField(ChipView chipView)
		{
			var currentView = chips[chipView.Position.x, chipView.Position.y];
			if(currentView == chipView)
				chips[chipView.Position.x, chipView.Position.y] = null;
		}

		private void PutChipIntoObjectPool(ChipView chipView)
		{
			fieldBuilder.DestroyChip(chipView);
		}

		#endregion

		#region Interface Zone

		/// <summary>
		/// Silently does nothing for an empty slot, unlike most methods below, which assert.
		/// </summary>
		public void SelectChip(Point position)
		{
			if(chips[position.x, position.y] != null)
				chips[position.x, position.y].HighLight(true);
		}

		public void DeselectChip(Point position)
		{
			if(chips[position.x, position.y] != null)
				chips[position.x, position.y].HighLight(false);
		}

		/// <summary>
		/// Reaches zero only when every subscribed queue has reported as many decrements as
		/// increments.
		/// </summary>
		public bool AllAnimationsFinished {
			get {
				return countAnimation == 0;
			}
		}

		private void IncrementAnimationsCounter()
		{
			countAnimation++;
		}

		/// <summary>
		/// Asserts before decrementing, so an unmatched decrement is reported instead of quietly
		/// making the count negative.
		/// </summary>
		private void DecrementAnimationsCounter()
		{
			Check.True(countAnimation >= 1, "Animation count becomes to be less than zero");
			countAnimation--;
		}

		#endregion

		#region Chip Interaction Zone

		/// <summary>
		/// Takes the same path as CreateChip, including its assertion that the slot is empty.
		/// </summary>
		public void AddChipSilently(Point position, BaseChip chip)
		{
			CreateChip(position, chip);
		}

		/// <summary>
		/// The slot must be empty; use CreateChipForcely to replace an existing view.
		/// </summary>
		public void CreateChip(Point position, BaseChip chip)
		{
			var currentChip = chips[position.x, position.y];
			Check.IsNull(currentChip, "Chip View at <color=yellow>{0}</color> is not null", position);
			AddChipToField(position, chip);
		}

		/// <summary>
		/// Any view already in the slot is dismissed with unchanged delays and goes back to the
		/// pool once its animation ends. The slot is cleared at once, so the new view can take it
		/// right away.
		/// </summary>
		public ChipView CreateChipForcely(Point position, BaseChip chip)
		{
			if(chips[position.x, position.y] != null)
			{
				DismissChip(position, (time) => time);
			}
			return AddChipToField(position, chip);
		} 

		#endregion

		#region Cascade Animation Zone

		/// <summary>
		/// Called at the start of every player swap and booster action. It hides any hint and
		/// pauses the gravity looping animation until CascadeFinished.
		/// </summary>
		private void CascadeStarted()
		{
			HideHint();
			loopingAnimationsFactory.TotalGravity.Disable();
		}

		/// <summary>
		/// Acts only after a hint coroutine has been started. It hides every chip and cell that was
		/// hinted and nulls its entry, then stops the coroutine, which cancels a hint that is still
		/// inside its delay.
		/// </summary>
		public void HideHint()
		{
			if(hintDelayCoroutine != null)
			{
				for(int c = 0; c < hintedChipViews.Length; ++c) 
				{
					var chipView = hintedChipViews[c];
					if(chipView != null)
					{
						chipView.AnimationQueue.HideHint();
						hintedChipViews[c] = null;
					}
				}
				for(int c = 0; c < hintedCellViews.Length; ++c) 
				{
					var cellView = hintedCellViews[c];
					if(cellView != null)
					{
						cellView.AnimationQueue.HideBlockerHint();
						hintedCellViews[c] = null;
					}
				}
				StopCoroutine(hintDelayCoroutine);
			}
		}

		/// <summary>
		/// Clears only the chip hints. It leaves cell hints and the delay coroutine untouched.
		/// </summary>
		public void HideHintTutorial()
		{
			for(int c = 0; c < hintedChipViews.Length; ++c) 
			{
				var chipView = hintedChipViews[c];
				if(chipView != null)
				{
					chipView.AnimationQueue.HideHintTutorial();
					hintedChipViews[c] = null;
				}
			}
		}

		/// <summary>
		/// Any previous hint is hidden before the new delayed hint starts. The coroutine handle is
		/// kept so the next cascade can cancel it.
		/// </summary>
		public void CascadeFinished(MatchLine possibleMove)
		{
			HideHint();
			hintDelayCoroutine = StartCoroutine(ShowHint(possibleMove));
			loopingAnimationsFactory.TotalGravity.Enable();
		}

		/// <summary>
		/// The views are read after the delay, not when the hint is requested, so chips that moved
		/// in the meantime are the ones hinted. The arrays are sized to the line's point count and
		/// may hold nulls where a slot has no view.
		/// </summary>
		private IEnumerator ShowHint(MatchLine possibleMove)
		{
			yield return new WaitForSeconds(hintDelay);
			var chipsOnLine = possibleMove.Points;
			int count = chipsOnLine.Count;
			hintedChipViews = new ChipView[count];
			hintedCellViews = new CellView[count];
			for(int viewN = 0; viewN < count; ++viewN) 
			{
				var pos = chipsOnLine[viewN];
				var chipView = chips[pos.x, pos.y];
				if(chipView != null)
				{
					chipView.AnimationQueue.ShowHint();
					hintedChipViews[viewN] = chipView;
				}
				var cellView = cells[pos.x, pos.y];
				if(cellView != null)
				{
					cellView.AnimationQueue.ShowBlockerHint();
					hintedCellViews[viewN] = cellView;
				}
			}
		}

		/// <summary>
		/// Shown at once, with no delay and no coroutine, and only on chips. Slots whose view or
		/// queue is missing are left null in the array.
		/// </summary>
		public void ShowHintTutorial(MatchLine possibleMove)
		{
			int count = possibleMove.Count;
			hintedChipViews = new ChipView[count];
			Check.NotNull(chips, "Chip View array is null");
			var chipsOnLine = possibleMove.Points;
			for(int viewN = 0; viewN < count; ++viewN) 
			{
				var pos = chipsOnLine[viewN];
				var chipView = chips[pos.x, pos.y];
				if(chipView != null && chipView.AnimationQueue != null)
				{
					chipView.AnimationQueue.ShowHintTutorial();
					hintedChipViews[viewN] = chipView;
				}
			}
		}

		/// <summary>
		/// Same animation as SwapNotFeelWater.
		/// </summary>
		public AnimationQueueEvents SwapFeelWater(Point from, Point to, AddDelays addDelays)
		{
			return Swap(from, to, addDelays);
		}

		public AnimationQueueEvents SwapNotFeelWater(Point from, Point to, AddDelays addDelays)
		{
			return Swap(from, to, addDelays);
		}

		/// <summary>
		/// Both views must exist. Both slots are cleared before either animation runs, and each
		/// view writes itself into its new slot only when its own half finishes. Until both halves
		/// finish, one or both positions read as empty. The two halves are returned as a single
		/// synchronized handle.
		/// </summary>
		private AnimationQueueEvents Swap(Point from, Point to, AddDelays addDelays)
		{
			CascadeStarted();
			var viewFrom = chips[from.x, from.y];
			Check.NotNull(viewFrom, "Swap From: Can't find chip view at position from. Swap: {0} => {1}", from, to);
			var viewTo = chips[to.x, to.y];
			Check.NotNull(viewTo, "Swap To: Can't find chip view at position to. Swap: {0} => {1}", from, to);
			chips[from.x, from.y] = null;
			chips[to.x, to.y] = null;
			var swapForeground = chipAnimationsFactory.SwapForeground(viewFrom.AnimationQueue, from, to, addDelays).OnFinish(
				() =>
				{
					viewFrom.Position = to;
					chips[to.x, to.y] = viewFrom;
				}
			);
			var swapBackground = chipAnimationsFactory.SwapBackground(viewTo.AnimationQueue, to, from, addDelays).OnFinish(
				() =>
				{
					viewTo.Position = from;
					chips[from.x, from.y] = viewTo;
				}
			);
			return new SynchronizedEvents(swapForeground, swapBackground);
		}

		public AnimationQueueEvents EmptySwap(Point from, Point to, AddDelays addDelays)
		{
			return EmptySwap(from, to, true, addDelays);
		}

		public AnimationQueueEvents EmptySwapNotFeelWater(Point from, Point to, AddDelays addDelays)
		{
			return EmptySwap(from, to, false, addDelays);
		}

		/// <summary>
		/// Moves one view into a slot that is assumed empty. The destination is written on finish
		/// without a check, so a view already there would be overwritten in the grid.
		/// </summary>
		private AnimationQueueEvents EmptySwap(Point from, Point to, bool notifyFinish, AddDelays addDelays)
		{
			CascadeStarted();
			var view = chips[from.x, from.y];
			Check.NotNull(view, "Can't find chip view at position {0}", from);
			chips[from.x, from.y] = null;
			var swapForeground = chipAnimationsFactory.SwapForeground(view.AnimationQueue, from, to, addDelays).OnFinish(
				() =>
				{
					view.Position = to;
					chips[to.x, to.y] = view;
				}
			);
			return swapForeground;
		}

		/// <summary>
		/// Sends a wave to every chip view present at call time. Chips in flight (null slots) are
		/// skipped.
		/// </summary>
		private void ExplosionWave(Point explosion, AddDelays addDelays)
		{
			var vMatrix = chips;
			var mx = vMatrix.GetLength(0);
			var my = vMatrix.GetLength(1);
			for(int x = 0; x < mx; ++x)
			{
				for(int y = 0; y < my; ++y)
				{
					var chip = vMatrix[x, y];
					if(chip != null)
					{
						WaveChip(chip, explosion, addDelays);
					}
				}
			}
		}

		/// <summary>
		/// Only chips at a remoteness from 1 up to the number of wave forces move. Example with
		/// three forces: remoteness 2 uses waveForces[1], while the exploding chip itself (0) and
		/// chips at 4 or more are left alone. The push points away from the explosion in local
		/// space.
		/// </summary>
		private void WaveChip(ChipView chip, Point explosion, AddDelays addDelays)
		{
			var remoteness = (chip.Position - explosion).MaxLength;
			if(remoteness > 0 && remoteness <= waveForces.Count)
			{
				var chipLocalPosition = grid.FieldToLocal(chip.Position);
				var explosionLocalPosition = grid.FieldToLocal(explosion);
				var direction = (chipLocalPosition - explosionLocalPosition).normalized;
				var velocity = (Vector3)direction * waveForces[remoteness - 1];
				chipAnimationsFactory.ExplosionWave(chip.AnimationQueue, velocity, remoteness, addDelays);
			}
		}

		#endregion

		#region Shaking

		/// <summary>
		/// The shake centre is the mean of the given positions in local space. Each chip is pushed
		/// away from it with a force chosen by its remoteness; chips that get -1 are skipped.
		/// </summary>
		public void Shake(Point[] positions)
		{
			var center = (Vector3)CalculateRadialShakeCenter(positions);
			var vMatrix = chips;
			var mx = vMatrix.GetLength(0);
			var my = vMatrix.GetLength(1);
			for(int x = 0; x < mx; ++x)
			{
				for(int y = 0; y < my; ++y)
				{
					var chip = vMatrix[x, y];
					if(chip != null)
					{
						var remoteness = CalculateRemoteness(positions, chip);
						if(remoteness >= 0) 
						{
							ShakeChip(chip, center, remoteness);
						}
					}
				}
			}
		}

		/// <summary>
		/// An empty array divides by zero, and the resulting centre is not a finite number.
		/// </summary>
		private Vector2 CalculateRadialShakeCenter(Point[] positions)
		{
			var center = Vector2.zero;
			foreach(var position in positions)
				center += grid.FieldToLocal(position);
			center /= positions.Length;
			return center;
		}

		/// <summary>
		/// Only offsets whose MinLength is zero count, and the smallest MaxLength among them is
		/// kept. If none qualify, the result is -1, which Shake uses to skip the chip.
		/// </summary>
		private int CalculateRemoteness(Point[] positions, ChipView chip)
		{
			var remoteness = int.MaxValue;
			foreach(var position in positions)
			{
				var modulus = chip.Position - position;
				if(modulus.MinLength == 0)
					remoteness = Math.Min(modulus.MaxLength, remoteness);
			}
			if(remoteness == int.MaxValue)
				remoteness = -1;
			return remoteness;
		}

		/// <summary>
		/// A chip on one of the shaken positions has remoteness 0 and is not moved. Example:
		/// remoteness 2 with two forces uses shakeForces[1], and remoteness 3 is ignored.
		/// </summary>
		private void ShakeChip(ChipView chip, Vector2 center, int remoteness)
		{
			if(remoteness > 0 && remoteness <= shakeForces.Count) 
			{
				var localChip = grid.FieldToLocal(chip.Position);
				var modulus = localChip - center;
				var normalized = modulus.normalized;
				var shift = normalized * shakeForces[remoteness - 1];
				chipAnimationsFactory.RadialShake(chip.AnimationQueue, shift);
			}
		}

		#endregion

		#region Chip Animations Zone

		/// <summary>
		/// Only the chip's queue is animated. The grid slot and the view's Position do not change.
		/// </summary>
		public AnimationQueueEvents UpdateChip(Point position, BaseChip chip, AddDelays addDelay)
		{
			var chipView = chips[position.x, position.y];
			Check.NotNull(chipView, "Update Chip: chip view at position {0} is null", position);
			return chipAnimationsFactory.UpdateChip(chipView.AnimationQueue, chip, addDelay);
		}
		#endregion

		#region Field Animations Zone

		public AnimationQueueEvents CreateCombination(Point from, BaseChip fromChip, Point to, BaseChip toChip, AddDelays addDelays)
		{
			return fieldAnimationsFactory.CreateCombination(from, fromChip, to, toChip, addDelays);
		}

		public AnimationQueueEvents ActivateSeeker(BaseChip chip, Point from, Point to, AddDelays addDelays)
		{
			return fieldAnimationsFactory.Seeker(chip, from, to, addDelays);
		}

		public AnimationQueueEvents ActivateSeekerCombo(BaseChip combo, Point seekerPosition, Point combinationPorisiton, Point targetPosition, AddDelays addDelays)
		{
			return fieldAnimationsFactory.SeekerCombo(combo, seekerPosition, combinationPorisiton, targetPosition, addDelays);
		}

		public AnimationQueueEvents AffectBySeeker(Point position, AddDelays addDelays)
		{
			var chipView = chips[position.x, position.y];
			Check.NotNull(chipView, "SeekerTarget: can't find chip view at position {0}", position);
			return chipAnimationsFactory.SeekerTarget(chipView.AnimationQueue, addDelays);
		}

		public AnimationQueueEvents ActivateHorizontalBonus(Point position, BaseChip bonus, AddDelays addDelays)
		{
			return fieldAnimationsFactory.HorizontalExplosion(position, bonus, addDelays);
		}

		public AnimationQueueEvents ActivateVerticalBonus(Point position, ChipType type, AddDelays addDelays)
		{
			return fieldAnimationsFactory.VerticalExplosion(position, type, addDelays);
		}

		public void BoxWithSeekersExplosion(Point position, ChipType type, AddDelays addDelays)
		{
			fieldAnimationsFactory.BoxWithSeekersExplosion(position, type, addDelays);
		}

		/// <summary>
		/// Queues the first-stage explosion, waves the surrounding chips, then plays the pending
		/// animation on the bomb's own view. That view must still be in the grid at this point.
		/// </summary>
		public AnimationQueueEvents ActivateAOEStage1(Point position, ChipType type, AddDelays addDelays)
		{
			var events = fieldAnimationsFactory.AOEStage1Explosion(position, type, addDelays);
			ExplosionWave(position, addDelays);
			var chipView = chips[position.x, position.y];
			Check.NotNull(chipView, "Activate bomb: chip view at position {0} is null", position);
			chipAnimationsFactory.BonusPending(chipView.AnimationQueue, position, addDelays);
			return events;
		}

		public AnimationQueueEvents ActivateAOEStage2(Point position, ChipType type, AddDelays addDelays)
		{
			var events = fieldAnimationsFactory.AOEStage2Explosion(position, type, addDelays);
			ExplosionWave(position, addDelays);
			return events;
		}

		/// <summary>
		/// Uses the stage-two explosion and queues the surrounding wave twice, so each nearby chip
		/// gets two wave animations.
		/// </summary>
		public AnimationQueueEvents ActivateDoubleAOE(Point position, ChipType type, AddDelays addDelays)
		{
			var events = fieldAnimationsFactory.AOEStage2Explosion(position, type, addDelays);
			ExplosionWave(position, addDelays);
			ExplosionWave(position, addDelays);
			return events;
		}

		public AnimationQueueEvents ActivateAOECombo(Point position, ChipType type, AddDelays addDelays)
		{
			var events = fieldAnimationsFactory.AOEStage2Explosion(position, type, addDelays);
			ExplosionWave(position, addDelays);
			return events;
		}

		#endregion

		#region Cell Animations Zone

		public void LightOut(IEnumerable<Point> positions)
		{
			foreach(var position in positions)
				LightOut(position);
		}

		/// <summary>
		/// The cell view must exist, so the position must be a fieldish slot.
		/// </summary>
		public void LightOut(Point position)
		{
			var cellView = cells[position.x, position.y];
			Check.NotNull(cellView, "Cell view at position {0} is null", position);
			cellAnimationsFactory.LightOut(cellView.AnimationQueue);
		}

		#endregion

		#region Chip Combination

		internal AnimationQueueEvents CombinationAOEAndLine(Point explosionStart, BaseChip bombChip, AddDelays addDelays)
		{
			return fieldAnimationsFactory.CombinationAOEAndLine(explosionStart, bombChip, addDelays);
		}

		#endregion

		#region Color Bomb Combination

		public AnimationQueueEvents CombinationColorBombAndColorBomb(Point explosionPoint, Point combinationPoint, AddDelays addDelays)
		{
			return fieldAnimationsFactory.CombinationColorBombAndColorBomb(explosionPoint, combinationPoint, addDelays);
		}

		public AnimationQueueEvents TwoColorBombDogMove(Point explosionPoint, Point combinationPoint, AddDelays addDelays)
		{
			return fieldAnimationsFactory.TwoColorBombsDogMove(explosionPoint, combinationPoint, addDelays);
		}

		#endregion

		/// <summary>
		/// The slot is cleared at once so another chip can be created or fall in. The removed view
		/// goes back to the pool only after all of its animation has finished.
		/// </summary>
		public AnimationQueueEvents DismissChip(Point position, AddDelays addDelays)
		{
			var view = chips[position.x, position.y];
			Check.NotNull(view, "Dismiss: can't find chip view at position {0}", position);
			chips[position.x, position.y] = null;
			return chipAnimationsFactory.Dismiss(view.AnimationQueue, addDelays).AfterAll(() => PutChipIntoObjectPool(view));
		}

		/// <summary>
		/// Same bookkeeping as DismissChip with the silent animation. SpawnBlocker uses it to clear
		/// a slot before a blocker appears.
		/// </summary>
		internal AnimationQueueEvents DismissChipSilently(Point position, AddDelays addDelays)
		{
			var view = chips[position.x, position.y];
			Check.NotNull(view, "Dismiss Silently: can't find chip view at position {0}", position);
			chips[position.x, position.y] = null;
			return chipAnimationsFactory.DismissSilently(view.AnimationQueue, addDelays).AfterAll(() => PutChipIntoObjectPool(view));
		}

		internal AnimationQueueEvents DismissGoalChip(Point position, AddDelays addDelays)
		{
			var view = chips[position.x, position.y];
			Check.NotNull(view, "Dismiss Goal: can't find chip view at position {0}", position);
			chips[position.x, position.y] = null;
			return chipAnimationsFactory.DismissGoalChip(view.AnimationQueue, addDelays).AfterAll(() => PutChipIntoObjectPool(view));
		}

		/// <summary>
		/// The source view flies to the target and is pooled afterwards. The view at the target is
		/// not touched here.
		/// </summary>
		public AnimationQueueEvents PutTogether(Point from, Point to, AddDelays addDelays)
		{
			var view = chips[from.x, from.y];
			Check.NotNull(view, "Put Together: chip view at position {0} is null", from);
			chips[from.x, from.y] = null;
			return chipAnimationsFactory.PutTogether(view.AnimationQueue, from, to, addDelays).AfterAll(() => PutChipIntoObjectPool(view));
		}

		/// <summary>
		/// Removes the chip from the board through a drop spot. The view is pooled once the
		/// animation ends.
		/// </summary>
		public AnimationQueueEvents DropIntoSpot(Point from, Point to)
		{
			var view = chips[from.x, from.y];
			Check.NotNull(view, "Drop Into Spot: Can't find chip view at position {0}", from);
			chips[from.x, from.y] = null;
			return chipAnimationsFactory.DropIntoSpot(view.AnimationQueue, from, to).AfterAll(() => PutChipIntoObjectPool(view));
		}

		/// <summary>
		/// Plays the colour bomb hit on the chip but leaves it in the grid; a separate dismiss
		/// removes it.
		/// </summary>
		internal AnimationQueueEvents AffectByColorBomb(Point position, AddDelays addDelays)
		{
			var chipView = chips[position.x, position.y];
			Check.NotNull(chipView, "Dismiss By ColorBomb: can't find chip view at position {0}", position);
			return chipAnimationsFactory.DismissByColorBomb(chipView.AnimationQueue, addDelays);
		}

		internal AnimationQueueEvents ActivateColorBomb(Point position, AddDelays addDelays)
		{
			var view = chips[position.x, position.y];
			Check.NotNull(view, "Activate color bomb at position {0}: has no view", position);
			return chipAnimationsFactory.ActivateColorBomb(view.AnimationQueue, position, addDelays);
		}

		internal AnimationQueueEvents LetColorBombTentacle(Point from, Point to, AddDelays addDelays)
		{
			return fieldAnimationsFactory.ActivateColorBomb(from, to, addDelays);
		}

		internal AnimationQueueEvents LetColorBombTentacle(Point pointOne, Point pointTwo, Point to, AddDelays addDelays)
		{
			return fieldAnimationsFactory.ActivateColorBomb(pointOne, pointTwo, to, addDelays);
		}

		internal AnimationQueueEvents ColorBombSplash(Point pointOne, Point pointTwo, float duration, AddDelays addDelays)
		{
			return fieldAnimationsFactory.ColorBombSplash(pointOne, pointTwo, duration, addDelays);
		}

		/// <summary>
		/// The source is cleared now and the destination written on finish. The destination is not
		/// checked, so the caller must make sure it is empty by then.
		/// </summary>
		public AnimationQueueEvents Fall(Point from, Point to)
		{
			var view = chips[from.x, from.y];
			Check.NotNull(view, "Fall: Chip at position {0} is null.", from);
			chips[from.x, from.y] = null;
			return chipAnimationsFactory.Fall(view.AnimationQueue, from, to).OnFinish(
				() =>
				{
					chips[to.x, to.y] = view;
					view.Position = to;
				}
			);
		}

		/// <summary>
		/// Plays the landing on the view now at this position, so it must run after the matching
		/// Fall has finished.
		/// </summary>
		public AnimationQueueEvents FallFinished(Point position)
		{
			var view = chips[position.x, position.y];
			Check.NotNull(view, "Fall finishing: Chip at position {0} is null.", position);
			return chipAnimationsFactory.FallFinished(view.AnimationQueue);
		}

		/// <summary>
		/// The new view is registered at the destination slot straight away, then placed visually
		/// at the source point so the spawn animation travels from the source to the destination.
		/// </summary>
		public AnimationQueueEvents Spawn(Point from, Point to, BaseChip chip)
		{
			var view = chips[to.x, to.y];
			Check.IsNull(view, "Spawn: chip view at position {0} is not null", to);
			AddChipToField(to, chip);
			view = chips[to.x, to.y];
			view.transform.localPosition = grid.FieldToLocal(from);
			return chipAnimationsFactory.Spawn(view.AnimationQueue, from, to);
		}

		/// <summary>
		/// The destination slot and Position are updated on the first iteration callback, earlier
		/// than the finish-based moves above.
		/// </summary>
		public AnimationQueueEvents TeleportChip(Point from, Point to)
		{
			var view = chips[from.x, from.y];
			Check.NotNull(view, "Teleport chip: Chip at position {0} is null.", from);
			chips[from.x, from.y] = null;
			return chipAnimationsFactory.TeleportChip(view.AnimationQueue, to).OnIteration(0, () =>
				{
					chips[to.x, to.y] = view;
					view.Position = to;
				}
			);
		}

		/// <summary>
		/// The destination is written when the animation starts, so a chain of road moves can
		/// refill each source slot as soon as the next chip begins moving in.
		/// </summary>
		public AnimationQueueEvents MoveChipOnRoad(Point from, Point to)
		{
			var chip = chips[from.x, from.y];
			Check.NotNull(chip, "Move on road: empty chip at position {0}", from);
			DeleteChipFromField(chip);
			return chipAnimationsFactory.MoveOnRoad(chip.AnimationQueue, from, to).OnStart(
				() =>
				{
					chips[to.x, to.y] = chip;
					chip.Position = to;
				}
			);
		}

		/// <summary>
		/// Cells are re-keyed when the move starts; cell views have no Position field to update.
		/// The source is cleared at once.
		/// </summary>
		internal AnimationQueueEvents MoveLilyOnRoad(Point from, Point to)
		{
			var cell = cells[from.x, from.y];
			Check.NotNull(cell, "Cant find cell at position {0}", from);
			cells[from.x, from.y] = null;
			var queueEvents = cellAnimationsFactory.Move(cell.AnimationQueue, from, to).OnStart(
				() => cells[to.x, to.y] = cell);
			return queueEvents;
		}

		/// <summary>
		/// Animates the lily under a chip that has landed; the lily must already be registered at
		/// this position.
		/// </summary>
		internal AnimationQueueEvents FallChipOnLily(Point position)
		{
			var cellView = cells[position.x, position.y];
			Check.NotNull(cellView, "Fall Chip On Lily: Cant find cell at position {0}", position);
			return cellAnimationsFactory.FallChip(cellView.AnimationQueue);
		}

		/// <summary>
		/// Same re-keying as MoveLilyOnRoad, with the torn-edge animation.
		/// </summary>
		internal AnimationQueueEvents MoveLilyTornEdge(Point from, Point to)
		{
			var cell = cells[from.x, from.y];
			Check.NotNull(cell, "Cant find cell at position {0}", from);
			cells[from.x, from.y] = null;
			var queueEvents = cellAnimationsFactory.MoveTornEdge(cell.AnimationQueue, from, to).OnStart(() => cells[to.x, to.y] = cell);
			return queueEvents;
		}

		internal AnimationQueueEvents MoveChipTornEdge(Point from, Point to)
		{
			var chip = chips[from.x, from.y];
			Check.NotNull(chip, "Move on road: empty chip at position {0}", from);
			DeleteChipFromField(chip);
			return chipAnimationsFactory.MoveTornEdge(chip.AnimationQueue, from, to).OnStart(() => 
				{
					chips[to.x, to.y] = chip;
					chip.Position = to;
				}
			);
		}

		/// <summary>
		/// Same slot handling as Swap: both slots are cleared, then each view is written into the
		/// other's slot when its own shuffle finishes.
		/// </summary>
		public AnimationQueueEvents Shuffle(Point from, Point to)
		{
			var viewFrom = chips[from.x, from.y];
			var viewTo = chips[to.x, to.y];
			Check.NotNull(viewFrom, "Shuffle {0} => {1}: Can't find chip at position from", from, to);
			Check.NotNull(viewTo, "Shuffle {0} => {1}: Can't find chip at position to", from, to);
			chips[from.x, from.y] = null;
			chips[to.x, to.y] = null;
			var shuffleFrom = chipAnimationsFactory.Shuffle(viewFrom.AnimationQueue, to).OnFinish(
				() =>
				{
					chips[to.x, to.y] = viewFrom;
					viewFrom.Position = to;
				}
			);
			var shuffleTo = chipAnimationsFactory.Shuffle(viewTo.AnimationQueue, from).OnFinish(
				() =>
				{
					chips[from.x, from.y] = viewTo;
					viewTo.Position = from;
				}
			);
			return new SynchronizedEvents(shuffleFrom, shuffleTo);
		}

		/// <summary>
		/// Shuffles a chip in place. The grid is not changed.
		/// </summary>
		public AnimationQueueEvents Shuffle(Point position)
		{
			var view = chips[position.x, position.y];
			Check.NotNull(view, "Shuffle: Can't find chip at position {0}", position);
			return chipAnimationsFactory.Shuffle(view.AnimationQueue, position);
		}

		/// <summary>
		/// When the new cell's crash tile value is zero, the view removes its crash tile object
		/// once the animation finishes and returns it to the field pool.
		/// </summary>
		public AnimationQueueEvents CellBreakCrashTile(Point position, global::ValroNex.Match3.Cell newCell, AddDelays addDelays)
		{
			var cellView = cells[position.x, position.y];
			Check.NotNull(cellView, "Cell view at position {0} is null", position);
			var animationQueueEvents = cellAnimationsFactory.CrashTile(cellView.AnimationQueue, newCell, addDelays);
			if(newCell.CrashTile.Value == 0)
			{
				animationQueueEvents.OnFinish(() => fieldAnimationQueue.PutOntoPool(cellView.OnDestroyCrashTile()));
			}
			return animationQueueEvents;
		}

		/// <summary>
		/// Same as the crash tile case, for blockers: a value of zero removes the blocker and pools
		/// it on finish.
		/// </summary>
		public AnimationQueueEvents CellBreakBlocker(Point position, global::ValroNex.Match3.Cell newCell, AddDelays addDelays)
		{
			var cellView = cells[position.x, position.y];
			Check.NotNull(cellView, "Cell view at position {0} is null", position);
			var animationQueueEvents = cellAnimationsFactory.Blocker(cellView.AnimationQueue, newCell, addDelays);
			if(newCell.Blocker.Value == 0)
			{
				animationQueueEvents.OnFinish(() => fieldAnimationQueue.PutOntoPool(cellView.OnDestroyBlocker()));
			}
			return animationQueueEvents;
		}

		public AnimationQueueEvents CellHitContainer(Point position, global::ValroNex.Match3.Cell newCell, AddDelays addDelays)
		{
			var cellView = cells[position.x, position.y];
			Check.NotNull(cellView, "Cell view at position {0} is null", position);
			return cellAnimationsFactory.Container(cellView.AnimationQueue, newCell, addDelays);
		}

		/// <summary>
		/// Intentionally has no visual effect.
		/// </summary>
		public void MissApplyBooster(Point point)
		{
		}

		private void StartAnimationBooster()
		{
			AnimationProcess = true;
		}

		private void EndAnimationBooster()
		{
			AnimationProcess = false;
		}

		public AnimationQueueEvents CreatePassiveBooster(Point position, BaseChip newChip, AddDelays addDelays)
		{
			var chipView = chips[position.x, position.y];
			Check.NotNull(chipView, "Create Passive Bonuss = chip at {0} is null", position);
			return chipAnimationsFactory.CreatePassiveBooster(chipView.AnimationQueue, position, newChip, addDelays);
		}

		/// <summary>
		/// A custom location takes priority over the goal panel slot index.
		/// </summary>
		internal AnimationQueueEvents AnimateChipGoalCollected(Point position, BaseChip chip, GoalViewData data, AddDelays addDelays)
		{
			if(data.HasCustomLocation)
			{
				return AnimateChipGoalCollected(position, chip, data.CustomLocation, addDelays);
			}

			return AnimateChipGoalCollected(position, chip, data.Spot, addDelays);
		}

		/// <summary>
		/// The target is read from the goal panel when the animation is queued.
		/// </summary>
		internal AnimationQueueEvents AnimateChipGoalCollected(Point position, BaseChip chip, int uiSpot, AddDelays addDelays)
		{
			var target = GetGoalPosition(uiSpot);
			return fieldAnimationsFactory.ChipGoalCollected(position, target, chip, addDelays);
		}

		internal AnimationQueueEvents AnimateChipGoalCollected(Point position, BaseChip chip, Vector3 target, AddDelays addDelays)
		{
			return fieldAnimationsFactory.ChipGoalCollected(position, target, chip, addDelays);
		}

		internal AnimationQueueEvents AnimateChipGoalCollectedBetween(Point pointOne, Point pointTwo, BaseChip chip, int uiSpot, AddDelays addDelays)
		{
			var target = GetGoalPosition(uiSpot);
			return fieldAnimationsFactory.ChipGoalCollectedBetween(pointOne, pointTwo, target, chip, addDelays);
		}

		/// <summary>
		/// The hidden object's view is destroyed and removed from the dictionary when the collect
		/// animation starts. Collecting the same object twice would fail the check.
		/// </summary>
		internal AnimationQueueEvents CollectHiddenObject(HiddenObjectSettings hiddenObject, int uiSpot, AddDelays addDelay)
		{
			Check.True(hiddenObjects.ContainsKey(hiddenObject.LeftTopAngle), "Can't find hidden object {0}", hiddenObject);
			var target = GetGoalPosition(uiSpot);
			var queue = fieldAnimationsFactory.HiddenObjectCollected(hiddenObject, target, addDelay);
			queue.onStart += () =>
			{
				fieldBuilder.DestroyHiddenObject(hiddenObjects[hiddenObject.LeftTopAngle]);
				hiddenObjects.Remove(hiddenObject.LeftTopAngle);
			};
			return queue;
		}

		internal AnimationQueueEvents AnimateCoinCollected(Point position, AddDelays addDelay)
		{
			var target = GetCoinsPosition();
			return fieldAnimationsFactory.CoinCollected(position, target, addDelay);
		}

		internal AnimationQueueEvents AnimateDropItemCollected(Point position, int uiSpot, AddDelays addDelay)
		{
			var target = GetGoalPosition(uiSpot);
			return fieldAnimationsFactory.DropItemCollected(position, target, addDelay);
		}

		internal AnimationQueueEvents AnimateMovesChipCollected(Point position, ChipType type, AddDelays addDelays)
		{
			var target = GetMovesCountPosition();
			return fieldAnimationsFactory.MovesChipCollected(position, target, type, addDelays);
		}

		internal AnimationQueueEvents AnimateExtraResourceCollecte(Point position, int uiSpot, AddDelays addDelays)
		{
			var target = GetGoalPosition(uiSpot);
			return fieldAnimationsFactory.ExtraResourceCollected(position, target, addDelays);
		}

		public AnimationQueueEvents MoveChip(BaseChip chip, Point from, Point to, AddDelays addDelay)
		{
			return fieldAnimationsFactory.MoveChip(chip, from, to, addDelay);
		}

		/// <summary>
		/// Uses the world position of the cell's animation queue transform as the highlight point.
		/// </summary>
		public void HighlightCell(Point position)
		{
			var cell = cells[position.x, position.y];
			Check.NotNull(cell, "HightlightCell: Cell view at position {0} is null", position);
			fieldAnimationQueue.HighlightCell(cell.AnimationQueue.transform.position);
		}
		#region Goal Interaction

		/// <summary>
		/// The three methods in this region query the UI panels on each call, so later layout
		/// changes are picked up.
		/// </summary>
		private Vector3 GetGoalPosition(int index)
		{
			return UIController.GetInterfacePanel().GoalPanel.GetGoalPosition(index);
		}

		private Vector3 GetMovesCountPosition()
		{
			return UIController.GetInterfacePanel().MovesPanel.GetCountPosition();
		}

		private Vector3 GetCoinsPosition()
		{
			return UIController.GetInterfacePanel().CoinsPanel.GetCoinPosition();
		}

		#endregion

		/// <summary>
		/// Animates an existing view; the overload below instead takes a chip model and lets the
		/// field factory draw it.
		/// </summary>
		public AnimationQueueEvents JumpOutField(Point position, AddDelays addDelays)
		{
			var chipView = chips[position.x, position.y];
			Check.NotNull(chipView, "Jump Out Field: null chip view");
			return chipAnimationsFactory.JumpOutField(chipView.AnimationQueue, position, addDelays);
		}

		public AnimationQueueEvents JumpOutField(BaseChip chip, Point position, AddDelays addDelays)
		{
			return fieldAnimationsFactory.JumpOutField(chip, position, addDelays);
		}

		public AnimationQueueEvents JumpScreen(BaseChip chip, Point position, AddDelays addDelays)
		{
			return fieldAnimationsFactory.JumpScreen(chip, position, addDelays);
		}

		/// <summary>
		/// Despite the local variable's name, the value is a world position from FieldToWorld.
		/// </summary>
		public Vector3 GetWorldPosition(Point point)
		{
			Vector3 localPosition = grid.FieldToWorld(point);
			return localPosition;
		}

		#region Booster Animation

		/// <summary>
		/// Each booster in this region hides the hint, pauses gravity and sets AnimationProcess,
		/// which is cleared when the booster's queue finishes.
		/// </summary>
		public AnimationQueueEvents ShovelDeleteChip(Point position, bool isRight)
		{
			CascadeStarted();
			StartAnimationBooster();
			return fieldAnimationsFactory.ShovelDeleteChip(position, isRight).OnFinish(EndAnimationBooster);
		}

		public AnimationQueueEvents DiggingSwapChips(Point from, Point to, bool firstSide, bool secondSide)
		{
			CascadeStarted();
			StartAnimationBooster();
			return fieldAnimationsFactory.DiggingSwapChips(from, to, firstSide, secondSide).OnFinish(EndAnimationBooster);
		}

		public AnimationQueueEvents DropColorBomb(Point position, bool isRight)
		{
			CascadeStarted();
			StartAnimationBooster();
			return fieldAnimationsFactory.DropColorBomb(position, isRight).OnFinish(EndAnimationBooster);
		}

		public AnimationQueueEvents SpawnPassiveBooster(BaseChip chip, Point position, int interaction, int maxBoosterCount)
		{
			CascadeStarted();
			StartAnimationBooster();
			return fieldAnimationsFactory.SpawnPassiveBooster(chip, position, interaction, maxBoosterCount).OnFinish(EndAnimationBooster);
		}

		#endregion

		#region Final Animations Zone

		/// <summary>
		/// The onComplete callback goes to the field factory unchanged.
		/// </summary>
		public AnimationQueueEvents TotalGravity(Line[] lines, Action onComplete = null)
		{
			return fieldAnimationsFactory.TotalGravity(lines, onComplete);
		}

		public AnimationQueueEvents FinalCascadeExplosion(Point position, AddDelays addDelays)
		{
			return fieldAnimationsFactory.FinalCascadeExplosion(position, addDelays);
		}

		/// <summary>
		/// The trail starts at the moves counter in the UI and ends at the field point's world
		/// position.
		/// </summary>
		public AnimationQueueEvents CoinTrail(Point targetPoint, AddDelays addDelays)
		{
			var from = UIController.GetInterfacePanel().MovesPanel.GetCountPosition();
			var to = grid.FieldToWorld(targetPoint);
			return fieldAnimationsFactory.CoinTrail(from, to, addDelays);
		}

		/// <summary>
		/// Both ends are field points converted to world space.
		/// </summary>
		public AnimationQueueEvents CoinTrail(Point from, Point to, AddDelays addDelays)
		{
			var fromPosition = grid.FieldToWorld(from);
			var toPosition = grid.FieldToWorld(to);
			return fieldAnimationsFactory.CoinTrail(fromPosition, toPosition, addDelays);
		}

		public AnimationQueueEvents LevelComplete(AddDelays addDelays)
		{
			return fieldAnimationsFactory.LevelComplete(addDelays);
		}

		#endregion

		/// <summary>
		/// Stops the field queue and every view's queue currently registered in the grids. Views in
		/// flight, whose slots are null, are not reached. The animation counter is not reset here.
		/// </summary>
		public void StopAllAnimations()
		{
			fieldAnimationQueue.Stop();
			for(int i = 0; i < chips.GetLength(0); ++i)
			{
				for(int j = 0; j < chips.GetLength(1); ++j)
				{
					var view = chips[i, j];
					if(view != null)
					{
						view.AnimationQueue.Stop();
					}
				}
			}
			for(int i = 0; i < cells.GetLength(0); ++i)
			{
				for(int j = 0; j < cells.GetLength(1); ++j)
				{
					var view = cells[i, j];
					if(view != null)
					{
						view.AnimationQueue.Stop();
					}
				}
			}
		}

		/// <summary>
		/// Extra goals, and goals forced as extra, take their icon from the game state's extra goal
		/// resource, not from this goal's resource. The hidden object flag picks between the hidden
		/// object and drop item sprites.
		/// </summary>
		public Sprite GetGoalIcon(ResourceGoal goal, bool hiddenObjectExtraGoal, bool isExtraGoal = false)
		{
			if (Tools.IsExtraResource(goal.Resource) || isExtraGoal)
			{
				if (hiddenObjectExtraGoal)
				{
					return GetHiddenObjectSettings().UiIcon;
				}

				return GetDropItemSettings().UiIcon;
			}

			return GetSimpleGoalSettings(goal).UiIcon;
		}

		/// <summary>
		/// For extra goals, status 1 selects drop item sprites, 2 selects hidden object sprites,
		/// and any other value falls back to the simple goal icon. Unlike the other overload, this
		/// one uses the goal's own resource.
		/// </summary>
		public Sprite GetGoalIcon(ResourceGoal goal, int extraGoalStatus, bool isExtraGoal)
		{
			if(Tools.IsExtraResource(goal.Resource) || isExtraGoal)
			{
				switch(extraGoalStatus)
				{
					case 1:
						return extraGoalSettings.GetDropItemSettings(goal.Resource).UiIcon;
					case 2:
						return extraGoalSettings.GetHiddenObjectSettings(goal.Resource).UiIcon;
					default:
						return GetSimpleGoalSettings(goal).UiIcon;
				}
			}
			return GetSimpleGoalSettings(goal).UiIcon;
		}

		public Sprite GetGoalBack(bool isHiddenObject)
		{
			return extraGoalSettings.GetGoalBackgroundSprite(isHiddenObject);
		}

		public DropItemSprites GetDropItemSettings()
		{
			return extraGoalSettings.GetDropItemSettings(gameState.ExtraGoal.Resource);
		}

		public HiddenObjectSprites GetHiddenObjectSettings()
		{
			return extraGoalSettings.GetHiddenObjectSettings(gameState.ExtraGoal.Resource);
		}

		public SimpleGoalSprites GetSimpleGoalSettings(ResourceGoal goal)
		{
			return extraGoalSettings.GetSimpleGoalSettings(goal.Resource);
		}

		/// <summary>
		/// A chip in the slot is removed silently first. The cell view is then passed straight to
		/// the factory together with the pool and cell settings.
		/// </summary>
		public AnimationQueueEvents SpawnBlocker(Point spawnPoint, global::ValroNex.Match3.Cell cell, bool showSpawnAnim, AddDelays delays)
		{
			if(chips[spawnPoint.x, spawnPoint.y] != null) //Если в чипе фишка - убираем ее
			{
				DismissChipSilently(spawnPoint, delays);
			}
			return cellAnimationsFactory.BlockerSpawn(cells[spawnPoint.x, spawnPoint.y], cell, cellSettings, showSpawnAnim, fieldAnimationQueue.GetObjectPool(), delays);
		}

		/// <summary>
		/// Replaces the obstacles array on each call. Views are stored in the same order as the
		/// model obstacles.
		/// </summary>
		public void CreateObstacles(Obstacle[] fieldObstacles)
		{
			int obsN = fieldObstacles.Length;
			obstacles = new ObstacleView[obsN];
			for(int obs = 0; obs < obsN; ++obs) 
			{
				var obstacle = fieldObstacles[obs];
				var obsView = fieldBuilder.InstantiateObstacle(obstacle, cellSettings);
				obsView.Init(cellSettings, obstacle);
				obstacles[obs] = obsView;
			}
		}

		/// <summary>
		/// Linear search using each view's own match test. Returns null when nothing matches, which
		/// HitObstacle then reports.
		/// </summary>
		private ObstacleView FindObstacle(Obstacle obs)
		{
			for(int obsV = 0; obsV < obstacles.Length; ++obsV) 
			{
				var obView = obstacles[obsV];
				if(obView.IsViewForObstacle(obs))
				{
					return obView;
				}
			}
			return null;
		}

		public AnimationQueueEvents HitObstacle(Obstacle hitObstacle, AddDelays delays)
		{
			var obstacleView = FindObstacle(hitObstacle);
			Check.NotNull(obstacleView, "Hit Obstacle: obstacle for begin {0} and end {1} is null", hitObstacle.Begin, hitObstacle.End);
			return fieldAnimationsFactory.HitObstacle(obstacleView, delays);
		}

		public void AddBarrierToChip(Point point, Barrier barrier)
		{
			Check.NotNull(barrier, "Add Barrier To Chip: barrier is null");
			var chipView = chips[point.x, point.y];
			Check.NotNull(chipView, "Add Barrier To Chip: View at {0} is null", point);
			chipView.InitBarrier(barrier);
		}

		/// <summary>
		/// The barrier view is captured before the animation starts, so it can be destroyed after
		/// everything finishes when the barrier's value has reached zero or below.
		/// </summary>
		public AnimationQueueEvents BreakBarrier(Point point, Barrier barrier, AddDelays addDelays)
		{
			Check.NotNull(barrier, "Break barrier: barrier is null");
			var chipView = chips[point.x, point.y];
			Check.NotNull(chipView, "Break Barrier: View at {0} is null", point);
			var barrierView = chipView.AnimationQueue.Barrier;
			var events = chipAnimationsFactory.BreakBarrier(chipView.AnimationQueue, barrier, addDelays);
			if(barrier.Value <= 0)
			{
				events.AfterAll(() => fieldBuilder.DestroyBarrier(barrierView));
			}
			return events;
		}

		public AnimationQueueEvents TriggeredExplosion(Point point)
		{
			return fieldAnimationsFactory.TriggeredExplosion(point);
		}

		/// <summary>
		/// Changes only the displayed timer. The chip's animation queue is not involved.
		/// </summary>
		public void UpdateMoveTimer(Point point, int newValue)
		{
			var chipView = chips[point.x, point.y];
			Check.NotNull(chipView, "Can't Update Move Timer to null object at {0}", point);
			SetMoveTimer(chipView, newValue);
		}

		/// <summary>
		/// The timer lives on a TriggerChip component in the view's children. It is set at creation
		/// from the model and later through UpdateMoveTimer.
		/// </summary>
		private void SetMoveTimer(ChipView chip, int value)
		{
			var trigger = chip.gameObject.GetComponentInChildren<TriggerChip>();
			trigger.SetMoveTimer(value);
		}

		/// <summary>
		/// The chip view must exist, and it stays in its slot during the reaction.
		/// </summary>
		public AnimationQueueEvents NegativeReaction(Point point, AddDelays addDelays)
		{
			var chipView = chips[point.x, point.y];
			Check.NotNull(chipView, "NegativeReaction: can't find chip view at position {0}", point);
			return chipAnimationsFactory.NegativeReaction(chipView.AnimationQueue, addDelays);
		}
	}
}
