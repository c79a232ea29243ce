/*
 * Builds a cell's visual parts from a Match3.Cell: a pooled crash tile, blocker and container,
 * each parented to this cell. Init stores the settings and pool that every later spawn uses, so it
 * must run before SpawnBlocker. Animation steps change the parts through SpawnBlocker,
 * UpdateContainer and the CrashTile and Blocker getters. The OnDestroy methods hand an instance to
 * the caller and forget it, and Deinitialize returns whatever is still held to the pool.
 */
using UnityEngine;
using ValroNex.GameObjectPooling;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.View.Cell
{
    // A board cell (or a lily on a road) and what it holds: crash tile, blocker, container.
    [RequireComponent(typeof(CellAnimationQueue))]
    public class CellView : BaseMonoBehaviour
    {
        private GameObjectPool objectPool;
        private CellSettings settings;
        private CrashTileComponent crashTile;
        private BlockerComponent blocker;
        private GameObject container;

        public CellAnimationQueue AnimationQueue
        {
            get { return GetComponent<CellAnimationQueue>(); }
        }

        public CrashTileComponent CrashTile { get { return crashTile; } }
        public BlockerComponent Blocker { get { return blocker; } }

        public void Init(Match3.Cell cell, CellSettings settings, GameObjectPool objectPool, ChipType barrelCoverType)
        {
            this.settings = settings;
            this.objectPool = objectPool;
            if (cell.HasTile)
            {
                crashTile = Spawn(settings.GetCrashTilePrefab(cell.CrashTile.Type)).GetComponent<CrashTileComponent>();
                crashTile.Init(cell.CrashTile);
            }
            if (cell.HasBlocker)
            {
                SpawnBlocker(cell);
            }
            // A container is built only when the settings give a prefab; without one, the cell's
            // container state has no view.
            if (cell.HasContainer && settings.ContainerPrefab != null)
            {
                container = Spawn(settings.ContainerPrefab);
                // Cover is set once from barrelCoverType cast to int, then UpdateContainer sets
                // Stage from the cell.
                SetContainer("Cover", (int)barrelCoverType);
                UpdateContainer(cell);
            }
        }

        public BlockerComponent SpawnBlocker(Match3.Cell cell)
        {
            // Replaces the blocker reference, with the prefab chosen by the cell's blocker type.
            blocker = Spawn(settings.GetBlockerPrefab(cell.Blocker.Type)).GetComponent<BlockerComponent>();
            blocker.Init(cell.Blocker);
            return blocker;
        }

        public void UpdateContainer(Match3.Cell cell)
        {
            SetContainer("Stage", cell.ContainerStage);
        }

        /// <summary>
        /// Clears the field before returning, so Deinitialize will not put the same object into the
        /// pool again; the caller now owns the instance.
        /// </summary>
        public GameObject OnDestroyCrashTile()
        {
            var instance = crashTile.gameObject;
            crashTile = null;
            return instance;
        }

        /// <summary>
        /// Same hand-over as OnDestroyCrashTile, for the blocker.
        /// </summary>
        public GameObject OnDestroyBlocker()
        {
            var instance = blocker.gameObject;
            blocker = null;
            return instance;
        }

        public void Deinitialize()
        {
            if (crashTile != null)
            {
                objectPool.Put(OnDestroyCrashTile());
            }
            if (blocker != null)
            {
                objectPool.Put(OnDestroyBlocker());
            }
            if (container != null)
            {
                objectPool.Put(container);
                container = null;
            }
        }

        private GameObject Spawn(GameObject prefab)
        {
            // The pool key is the prefab's name, so prefabs with the same name share instances;
            // each new part sits at the cell's centre.
            var instance = objectPool.Get(prefab.name, prefab, transform);
            instance.transform.localPosition = Vector3.zero;
            return instance;
        }

        private void SetContainer(string parameter, int value)
        {
            // Does nothing when no container was built or it has no Animator.
            var animator = container != null ? container.GetComponentInChildren<Animator>() : null;
            if (animator != null)
            {
                animator.SetInteger(parameter, value);
            }
        }
    }
}
