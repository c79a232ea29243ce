/*
 * Supplies one material per mask ID, depth and mask type, shared by all sprite masks and masked
 * sprites. GetMaterial first checks the in-memory cache, then asks the asset bundle manager for a
 * material by a key built from the same three values. Only after both miss does it build a new
 * material from a shader with settings derived from ID and depth. Loaded and built materials are
 * both cached, and the default material for unmasked sprites is fetched when the cache is
 * constructed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityDI;
using ValroNex.AssetBundles;
using Discord;

namespace ValroNex.Masks
{
    [InjectableObject(InjectableScope.Bundle)]
    public class SpriteMaskMaterialsCache
	{
		private readonly Dictionary<CacheKey, Material> cache = new Dictionary<CacheKey, Material>();

        public SpriteMaskMaterialsCache()
        {
            // Reading DefaultMaterial caches it up front.
            GenerateDefaultMaterialIfNeed();
        }

        private Material GenerateDefaultMaterialIfNeed()
		{
			return this.DefaultMaterial;
		}

		public void Clear()
		{
			this.cache.Clear();
		}

		public Material GetMaterial(int maskId, int depth, SpriteMaskType type)
		{
			// Creates only after a miss, so CreateMaterial's cache.Add never meets an existing
			// key.
			return FindMaterial(maskId, depth, type) ?? CreateMaterial(maskId, depth, type);
		}

		private Material CreateMaterial(int maskId, int depth, SpriteMaskType type)
		{
			// Depth goes into the low three bits and the mask ID above them. E.g. maskId 5, depth
			// 2: _depth is 1 and materialId is 5<<3|1 = 41; depth 0 and depth 1 both give 40.
			var _depth = Mathf.Clamp(depth - 1, 0, 7);
			var materialId = maskId << 3 | _depth;
			var comp = depth != 0 ? 3 : 0;
			var pass = depth != 0 ? 3 : 2;
			// For depth above 0, the Sprite type uses one more than the mask's ID, e.g. 42 against
			// a depth-2 mask's 41; at depth 0 both use 40.
			var materialIdPress = depth != 0 ? materialId + 1 : materialId;

			var key = "Assets/Resources/" + GenerateKey(maskId, depth, type) + ".mat";
			Material m = null;
			switch (type)
			{
				case SpriteMaskType.Sprite:
					m = new Material(Shader.Find("SpriteMask/Sprite"));
					break;
				case SpriteMaskType.SpriteIgnoreDepth:
					m = new Material(Shader.Find("SpriteMask/Sprite"));
					break;
				case SpriteMaskType.MaskShow:
					m = new Material(Shader.Find("SpriteMask/Mask"));
					break;
				case SpriteMaskType.MaskNotShow:
					m = new Material(Shader.Find("SpriteMask/Mask"));
					break;
				case SpriteMaskType.DefaultSprite:
					m = new Material(Shader.Find("Sprites/Default"));
					break;
			}
			// Sprite materials take the adjusted ID with fixed _Comp 3 and _Pass 0; other types
			// use materialId and the depth-based values.
			m.SetFloat("_MaskID", type != SpriteMaskType.Sprite ? materialId : materialIdPress);

			m.SetFloat("_Comp", type != SpriteMaskType.Sprite ? comp : 3);
			m.SetFloat("_Pass", type != SpriteMaskType.Sprite ? pass : 0);
			// Every type except MaskNotShow gets 16.
			m.SetFloat("_ColorMask", (type != SpriteMaskType.MaskNotShow) ? 16 : 0);
            m.SetFloat("_ReadMask", type != SpriteMaskType.Sprite
                ? 248 : 255);

			var cacheKey = new CacheKey() { Type = type, MaskId = maskId, Depth = depth };
			cache.Add(cacheKey, m);
			return m;
		}

		private Material FindMaterial(int maskId, int depth, SpriteMaskType type)
		{
			var cacheKey = new CacheKey() { Type = type, MaskId = maskId, Depth = depth };
			// Finding a key relies on CacheKey overriding Equals and GetHashCode; otherwise every
			// fresh key would miss.
			if (cache.ContainsKey(cacheKey))
			{
				return cache[cacheKey];
			}

			var key = GenerateKey(maskId, depth, type);

			// A bundled material takes precedence over building one, and it is cached so the
			// bundle is asked once per key.
			var m = AssetBundleManager.Instance.ResourceLoad<Material>(key);
			if (m != null)
			{
				// add found material to cache
				cache.Add(cacheKey, m);
			}
			return m;
		}

		private static string GenerateKey(int maskId, int depth, SpriteMaskType type)
		{
			var key = string.Empty;
			switch (type)
			{
				case SpriteMaskType.Sprite:
					// E.g. maskId 5 and depth 2 give "Masks/mask_sprite_5_2"; SpriteIgnoreDepth
					// leaves out depth, so all its depths share one key.
					key = string.Format("Masks/mask_sprite_{0}_{1}", maskId, depth);
					break;
				case SpriteMaskType.SpriteIgnoreDepth:
					key = string.Format("Masks/mask_spriteIgnoreDepth_{0}", maskId);
					break;
				case SpriteMaskType.MaskShow:
					key = string.Format("Masks/mask_enabled_{0}_{1}", maskId, depth);
					break;
				case SpriteMaskType.MaskNotShow:
					key = string.Format("Masks/mask_disabled_{0}_{1}", maskId, depth);
					break;
                case SpriteMaskType.DefaultSprite:
				    key = "Masks/default";
				    break;
			}
			return key;
		}

        private class CacheKey
        {
            public SpriteMaskType Type;
            public int MaskId;
            public int Depth;

            public override int GetHashCode()
            {
                // E.g. maskId 5, depth 3 and a type with value 2 give 523; Equals still compares
                // all three fields, so keys with colliding hashes stay distinct.
                return this.MaskId * 100 + ((int)this.Type * 10) + this.Depth;
            }

            public override bool Equals(object obj)
            {
                var key = obj as CacheKey;

                if (object.ReferenceEquals(key, null))
                {
                    return false;
                }

                return this.Type == key.Type && this.MaskId == key.MaskId && this.Depth == key.Depth;
            }
        }

        public Material DefaultMaterial
        {
            get
            {
                // Mask ID 0 and depth 0 name the single default entry, with key "Masks/default".
                return GetMaterial(0, 0, SpriteMaskType.DefaultSprite);
            }
        }
    }
}
