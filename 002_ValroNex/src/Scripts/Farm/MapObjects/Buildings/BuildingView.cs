/*
 * Places a pooled building on the building grid at its controller's position, marks its footprint
 * as unwalkable for pathfinding, and passes clicks on as the Clicked event. Activate must be
 * called with a controller first, because Info, grid placement and Deactivate all read through
 * Controller. Activate caches the graphics and renderers, wires the child input reader to
 * OnClicked, and places the building again on every PositionChanged. Deactivate runs when the
 * object goes back to the pool: it unsubscribes, clears the grid cells and hides the obstacle.
 */
using System;
using Discord;
using ValroNex.Farm.Info;
using ValroNex.Farm.Terrain;
using ValroNex.GameObjectPooling;
using Pathfinding;
using UnityDI;
using UnityEngine;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm.MapObjects.Buildings
{
    /// <summary>
    /// A building on the farm over its BuildingController: stands on the building grid, holds its graphics,
    /// reacts to clicks. Subclasses add the dog house, feeder, pond, puppy zone and blockers.
    /// </summary>
    public class BuildingView : BaseMonoBehaviour, PooledObject, StateReporter.IStateEnterHandler, StateReporter.IStateExitHandler
    {
        /// <summary>
        /// Resolved through Value on each use rather than cached, so every placement asks the
        /// current terrain grid.
        /// </summary>
        [Dependency] protected Reference<TerrainGrid> terrain;
        [Dependency] protected GameObjectPool objectPool;
        [Dependency] protected ValroNex.Triggers.TriggerSystem triggerSystem;

        [SerializeField] private Point size = new Point(1, 1);
        [SerializeField] private bool isUpgradable;
        /// <summary>The renderers of the building's model.</summary>
        [SerializeField] protected Renderer[] renderers;

        /// <summary>
        /// Starts as an empty delegate so Clicked(this) can be raised without a null check.
        /// </summary>
        public event Action<BuildingView> Clicked = delegate { };

        public BuildingController Controller { get; private set; }
        /// <summary>
        /// Reads through Controller, so it throws NullReferenceException until Activate has set a
        /// controller.
        /// </summary>
        public BuildingInfo Info { get { return Controller.Info; } }
        public BuildingGraphics Graphics { get; private set; }
        public Point Size { get { return size; } }
        public bool IsClickable { get; set; }
        public bool IsUpgradable { get { return isUpgradable; } }

        /// <summary>Set by the farm when the building's next level can be paid for.</summary>
        public bool ReadyToUpgrade { get; set; }

        public virtual void Activate(BuildingController controller)
        {
            BuildUp();
            Controller = controller;
            IsClickable = true;
            Graphics = GetComponentInChildren<BuildingGraphics>();
            // Renderers assigned in the inspector take priority; only when none are assigned are
            // all child renderers collected, including ones on inactive objects.
            if (renderers == null || renderers.Length == 0)
            {
                renderers = GetComponentsInChildren<Renderer>(true);
            }
            if (Graphics != null)
            {
                Graphics.Activate(1f);
            }
            var reader = GetComponentInChildren<BuildingInputReader>();
            if (reader != null)
            {
                // The click data is dropped and the call goes through OnClicked, so the
                // IsClickable gate applies to reader clicks too.
                reader.Clicked += data => OnClicked();
            }
            PlaceOnGrid();
            // The first placement happens here directly; each later PositionChanged repeats the
            // move, the grid registration and the obstacle update.
            controller.PositionChanged += PlaceOnGrid;
        }

        private void PlaceOnGrid()
        {
            transform.position = terrain.Value.BuildingGridToWorld(Info.Position, false);
            // Passing true registers the building over Size cells from Info.Position; Deactivate
            // passes false for the same cells.
            terrain.Value.SetBuildingToGrid(this, Info.Position, Size, true);
            PlaceObstacle();
        }

        /// <summary>The building's footprint is closed to the animals' paths.</summary>
        private void PlaceObstacle()
        {
            // For example, Size 2x3 with cell sizes 1.5 and 1 gives a 3 x 1 x 3 box, and its local
            // centre becomes (1.5, 0.5, 1.5).
            var footprint = new Vector3(Size.x * terrain.Value.BuildingCellSizeX, 1f, Size.y * terrain.Value.BuildingCellSizeY);
            // An existing GraphUpdateScene is reused, even an inactive one; otherwise a child is
            // created that sets walkability to false inside its bounds.
            var obstacle = GetComponentInChildren<GraphUpdateScene>(true);
            if (obstacle == null)
            {
                var go = new GameObject("Obstacle");
                go.transform.SetParent(transform, false);
                obstacle = go.AddComponent<GraphUpdateScene>();
                obstacle.modifyWalkability = true;
                obstacle.setWalkability = false;
            }
            // Offsetting by half the footprint makes the box span from the building's origin to
            // the far corner of its footprint, instead of being centred on the origin.
            obstacle.transform.localPosition = footprint * 0.5f;
            obstacle.size = footprint;
        }

        public void Deactivate()
        {
            // A null Controller means Activate never ran, so there is nothing to unsubscribe or
            // clear.
            if (Controller != null)
            {
                Controller.PositionChanged -= PlaceOnGrid;
                terrain.Value.SetBuildingToGrid(this, Info.Position, Size, false);
                var obstacle = GetComponentInChildren<GraphUpdateScene>(true);
                if (obstacle != null)
                {
                    obstacle.gameObject.SetActive(false);
                }
            }
        }

        public void OnClicked()
        {
            if (IsClickable)
            {
                Clicked(this);
            }
        }

        /// <summary>
        /// Without graphics, onComplete runs at once and onStart never runs.
        /// </summary>
        public virtual void PlayClickAction(Action onComplete = null, Action onStart = null)
        {
            if (Graphics != null)
            {
                Graphics.PlayClickReaction(onComplete, onStart);
            }
            else if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Both the inspector flag and the flag set from outside must be true.
        /// </summary>
        public bool IsReadyToUpgrade()
        {
            return isUpgradable && ReadyToUpgrade;
        }

        public void SetOutlineActive(bool active)
        {
            if (Graphics == null)
            {
                return;
            }
            if (active)
            {
                Graphics.ActivateZoomOutline();
            }
            else
            {
                Graphics.DectivateZoomOutline();
            }
        }

        public virtual void OnStateEntered(int nameHash)
        {
        }

        public virtual void OnStateExited(int nameHash)
        {
        }

        public virtual void OnGetFromObjectPool()
        {
        }

        /// <summary>
        /// Returning the object to the pool releases its grid cells and its path obstacle.
        /// </summary>
        public virtual void OnPutIntoObjectPool()
        {
            Deactivate();
        }
    }
}
