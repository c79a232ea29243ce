/*
 * A pooled effect object for a collected goal chip. Init shows the chip's base sprite and Play
 * starts its particle system. Returning it to the pool clears its trail, so old trail points are
 * not drawn on the next use.
 */
using Discord;
using ValroNex.GameObjectPooling;
using ValroNex.Match3.Settings.Graphics;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.View.Field {
[RequireComponent(typeof(SpriteRenderer))]
public class CollectedGoalChipBehaviour : BaseMonoBehaviour, CollectedGoalChip, PooledObject {

	[Dependency]
	protected Reference<ChipSettings> settings;

	[GetComponent(ComponentLocation.Self)]
	protected SpriteRenderer spriteRenderer;

	[GetComponent(ComponentLocation.Self)]
	private ParticleSystem emitter;

	[GetComponent(ComponentLocation.Self)]
	private TrailRenderer trail;

	public GameObject GameObject {
		get { return gameObject;}
	}

	private void Awake() {
		BuildUp();
	}

	public void Init(BaseChip chip) {
		spriteRenderer.sprite = settings.Value.GetSprites(chip.Type, chip.BonusType).Base;
	}

	public void Play() {
		emitter.Play();
	}

	public void OnGetFromObjectPool() {
	}

	public void OnPutIntoObjectPool() {
		trail.Clear();
	}
	
}
}
