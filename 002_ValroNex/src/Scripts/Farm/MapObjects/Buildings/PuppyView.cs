/*
 * Animates one puppy and plays its sounds. Awake fills injected fields and builds a sound table
 * keyed by state hash, using the puppy's number. RunIn spawns an emerge effect, places the puppy
 * at the start marker and tweens it to the end marker. Entering StaticBlend picks a random idle,
 * and each entered state may play a sound. The happy flip temporarily moves the mesh to the "2dUI"
 * sorting layer, and leaving StaticFlip returns it to "Default".
 */
using DG.Tweening;
using ValroNex.Audio;
using ValroNex.FX;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;
using ValroNex.Farm.Settings;

namespace ValroNex.Farm.MapObjects.Buildings
{
	public class PuppyView : BaseMonoBehaviour, StateReporter.IStateExitHandler, StateReporter.IStateEnterHandler
	{
		private enum Mode
		{
			RunningIn,
			Static,
			Shop
		}

		public GameObject startRunningInPosition;

		public GameObject endRunningInPosition;

		[GetComponent(ComponentLocation.Self)]
		protected Animator animator;

		[GetComponentInChildren]
		protected SkinnedMeshRenderer meshRenderer;

		[DependencyAttribute]
		protected ParticlesDB particlesDB;

		[DependencyAttribute]
		protected AudioManager audioManager;

		private Mode currentMode = Mode.Static;

		/// <summary>
		/// Set in the inspector and built into the sound keys; for example, 2 gives
		/// "farm_puppy_2_flip".
		/// </summary>
		[SerializeField]
		protected int number = 1;

		private Dictionary<int, string> sfxAnimations;

		/// <summary>
		/// The sound table is built here, so it exists before any state callback looks it up.
		/// </summary>
		public void Awake()
		{
			BuildUp();
			SetSfx();
		}

		private void SetSfx()
		{
			sfxAnimations = new Dictionary<int, string>
			{
				{
					Animator.StringToHash("StaticFlip"),
					"farm_puppy_" + number + "_shopflip"
				},
				{
					Animator.StringToHash("Action"),
					"farm_puppy_" + number + "_shopaction"
				},
				{
					Animator.StringToHash("Flip"),
					"farm_puppy_" + number + "_flip"
				}
			};
		}

		public void RunIn()
		{
			currentMode = Mode.RunningIn;
			animator.Play("Run");
			GameObject gameObject = Instantiate(particlesDB.elements.Find((ParticlesDB.Element x) => x.key.Equals("puppy_emerge")).prefab, null);
			gameObject.transform.position = startRunningInPosition.transform.position;
			base.transform.position = startRunningInPosition.transform.position;
			base.transform.rotation = endRunningInPosition.transform.rotation;
			// The move lasts 1 second; RunEnded is triggered at 0.7 seconds, while the puppy is
			// still moving.
			Sequence sequence = DOTween.Sequence();
			sequence.Append(base.transform.DOMove(endRunningInPosition.transform.position, 1f));
			DoAfterDelay(0.7f, delegate
			{
				animator.SetTrigger("RunEnded");
			});
		}

		public void SwitchToStatic()
		{
			currentMode = Mode.Static;
			StartRandomStaticAnimation();
		}

		public void OnStateExited(int nameHash)
		{
			if (Animator.StringToHash("StaticFlip") == nameHash)
			{
				SetSortingHackActive(enabled: false);
			}
		}

		private void StartRandomStaticAnimation()
		{
			// The integer Random.Range(1, 3) gives 1 or 2, so only Static1 or Static2 is played.
			int staticIndex = UnityEngine.Random.Range(1, 3);
			animator.Play($"Static{staticIndex}");
		}

		public void OnStateEntered(int nameHash)
		{
			if (Animator.StringToHash("StaticBlend") == nameHash)
			{
				SwitchToStatic();
			}
			CheckAnimationSfx(nameHash);
		}

		internal void PlayHappyAnimation()
		{
			// The sorting layer is switched before the flip starts and restored in OnStateExited
			// when StaticFlip ends.
			SetSortingHackActive(enabled: true);
			animator.Play("StaticFlip");
		}

		public void PlayClickAnimation()
		{
			animator.SetTrigger("Action");
		}

		public void SetShopModeEnabled(bool enabled)
		{
		}

		private void SetSortingHackActive(bool enabled)
		{
			meshRenderer.sortingLayerName = ((!enabled) ? "Default" : "2dUI");
		}

		private void CheckAnimationSfx(int nameHash)
		{
			if (sfxAnimations.ContainsKey(nameHash))
			{
				// Every mapped clip is stopped first, so only one of this puppy's clips plays at a
				// time.
				StopAllSounds();
				audioManager.PlaySound(sfxAnimations[nameHash], false, base.gameObject);
			}
		}

		private void StopAllSounds()
		{
			foreach (string sound in sfxAnimations.Values.ToList())
			{
				audioManager.StopSound(sound, null);
			}
		}
	}
}
