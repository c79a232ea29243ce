/*
 * A pooled effect for collected moves. Init picks the counter sprite for the chip type from the
 * goal settings and starts the trail particles. Glow hides the container while it plays the glow
 * and spark particles.
 */
using Discord;
using ValroNex.GameObjectPooling;
using ValroNex.Match3.Settings.Graphics;
using UnityDI;
using UnityEngine;
using DG.Tweening;

namespace ValroNex.Match3.View.Field {
public class CollectedMovesChipBehaviour : BaseMonoBehaviour, CollectedMovesChip, PooledObject {

	[Dependency]
	private Reference<GoalSettings> settings;

	[GetComponentInChildren(ChildName = "Container")]
	private Transform container;

	[GetComponentInChildren(ChildName = "Counter")]
	private SpriteRenderer counter;

	[GetComponentInChildren(ChildName = "GlowOnMoves")]
	private ParticleSystem emitter;

	[GetComponentInChildren(ChildName = "LightYellowSparks")]
	private ParticleSystem sparks;

	[GetComponentInChildren(ChildName = "Trail")]
	private ParticleSystem trail;

	[GetComponentInChildren(ChildName = "Container")]
	private TrailRenderer trailRenderer;

	public GameObject GameObject {
		get { return gameObject; }
	}

	private void Awake() {
		BuildUp();
	}

	public void Init(ChipType type) {
		counter.sprite = settings.Value.GetMovesSprite(type);
		trail.Play();
	}

	public void Glow() {
		container.gameObject.SetActive(false);
		
		emitter.Play();
		sparks.Play();
	}

	public void OnGetFromObjectPool() {
	}

	/// <summary>
	/// Stops all three particle systems, clears the trail renderer and reactivates the container.
	/// This undoes Glow, so the next use starts as it did after Init.
	/// </summary>
	public void OnPutIntoObjectPool() {
		emitter.Stop();
		sparks.Stop();
		trail.Stop();
		trailRenderer.Clear();
		container.gameObject.SetActive(true);
	}

}
}
