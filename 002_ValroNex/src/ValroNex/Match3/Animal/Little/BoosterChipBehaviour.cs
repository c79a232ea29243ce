/*
 * Pooled sprite object that shows a booster chip. Awake injects dependencies and records the
 * starting world rotation, local scale and sprite rotation. Init picks the base sprite from chip
 * settings by the chip's type and bonus type. DropTo detaches the object, zeroes both rotations
 * and places it. Returning it to the pool restores the recorded transform, and SetLifeTime runs a
 * callback after a delay.
 */
using System;
using UnityEngine;
using UnityDI;
using ValroNex.Common;
using ValroNex.Extensions;
using ValroNex.GameObjectPooling;
using ValroNex.Match3.Settings.Graphics;

namespace ValroNex.Match3.Animal.Little {

	public class BoosterChipBehaviour : BaseMonoBehaviour, BoosterChip, PooledObject {
		[Dependency]
		private Discord.Reference<ChipSettings> chipSettings;
		
		[GetComponentInChildren]
		private SpriteRenderer spriteRenderer;

		private Vector3 rotation;
		private Vector3 spriteRotation;
		private Vector3 scale;

		private void Awake() {
			BuildUp();
			CacheInitialTransform();
		}
		
		/// <summary>
		/// Runs after BuildUp in Awake because it reads spriteRenderer.
		/// </summary>
		private void CacheInitialTransform() {
			rotation = CachedTransform.rotation.eulerAngles;
			scale = CachedTransform.localScale;
			spriteRotation = spriteRenderer.transform.rotation.eulerAngles;
		}
		
		public void RestoreInitialtransform() {
			CachedTransform.rotation = Quaternion.Euler(rotation);
			CachedTransform.localScale = scale;
			spriteRenderer.transform.rotation = Quaternion.Euler(spriteRotation);
		}

        public GameObject GameObject {
			get {
				return gameObject;
			}
		}

		public void Init(BaseChip chip) {
			var sprites = chipSettings.Value.GetSprites(chip.Type, chip.BonusType);
			spriteRenderer.sprite = sprites.Base;
		}

		public void DropTo(Vector3 position) {
			// Detaching first makes the rotation and position below world values that no former
			// parent affects.
			CachedTransform.SetParent(null);
			Quaternion defaultRotation = Quaternion.Euler(Vector3.zero);
			CachedTransform.rotation = defaultRotation;
			spriteRenderer.transform.rotation = defaultRotation;

			CachedTransform.position = position;
		}

		public void OnGetFromObjectPool() {
		}

		/// <summary>
		/// Undoes the zeroed rotations from DropTo so a reused instance starts with the orientation
		/// and scale it was created with.
		/// </summary>
		public void OnPutIntoObjectPool() {
			RestoreInitialtransform();
		}

		public void SetLifeTime(float time, Action action) {
			DoAfterDelay(time, action);
		}

    }

}
