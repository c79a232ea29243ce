/*
 * Shows an optional accessory sprite on top of a chip. When an instance is taken from the pool,
 * its transform and color are reset and it is hidden. Initialize then looks up the sprites for the
 * chip's type and bonus type, and shows the object only when an accessory is defined. Active
 * reports whether the object ended up visible in the hierarchy.
 */
using UnityEngine;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.View.Chip
{
	public class AccessoryBehaviour : AbstractChipBehaviour
	{
		//*******************************************************************
		//	Implementation of ChipComponent
		//*******************************************************************

		override public void Initialize(BaseChip chip)
		{
			ChipSprites sprites = chipSettings.Value.GetSprites(chip.Type, chip.BonusType);

			// With no accessory the object stays inactive, so Active reports false for this chip.
			if (sprites.HasAcceccory)
			{
				spriteRenderer.sprite = sprites.Accessory;
				this.gameObject.SetActive(true);
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}

        override public bool Active
		{
			get { return gameObject.activeInHierarchy; }
		}

		//*******************************************************************
		//	Implementation of PooledObject
		//*******************************************************************

		override public void OnGetFromObjectPool()
		{ 
			Transform t = this.CachedTransform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			t.localRotation = Quaternion.Euler(0f, 0f, 0f);
			
			spriteRenderer.color = Color.white;
			

			// Hidden by default, so a pooled accessory stays invisible until Initialize finds a
			// sprite for it.
			this.gameObject.SetActive(false);

			base.OnGetFromObjectPool();
		}
	}
}
