/*
 * Plays and stops a set of particle emitters for a color bomb splash.
 */
using System;
using UnityEngine;

namespace ValroNex.Match3.View.Field {
public class ColorBombSplashBehaviour : BaseMonoBehaviour, ColorBombSplashObject {

	[SerializeField]
	private ParticleSystem[] emitters;

	public GameObject GameObject { get { return gameObject; } }

	public void Play(float duration) {
		for (int i = 0; i < emitters.Length; i++) {
			emitters[i].Play();
		}
	}

	public void Stop(Action action) {
		for (int i = 0; i < emitters.Length; i++) {
			emitters[i].Stop();
		}

		// The action is handed to DoAfterDelay with 5, so it runs later rather than as soon as the
		// emitters stop.
		DoAfterDelay(5, action);
	}
}
}
