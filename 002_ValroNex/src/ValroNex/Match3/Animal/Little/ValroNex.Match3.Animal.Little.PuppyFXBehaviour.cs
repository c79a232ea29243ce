/*
 * Pooled one-shot particle effect. Awake collects every child ParticleSystem, and PlayAt moves the
 * object and plays them all. When a callback is given, it runs after the first emitter's main
 * duration through DoAfterDelay. Returning the object to the pool stops all emitters.
 */
using ValroNex.GameObjectPooling;

using System;

using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public class PuppyFXBehaviour : BaseMonoBehaviour, PuppyFX, PooledObject
	{
		private ParticleSystem[] emitters;

		public GameObject gameobject => gameObject;

		private void Awake()
		{
			emitters = GetComponentsInChildren<ParticleSystem>();
		}

		private void Play()
		{
			for (int i = 0; i < emitters.Length; i++)
			{
				emitters[i].Play();
			}
		}

		private void Stop()
		{
			for (int i = 0; i < emitters.Length; i++)
			{
				emitters[i].Stop();
			}
		}

		public void PlayAt(Vector3 position, Action someAction = null)
		{
			CachedTransform.position = position;
			Play();

			if (someAction != null)
			{
				Cooldown(someAction);
			}
		}

		private void Cooldown(Action someAction)
		{
			// The delay comes from emitters[0] alone, so this needs at least one child
			// ParticleSystem.
			DoAfterDelay(emitters[0].main.duration, someAction);
		}

		public void OnGetFromObjectPool()
		{
		}

		public void OnPutIntoObjectPool()
		{
			Stop();
		}

		/// <summary>
		/// Keeps y and z, and replaces x with the world x of the main camera's left viewport edge
		/// (isRight false) or right edge.
		/// </summary>
		private Vector3 ClampToScreen(Vector3 position, bool isRight)
		{
			var sizeCorrection = isRight ? 1 : 0;
			position.x = Camera.main.ViewportToWorldPoint(Vector3.right * sizeCorrection).x;

			return position;
		}
	}
}
