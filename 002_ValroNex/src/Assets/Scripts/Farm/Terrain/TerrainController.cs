/*
 * Keeps the A* graph in step with where animals are locked on the terrain grid, and draws the
 * grid's cells as editor gizmos. UpdateGraphUpdates gives each animal in the grid's lock positions
 * a pooled GraphUpdateScene, then rescans the graph. RemoveAnimal returns that scene to the pool
 * and removes the animal from the grid. The dictionary of scenes is the state shared by both
 * methods.
 */
using Discord;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.Pathfinding;
using ValroNex.GameObjectPooling;
using Pathfinding;
using System;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm.Terrain
{
    public class TerrainController : BaseMonoBehaviour
    {
        [SerializeField]
        private Transform graphUpdateContainer;

        [Dependency]
        protected Reference<TerrainGrid> grid;
        [Dependency]
        protected GameObjectPool objectPool;

        /// <summary>
        /// One pooled GraphUpdateScene per animal. Entries are added only in UpdateGraphUpdates and
        /// removed only in RemoveAnimal, so an animal never gets a second scene.
        /// </summary>
        private Dictionary<AnimalView, GraphUpdateScene> graphUpdateScenes = new Dictionary<AnimalView, GraphUpdateScene>();

        [SerializeField]
        private bool showGizmos;

        /// <summary>
        /// Runs Core.BuildUp on this object. The other methods dereference grid and objectPool, so
        /// this call comes before them.
        /// </summary>
        public void Activate()
        {
            Core.BuildUp(this);
        }

        /// <summary>
        /// An animal with no scene is still removed from the grid. The scene goes back to the pool
        /// before its dictionary entry is dropped.
        /// </summary>
        public void RemoveAnimal(AnimalView animal)
        {
            if (graphUpdateScenes.ContainsKey(animal))
            {
                var scene = graphUpdateScenes[animal];
                objectPool.Put(scene.gameObject);
                graphUpdateScenes.Remove(animal);
            }

            grid.Value.RemoveAnimalFromGrid(animal);
        }

        /// <summary>
        /// Existing scenes are reused and only moved, so repeated calls add no pool objects for
        /// animals they already track. Each scene's tag comes from the animal's AstarTag, and the
        /// scene sits at the animal's lock position. onComplete runs only after
        /// AstarPathAdapter.Scan returns, and only if it is not null.
        /// </summary>
        public void UpdateGraphUpdates(Action onComplete = null)
        {
            foreach (var pair in grid.Value.AnimalLockPositions)
            {
                if (!graphUpdateScenes.ContainsKey(pair.Key))
                {
                    var graphUpdateScene = objectPool.Get<GraphUpdateScene>("animal_graph_update", graphUpdateContainer);
                    graphUpdateScenes.Add(pair.Key, graphUpdateScene);
                }

                graphUpdateScenes[pair.Key].modifyTag = true;
                graphUpdateScenes[pair.Key].setTag = Tools.GetLastMeaningDigit(pair.Key.AstarTag);
                graphUpdateScenes[pair.Key].transform.position = pair.Value;
            }

            AstarPathAdapter.Scan();

            if(onComplete != null)
            {
                onComplete();
            }
        }

        public void OnDrawGizmos()
        {
            if (!showGizmos)
            {
                return;
            }

            // BuildUp is called here, and not Activate, so the gizmo drawing can still reach the
            // grid when it was not set up.
            if(grid == null)
            {
                BuildUp();
            }

            //Animal cell
            if (Application.isPlaying)
            {
                for (int x = 0; x != grid.Value.AnimalCellCountX; ++x)
                {
                    for (int y = 0; y != grid.Value.AnimalCellCountY; ++y)
                    {
                        var pos = grid.Value.AnimalGridToWorld(new Point(x, y), true);
                        var cell = grid.Value.GetAnimalCell(new Point(x, y));

                        // A building lock is checked first, so a cell locked by both a building
                        // and an animal draws cyan.
                        if (cell.LockedBuilding != null)
                        {
                            Gizmos.color = Color.cyan;
                            Gizmos.DrawCube(pos, new Vector3(grid.Value.AnimalCellSizeX, 0.5f, grid.Value.AnimalCellSizeY));
                        }
                        else if (cell.LockedAnimal != null)
                        {
                            Gizmos.color = Color.red;
                            Gizmos.DrawCube(pos, new Vector3(grid.Value.AnimalCellSizeX, 0.5f, grid.Value.AnimalCellSizeY));
                        }
                        else
                        {
                            Gizmos.color = Color.cyan;
                            Gizmos.DrawWireCube(pos, new Vector3(grid.Value.AnimalCellSizeX, 0.5f, grid.Value.AnimalCellSizeY));
                        }
                    }
                }
            }

            //Building cell
            for (int x = 0; x != grid.Value.BuildingCellCountX; ++x)
            {
                for (int y = 0; y != grid.Value.BuildingCellCountY; ++y)
                {
                    var pos = grid.Value.BuildingGridToWorld(new Point(x, y), true);
                    Gizmos.color = Color.red;
                    Gizmos.DrawWireCube(pos, new Vector3(grid.Value.BuildingCellSizeX, 0.5f, grid.Value.BuildingCellSizeY));
                }
            }
        }
    }
}
