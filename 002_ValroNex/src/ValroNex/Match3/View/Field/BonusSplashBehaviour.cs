/*
 * Pooled bonus splash effect. Initialize tints every stripe with the bonus's effect color from the
 * chip settings, Cast plays all particle emitters, and returning the object to the pool stops
 * them. Awake runs BuildUp so the settings are injected before Initialize reads them.
 */
using Discord;
using ValroNex.GameObjectPooling;
using ValroNex.Match3.Settings.Graphics;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.View.Field {

public class BonusSplashBehaviour : BaseMonoBehaviour, BonusSplash, PooledObject {

	[Dependency]
	protected Reference<ChipSettings> settings;

	[SerializeField]
	private SpriteRenderer[] stripes;

	[SerializeField]
	private ParticleSystem[] emitters;

	public GameObject GameObject { get { return gameObject; } }

	public void Awake() {
		BuildUp();
	}

	public void Initialize(BaseChip bonus) {
		for (int i = 0; i < stripes.Length; i++) {
			stripes[i].color = settings.Value.GetBonusFxColor(bonus.Type);
		}
	}

	public void Cast(float duration) {
		for (int i = 0; i < emitters.Length; i++) {
			emitters[i].Play();
		}
	}

	public void OnGetFromObjectPool() {
	}

	public void OnPutIntoObjectPool() {
		for (int i = 0; i < emitters.Length; i++) {
			emitters[i].Stop();
		}
	}
}
}
