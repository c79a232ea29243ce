/*
 * Pooled effect that shows a chip's base sprite with a particle emitter. Init sets the sprite and
 * starts the emitter, and putting the object back into the pool stops it. BuildUp in Awake injects
 * the settings that Init reads.
 */
using Discord;
using ValroNex.GameObjectPooling;
using ValroNex.Match3.Settings.Graphics;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.View.Field {
public class CellContainerChipBehaviour : BaseMonoBehaviour, CellContainerChip, PooledObject {

	[Dependency]
	protected Reference<ChipSettings> settings;

	[GetComponent(ComponentLocation.Self)]
	protected SpriteRenderer spriteRenderer;

	[GetComponent(ComponentLocation.Self)]
	protected ParticleSystem emitter;

	private void Awake() {
		BuildUp();
	}

	public void Init(BaseChip chip) {
		spriteRenderer.sprite = settings.Value.GetSprites(chip.Type, chip.BonusType).Base;
		emitter.Play();
	}

	public void OnGetFromObjectPool() {
	}

	public void OnPutIntoObjectPool() {
		emitter.Stop();
	}
}
}
