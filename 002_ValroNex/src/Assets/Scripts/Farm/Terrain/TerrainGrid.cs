/*
 * Maps the farm ground between world points and two grids that share one origin: a fine grid of
 * animal cells and a coarse building grid sized from FarmSettings. Animal cells record which
 * building or animal holds them. SetAnimalToGrid finds the nearest free cell by searching outward
 * in rings, then moves the animal's lock there. SetBuildingToGrid converts a building's footprint
 * into animal cells so animals avoid it. The grid also keeps the lists of coins and resources
 * lying on the ground and the set of animals in an interaction.
 */
using System.Collections.Generic;
using Discord;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Settings;
using UnityDI;
using UnityEngine;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm.Terrain
{
    /// <summary>
    /// The farm ground as two grids from the same corner: a fine one where animals stand and a coarse one where
    /// buildings stand. Keeps which cells are taken and the coins and resources lying on the ground.
    /// </summary>
    [InjectableSceneObject]
    public class TerrainGrid : BaseMonoBehaviour
    {
        /// <summary>
        /// A cell can be held by a building and an animal at once; IsAnimalCellFree needs both
        /// slots empty, apart from the asking animal itself.
        /// </summary>
        public class AnimalCell
        {
            public BuildingView LockedBuilding;
            public AnimalView LockedAnimal;
        }

        /// <summary>
        /// The world point of the grid's corner cell; both grids measure from it along x and z.
        /// </summary>
        [SerializeField] private Vector3 origin = new Vector3(-20f, 0f, -20f);
        [SerializeField] private int animalCellCountX = 40;
        [SerializeField] private int animalCellCountY = 40;
        [SerializeField] private float animalCellSizeX = 1f;
        [SerializeField] private float animalCellSizeY = 1f;
        [Dependency] protected FarmSettings farmSettings;

        private AnimalCell[,] animalCells;
        /// <summary>
        /// The cell each animal currently holds; a cell's LockedAnimal is set and cleared together
        /// with this map.
        /// </summary>
        private readonly Dictionary<AnimalView, Point> animalPositions = new Dictionary<AnimalView, Point>();
        private readonly List<AnimalView> interactingAnimals = new List<AnimalView>();

        public int AnimalCellCountX { get { return animalCellCountX; } }
        public int AnimalCellCountY { get { return animalCellCountY; } }
        public float AnimalCellSizeX { get { return animalCellSizeX; } }
        public float AnimalCellSizeY { get { return animalCellSizeY; } }
        /// <summary>
        /// Building grid dimensions come from FarmSettings, so only the origin ties the two grids
        /// together.
        /// </summary>
        public int BuildingCellCountX { get { return farmSettings.gridCellCountX; } }
        public int BuildingCellCountY { get { return farmSettings.gridCellCountY; } }
        public float BuildingCellSizeX { get { return farmSettings.gridCellSizeX; } }
        public float BuildingCellSizeY { get { return farmSettings.gridCellSizeY; } }

        public List<ResourceView> Resources { get; private set; }
        public List<CoinView> Coins { get; private set; }

        /// <summary>World points of the cells the animals hold.</summary>
        public Dictionary<AnimalView, Vector3> AnimalLockPositions
        {
            get
            {
                // A new dictionary is built on every read, holding each animal's cell centre in
                // world space.
                var result = new Dictionary<AnimalView, Vector3>();
                foreach (var pair in animalPositions)
                {
                    result.Add(pair.Key, AnimalGridToWorld(pair.Value, true));
                }
                return result;
            }
        }

        private void Awake()
        {
            BuildUp();
            Resources = new List<ResourceView>();
            Coins = new List<CoinView>();
            // Every cell is created up front, so GetAnimalCell never returns null for a point
            // inside the grid.
            animalCells = new AnimalCell[animalCellCountX, animalCellCountY];
            for (int x = 0; x < animalCellCountX; x++)
            {
                for (int y = 0; y < animalCellCountY; y++)
                {
                    animalCells[x, y] = new AnimalCell();
                }
            }
        }

        public Vector3 AnimalGridToWorld(Point point, bool center = true)
        {
            // The half-cell shift gives the cell centre instead of its corner; with the default
            // origin and size 1, point (3,5) centred maps to (-16.5, 0, -14.5).
            float shift = center ? 0.5f : 0f;
            return origin + new Vector3((point.x + shift) * animalCellSizeX, 0f, (point.y + shift) * animalCellSizeY);
        }

        public Vector3 BuildingGridToWorld(Point point, bool center = true)
        {
            float shift = center ? 0.5f : 0f;
            return origin + new Vector3((point.x + shift) * BuildingCellSizeX, 0f, (point.y + shift) * BuildingCellSizeY);
        }

        public Point WorldToAnimalGrid(Vector3 position)
        {
            // Points off the grid are clamped to the edge cells: with the default settings world
            // (-25, 0, 0) gives local (-5, 20) and the cell (0, 20).
            var local = position - origin;
            return new Point(
                Mathf.Clamp(Mathf.FloorToInt(local.x / animalCellSizeX), 0, animalCellCountX - 1),
                Mathf.Clamp(Mathf.FloorToInt(local.z / animalCellSizeY), 0, animalCellCountY - 1));
        }

        public AnimalCell GetAnimalCell(Point point)
        {
            // Indexes directly, so the point must lie inside the grid; points from
            // WorldToAnimalGrid always do.
            return animalCells[point.x, point.y];
        }

        public bool IsAnimalCellFree(Point point, AnimalView animal = null)
        {
            // Points outside the grid count as taken, which keeps the ring search in FindFreeCell
            // from stepping off the array.
            if (point.x < 0 || point.y < 0 || point.x >= animalCellCountX || point.y >= animalCellCountY)
            {
                return false;
            }
            var cell = animalCells[point.x, point.y];
            // A cell held by the asking animal counts as free, so an animal can keep its own cell.
            return cell.LockedBuilding == null && (cell.LockedAnimal == null || cell.LockedAnimal == animal);
        }

        /// <summary>Takes the free cell nearest to the destination for the animal; returns its world point.</summary>
        public Vector3 SetAnimalToGrid(Point destination, AnimalView animal)
        {
            // The search runs before the old lock is removed, and the animal's own cell still
            // passes as free because the animal is passed along.
            var cell = FindFreeCell(destination, animal);
            RemoveAnimalFromGrid(animal);
            animalCells[cell.x, cell.y].LockedAnimal = animal;
            animalPositions[animal] = cell;
            return AnimalGridToWorld(cell, true);
        }

        private Point FindFreeCell(Point destination, AnimalView animal)
        {
            // Rings grow up to the larger grid dimension, so the search can reach every cell from
            // any starting point.
            int maxRadius = Mathf.Max(animalCellCountX, animalCellCountY);
            for (int radius = 0; radius < maxRadius; radius++)
            {
                for (int dx = -radius; dx <= radius; dx++)
                {
                    for (int dy = -radius; dy <= radius; dy++)
                    {
                        // Only the border of the square is tested at each radius, so cells are
                        // checked in order of Chebyshev distance; radius 0 tests the destination
                        // itself.
                        if (Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dy)) != radius)
                        {
                            continue;
                        }
                        var p = new Point(destination.x + dx, destination.y + dy);
                        if (IsAnimalCellFree(p, animal))
                        {
                            return p;
                        }
                    }
                }
            }
            // When no free cell is found, the destination is returned even though it is taken.
            return destination;
        }

        public void RemoveAnimalFromGrid(AnimalView animal)
        {
            Point old;
            if (animalPositions.TryGetValue(animal, out old))
            {
                // The cell is cleared only if this animal still holds it, so another animal's lock
                // on that cell is kept.
                if (animalCells[old.x, old.y].LockedAnimal == animal)
                {
                    animalCells[old.x, old.y].LockedAnimal = null;
                }
                animalPositions.Remove(animal);
            }
        }

        /// <summary>An animal in an interaction keeps its cell and is not counted among the walkers.</summary>
        public void AnimalCellUpdateForInteraction(AnimalView animal, bool interacting)
        {
            if (interacting)
            {
                if (!interactingAnimals.Contains(animal))
                {
                    interactingAnimals.Add(animal);
                }
                // An animal entering an interaction locks the cell under its current world
                // position.
                SetAnimalToGrid(WorldToAnimalGrid(animal.transform.position), animal);
            }
            else
            {
                interactingAnimals.Remove(animal);
            }
        }

        public bool IsInteracting(AnimalView animal)
        {
            return interactingAnimals.Contains(animal);
        }

        /// <summary>Marks the animal cells under the building's cells as taken (or frees them).</summary>
        public void SetBuildingToGrid(BuildingView building, Point position, Point size, bool locked)
        {
            // The building's corner cell, taken without the centre shift, is converted into the
            // animal cell where the footprint starts.
            var from = WorldToAnimalGrid(BuildingGridToWorld(position, false));
            // The footprint is scaled between cell sizes: building cells of 2 and animal cells of
            // 1 turn a 3x2 building into 6x4 animal cells.
            int countX = Mathf.RoundToInt(size.x * BuildingCellSizeX / animalCellSizeX);
            int countY = Mathf.RoundToInt(size.y * BuildingCellSizeY / animalCellSizeY);
            // The loops stop at the grid's far edge, so a footprint running past it is cut short.
            for (int x = from.x; x < Mathf.Min(from.x + countX, animalCellCountX); x++)
            {
                for (int y = from.y; y < Mathf.Min(from.y + countY, animalCellCountY); y++)
                {
                    // Unlocking clears only cells held by this building, so a neighbour's cells
                    // under an overlapping footprint stay taken.
                    if (locked)
                    {
                        animalCells[x, y].LockedBuilding = building;
                    }
                    else if (animalCells[x, y].LockedBuilding == building)
                    {
                        animalCells[x, y].LockedBuilding = null;
                    }
                }
            }
        }

        public void RegisterCoin(CoinView coin)
        {
            Coins.Add(coin);
        }

        public void UnregisterCoin(CoinView coin)
        {
            Coins.Remove(coin);
        }

        public void RegisterResource(ResourceView resource)
        {
            Resources.Add(resource);
        }

        /// <summary>Removes a gathered resource; true when it was the last one on the ground.</summary>
        public bool UnregisterResource(ResourceView resource)
        {
            // Returns false when the resource was not in the list, even if the list is then empty.
            return Resources.Remove(resource) && Resources.Count == 0;
        }
    }
}
