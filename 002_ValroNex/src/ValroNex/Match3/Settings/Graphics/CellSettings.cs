/*
 * Looks up cell art by type for the view. Crash tiles and blockers are found by a linear search of
 * serialized type and prefab pairs; the first match wins, and a type with no entry is passed to
 * Check.NotNull. Walls share a single prefab and a single effect, and only their sprite depends on
 * the obstacle's value.
 */
using System;
using System.Linq;
using Discord;
using UnityEngine;

namespace ValroNex.Match3.Settings.Graphics
{
    // Prefabs of what a cell may hold (crash tiles, blockers, containers) and of the walls.
    [InjectableAsset(InjectableScope.ProjectLifetimeSingle, "View/CellSettings", AssetBundle = "match3/base")]
    public class CellSettings : BaseScriptableObject
    {
        /// <summary>
        /// Serializable so that the inspector can show and save the pairs in the arrays below.
        /// </summary>
        [Serializable]
        public class BlockerPrefab
        {
            public BlockerType type;
            public GameObject prefab;
        }

        [Serializable]
        public class CrashTilePrefab
        {
            public CrashTileType type;
            public GameObject prefab;
        }

        [SerializeField]
        private CrashTilePrefab[] crashTiles = new CrashTilePrefab[0];
        [SerializeField]
        private BlockerPrefab[] blockers = new BlockerPrefab[0];
        [SerializeField]
        private GameObject container;
        [Header("Walls")]
        [SerializeField]
        private GameObject obstacle;
        [SerializeField]
        private GameObject obstacleFx;
        /// <summary>
        /// Empty by default, in which case GetObstacleSprite returns null.
        /// </summary>
        [Tooltip("Wall sprite by its hit points, from 1.")]
        [SerializeField]
        private Sprite[] obstacleSprites = new Sprite[0];

        public GameObject ContainerPrefab { get { return container; } }

        public GameObject GetCrashTilePrefab(CrashTileType type)
        {
            var pair = crashTiles.FirstOrDefault(x => x.type == type);
            Check.NotNull(pair, "There is no crash tile prefab for {0}", type);
            return pair.prefab;
        }

        public GameObject GetBlockerPrefab(BlockerType type)
        {
            var pair = blockers.FirstOrDefault(x => x.type == type);
            Check.NotNull(pair, "There is no blocker prefab for {0}", type);
            return pair.prefab;
        }

        public GameObject GetObstaclePrefab(Obstacle obstacle)
        {
            return this.obstacle;
        }

        public Sprite GetObstacleSprite(Obstacle obstacle)
        {
            // Value 1 picks the first sprite, and other values are clamped to the ends of the
            // array; for example, with 3 sprites, Value 5 gives the third and Value 0 gives the
            // first.
            return obstacleSprites.Length == 0 ? null : obstacleSprites[Mathf.Clamp(obstacle.Value - 1, 0, obstacleSprites.Length - 1)];
        }

        public GameObject GetObstacleFX(Obstacle obstacle)
        {
            return obstacleFx;
        }
    }
}
