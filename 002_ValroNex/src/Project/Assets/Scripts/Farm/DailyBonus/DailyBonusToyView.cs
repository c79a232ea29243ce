/*
 * Plays a toy's throw animations. SetSpawnTransform places the toy at the dog, and StartThrow sets
 * the Animator's Index and Throw trigger and stores a finish callback. StateReporter callbacks
 * then clear Index when the Blend state is entered, and run the callback and show the shadow again
 * when a throw state exits.
 */
using Discord;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace ValroNex.Farm.DailyBonus
{
	public class DailyBonusToyView : BaseMonoBehaviour, StateReporter.IStateEnterHandler, StateReporter.IStateExitHandler
	{
		[GetComponentInChildren]
		private Animator animator;
		[SerializeField]
		private GameObject interactionObject;
		public GameObject InteractionObject { get { return interactionObject; } }
		[SerializeField]
		private GameObject shadow;
		[SerializeField]
		private Vector3 spawnOffset = new Vector3(-1.95f, -2.48f, -1.143f);
		private Vector3 startPosition;
		private int blendStateHash;
		private List<int> throwStateHashes = new List<int>();
		private Action onThrowFinish;

		private void Awake()
		{
			BuildUp();

			blendStateHash = Animator.StringToHash("Blend");
			// Hashes Throw1 to Throw3; leaving any of these states ends a throw.
			for (int i = 1; i < 4; i++)
			{
				throwStateHashes.Add(Animator.StringToHash("Throw" + i));
			}
		}

		public void SetSpawnTransform(GameObject dog)
		{
			startPosition = dog.transform.position;
			transform.position = startPosition;
			transform.rotation = dog.transform.rotation;
			// Copies the world scale into the local scale. The two match only when the toy's
			// parent is unscaled.
			transform.localScale = dog.transform.lossyScale;
		}

		/// <summary>
		/// Hides the shadow and completes at once, with no movement. The shadow stays hidden until
		/// a throw state exits.
		/// </summary>
		public void StartMoveToThrow(Action onComplete)
		{
			shadow.SetActive(false);
			onComplete();
		}

		public void StartThrow(int index, Action onFinish)
		{
			// Only one callback is held, so calling StartThrow again replaces the pending one.
			onThrowFinish = onFinish;
			animator.SetInteger("Index", index);
			animator.SetTrigger("Throw");
		}

		public void OnStateEntered(int nameHash)
		{
			if (nameHash == blendStateHash)
			{
				animator.SetInteger("Index", 0);
			}
		}

		public void OnStateExited(int nameHash)
		{
			if (throwStateHashes.Contains(nameHash))
			{
				onThrowFinish();
				shadow.SetActive(true);
			}
		}
	}
}
