/*
 * Turns the sprite renderer on the same object into a mask with a hand-set ID and depth. At Start
 * it fetches a cached mask material, visible or hidden by isShown, and puts colour, cutoff and
 * sprite texture into a property block once. Later changes need another SetupRenderer call.
 */
using UnityDI;
using UnityEngine;

namespace ValroNex.Masks
{
    [RequireComponent(typeof(SpriteRenderer))]
    [ExecuteInEditMode]
    public class SpriteMask : BaseMonoBehaviour
    {
        [Range(1, 31)]
        [SerializeField]
        private int maskId = 1;
        [Range(0, 7)]
        [SerializeField] 
        private int depth = 0;
        [Range(0, 1)]
        [SerializeField]
        private float cutoff = 0.6f;
        /// <summary>
        /// Picks MaskShow or MaskNotShow; the cache gives MaskNotShow a _ColorMask of 0.
        /// </summary>
        [SerializeField]
        private bool isShown;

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
            // BuildUp runs first when the dependency is still null, because the cache is read just
            // below.
            if (maskCache == null)
            {
                BuildUp();
            }
            var material = maskCache.GetMaterial(maskId, depth, isShown ? SpriteMaskType.MaskShow : SpriteMaskType.MaskNotShow);
            spriteRenderer.material = material;

            var block = new MaterialPropertyBlock();
            spriteRenderer.GetPropertyBlock(block);
            block.SetColor("_Color", spriteRenderer.color);
            block.SetFloat("_Cutoff", cutoff);
            // Without a sprite, _MainTex keeps whatever the block already held.
            if (spriteRenderer.sprite != null)
            {
                block.SetTexture("_MainTex", spriteRenderer.sprite.texture);
            }
            spriteRenderer.SetPropertyBlock(block);
        }
    }
}
