/*
 * Gives each root sprite mask an ID and pushes that ID, with a nesting depth, down its children's
 * sprite renderers as cached mask materials. In edit mode each root mask's Update takes IDs from a
 * static pool of 1 to 31 shared by all instances, moving to the lowest free ID whenever one below
 * its own frees up. A destroyed root mask returns its ID. SetupMask recurses into nested masks
 * with depth plus one, and the static ClearAll and InitAll events reach every enabled instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using System;
using UnityEngine;

namespace ValroNex.Masks
{
    /// <summary>
    /// For asigning HierarchySpriteMask.MaskDepth in inspector editor's
    /// window.
    /// Don't change the order in this enumeration.
    /// </summary>
    [ExecuteInEditMode]
    public partial class HierarchySpriteMask : MonoBehaviour
    {
        public enum MaskDepth { Undefined, Root, Nested }
    }

    public partial class HierarchySpriteMask
    {
        [SerializeField]
        private bool showMaskGraphics;

        [Dependency]
        protected SpriteMaskMaterialsCache maskCache;

        [SerializeField]
        [Range(0f, 1f)]
        private float cutoff = 0.6f;

        /// <summary>
        /// Sorted pool of unused IDs shared by all instances; null until the first edit-mode Update
        /// builds it.
        /// </summary>
        private static List<int> freeIds;

        private static event System.Action ClearAll = delegate { };
        private static event System.Action InitAll = delegate { };

        /// <summary>
        /// -1 means no ID assigned yet; Clear resets to this.
        /// </summary>
        private int maskID = -1;

        private int depth = -1;

        public int MaskID { get { return maskID; } }
        public int Depth { get { return depth; } }

        private void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps disabled or destroyed
            // masks out of the static events.
            ClearAll += Clear;
            InitAll += Init;
        }

        private void OnDisable()
        {
            ClearAll -= Clear;
            InitAll -= Init;
        }

        private void Clear()
        {
            maskID = -1;
            depth = -1;
        }

        private void Update()
        {
            if (!Application.isPlaying)
            {
                // For IsPlaying state freeIds will be initialized from Init call.
                if (freeIds == null)
                {
                    freeIds = new List<int>();

                    // The loop stops before 32, so the pool holds 1 to 31.
                    for (int i = 1; i != 32; ++i)
                        freeIds.Add(i);

                    // Resets every enabled mask to -1 so all of them request IDs from the fresh
                    // pool.
                    ClearAll();
                }

                // Runs when the mask has no ID or a free ID lower than its own exists. E.g.
                // holding 5 with pool [3, 7]: 5 is returned, giving [3, 7, 5], then 3 is taken and
                // the pool sorted to [5, 7].
                if (freeIds.Count > 0 && (maskID == -1 || maskID >= freeIds.First()))
                {
                    var isRoot = IsRootMask();
                    if (isRoot)
                    {
                        // Only a root-depth ID came from the pool, so only that one goes back.
                        if (maskID != -1 && depth == 0)
                            freeIds.Add(maskID);
                        maskID = freeIds.First();
                        freeIds.RemoveAt(0);
                        // Sorting keeps First() the lowest free ID for the next comparison.
                        freeIds.Sort();
                        SetupMask(maskID, 0);
                    }
                }
            }
        }

        public void Init()
        {
            // Reapplies the stored ID and depth without touching the pool.
            SetupMask(maskID, depth);
        }

        public bool IsRootMask()
        {
            var isRoot = false;
            var current = gameObject.transform;
            while (!isRoot)
            {
                // Holds the parent, not a sibling; the loop climbs through ancestors.
                var sibling = current.parent;

                // Any ancestor with a mask makes this one nested; the result is true only after
                // reaching the top with none found.
                if (sibling != null && sibling.GetComponent<HierarchySpriteMask>())
                    return false;

                isRoot = sibling == null;
                current = sibling;
            }
            return true;
        }

        public void SetupMask(int maskId, int depth)
        {
            this.maskID = maskId;
            this.depth = depth;

            var renderer = GetComponent<SpriteRenderer>();
            if (renderer == null)
                throw new System.InvalidOperationException("Mask has no sprite renderer on it!");

            SetupRenderer(renderer, maskId, depth, showMaskGraphics ? SpriteMaskType.MaskShow : SpriteMaskType.MaskNotShow);

            // Only direct children are visited; a child without a SpriteRenderer is skipped along
            // with its whole subtree, and a nested mask handles its own children.
            foreach (Transform t in transform)
            {
                var r = t.GetComponent<SpriteRenderer>();
                var mask = t.GetComponent<HierarchySpriteMask>();
                if (r != null)
                {
                    if (mask != null)
                    {
                        mask.SetupMask(maskId, depth + 1);
                        continue;
                    }
                    SetupRenderer(r, maskId, depth, SpriteMaskType.Sprite);
                }
            }
        }

        public void SetupRenderer(SpriteRenderer renderer, int maskId, int depth, SpriteMaskType type)
        {
            // Materials are shared from the cache per ID, depth and type, so per-renderer values
            // go into the property block instead.
            renderer.material = maskCache.GetMaterial(maskId, depth, type);

            // setting _maskID shader parameter
            var block = new MaterialPropertyBlock();
            // Reading the existing block first keeps properties already set on the renderer.
            renderer.GetPropertyBlock(block);
            block.SetFloat("_Cutoff", cutoff);
            block.SetColor("_Color", renderer.color);

            renderer.SetPropertyBlock(block);
        }

        private void OnDestroy()
        {
            // Only root masks took from the pool; sorting keeps the lowest ID first.
            if (depth == 0 && freeIds != null)
            {
                freeIds.Add(maskID);
                freeIds.Sort();
            }
        }
    }
}
