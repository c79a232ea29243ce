/*
 * Feeder building view. On activation it reads whether the skin is black, creates one feeder
 * bubble popup and registers it with the popup overlay, and randomizes the idle cycle offset. A
 * click runs the base action and, once the saga has reached the barn unlock level, centers the
 * camera on the feeder and then shows the bubble with this view as its owner. State exits are
 * overridden to do nothing.
 */
using DG.Tweening;
using Discord;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Info;
using ValroNex.Farm.Settings;
using ValroNex.GameObjectPooling;
using ValroNex.Saga;
using ValroNex.UI;
using System;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
	public class FeederView : BuildingView
	{
		[SerializeField]
		private GameObject[] FoodPrefabs;

		[SerializeField]
		protected GameObject feederBubblePrefab;

		[DependencyAttribute]
		protected Reference<CameraController> cameraController;

		[DependencyAttribute]
		protected Reference<PopupOverlay> popupOverlay;

		[DependencyAttribute]
		protected FarmSettings farmSettings;

		[DependencyAttribute]
		protected SagaInfo saga;

		private FeederBubble feederBubble;

		private bool isBlack;

		public override void OnStateExited(int stateHash)
		{
		}

		public override void Activate(BuildingController buildingInfo)
		{
			base.Activate(buildingInfo);
			// True only for the skin "black" in any letter case; a null skin gives false.
			isBlack = (Info.Skin != null && Info.Skin.ToLower().Equals("black"));
			// Created without a parent, once per Activate call.
			GameObject gameObject = Instantiate(feederBubblePrefab, null);
			feederBubble = gameObject.GetComponent<FeederBubble>();
			popupOverlay.Value.AddPopup(gameObject);
			if ((bool)Graphics.Animator)
			{
				Graphics.Animator.SetFloat("StaticCycleOffset", UnityEngine.Random.Range(0f, 1f));
			}
		}

		/// <summary>
		/// Each run clears all coroutines and schedules itself again after 4 to 8 seconds, so only
		/// one chain of Static1 replays exists.
		/// </summary>
		private void PlayStatic()
		{
			StopAllCoroutines();
			StartCoroutine(DoSomethingAfterDelay(UnityEngine.Random.Range(4f, 8f), delegate
			{
				if ((bool)Graphics.Animator)
				{
					Graphics.Animator.Play("Static1");
				}
				PlayStatic();
			}));
		}

		public override void PlayClickAction(System.Action onComplete = null, System.Action onStart = null)
		{
			base.PlayClickAction(onComplete, onStart);
			// Below the unlock level, only the base click action runs.
			if (farmSettings.BarnUnlockLevel <= saga.ProceedLevel)
			{
				cameraController.Value.CenterCamera(Graphics.CenteringPoint, delegate
				{
					feederBubble.Show(null);
					feederBubble.Owner = this;
				}, true, 1f);
				if ((bool)Graphics.Animator)
				{
					Graphics.Animator.SetFloat("StaticCycleOffset", UnityEngine.Random.Range(0f, 1f));
				}
			}
		}
	}
}
