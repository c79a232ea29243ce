/*
 * Makes the sprite renderer on the same object draw through a sprite mask by giving it a cached
 * mask material chosen by mask ID and depth. It copies the renderer's colour and sprite texture
 * into a property block every frame, in edit mode too. TurnOff and TurnOn swap between the cache's
 * default material and the mask material.
 */
using System;
using UnityDI;
using UnityEngine;

namespace ValroNex.Masks
{
    [RequireComponent(typeof(SpriteRenderer))]
    [ExecuteInEditMode]
    public class MaskedSprite : BaseMonoBehaviour
    {
        /// <summary>
        /// Depth 0 to 7 and IDs 1 to 31 fit the ranges the cache packs into a material ID.
        /// </summary>
        [Range(0, 7)]
        [SerializeField] 
        private int depth = 0;

        [SerializeField]
        private bool ignoreDepth;

        [Range(1, 31)]
		[SerializeField] 
		private int maskId = 1;

		[Dependency]
		protected SpriteMaskMaterialsCache maskCache;

		[GetComponent(ComponentLocation.Self)]
		protected SpriteRenderer spriteRenderer;

        private void Start()
        {
            SetupRenderer();
        }

        public void SetupRenderer()
        {
            // If the dependency is not yet set, BuildUp runs first, since both steps below read
            // the cache.
            if (maskCache == null)
            {
                BuildUp();
            }
            SetUpMaterial();
            ApplyRendererColor();
        }

        private void SetUpMaterial()
        {
            if (ignoreDepth)
            {
                // Depth 0 is passed because the key for this type has no depth, so all such
                // sprites of one mask ID share a material.
                spriteRenderer.material = maskCache.GetMaterial(maskId,
                    0, SpriteMaskType.SpriteIgnoreDepth);
            }
            else
            {
                spriteRenderer.material = maskCache.GetMaterial(maskId, depth, SpriteMaskType.Sprite);
            }
        }

        private void Update()
        {
            // Carries colour and sprite changes to the shared material every frame without a
            // per-renderer material copy.
            ApplyRendererColor();
        }

        private void ApplyRendererColor()
        {
            // setting color and texture
            var block = new MaterialPropertyBlock();
            spriteRenderer.GetPropertyBlock(block);
            block.SetColor("_Color", spriteRenderer.color);
            if (spriteRenderer.sprite != null)
            {
                block.SetTexture("_MainTex", spriteRenderer.sprite.texture);
            }
            spriteRenderer.SetPropertyBlock(block);
        }

        public void TurnOff()
        {
            // Needs maskCache set, so SetupRenderer must have run first.
            spriteRenderer.material = maskCache.DefaultMaterial;
        }

        public void TurnOn()
        {
            SetUpMaterial();
        }
    }
}
