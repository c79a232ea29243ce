/*
 * Runs the reward box window shown after an order. Initialize picks one of two layout blocks,
 * spawns one reward item per resource pair into that block's icon slots, sets the total diamond
 * text and opens the box at once. Show starts the dog greeting, endless balloon sway tweens and
 * confetti. Animator state exits, reported through StateReporter, open the box when BoxStatic ends
 * and enable the Back group when BoxOpen ends. Close applies every item at the Submit button
 * position before closing, and Reset destroys the items and rebinds the animator so the window can
 * be filled again.
 */
using DG.Tweening;
using ValroNex.Common;
using ValroNex.Farm;
using ValroNex.Farm.Settings;
using ValroNex.Saga;
using ValroNex.UI;
using ValroNex.Wishes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValroNex.Rewards.UI
{
	[RequireComponent(typeof(Image))]
	[RequireComponent(typeof(Animator))]
	public class OrderReward : WindowBehaviour, StateReporter.IStateExitHandler, IPointerClickHandler
	{
		/// <summary>
		/// The value is used as an index into itemPrefab: Resource 0, Booster 1, Diamonds 2. The
		/// prefab array must follow this order.
		/// </summary>
		public enum Type
		{
			Resource,
			Booster,
			Diamonds
		}

		public class Data
		{
			public Type Type { get; set; }
			public Wishes.Rewards.Reward Reward { get; set; }
		}

		[SerializeField]
		private Transform itemContainer = null;
		[SerializeField]
		private GameObject[] itemPrefab = null;
		[SerializeField]
		private Text totalRewardText = null;
		[GetComponent(ComponentLocation.Self)]
		private Animator animator;

		[GetComponentInChildren(ChildName = "Back")]
		private CanvasGroup canvasGroup;

		[GetComponentInChildren(ChildName = "Submit")]
		private Button submit;

		/// <summary>
		/// Index 0 is used for single or Toolbox rewards, and index 1 for the rest.
		/// </summary>
		[SerializeField]
		private List<RewardBlock> rewardBlocks;

		[Dependency]
		protected Discord.Reference<DogUIPreview> dogUIPreview;
		[Dependency]
		protected FarmSettings farmSettings;
		[Dependency]
		protected SagaInfo sagaInfo;

		[HeaderAttribute("Balloons")]
		[SerializeField]
		private GameObject[] balloons = null;
		/// <summary>
		/// Holds one tweener per balloon, at the same index, so a later Show can stop the previous
		/// sway.
		/// </summary>
		private Tweener[] balloonTweeners;
		[SerializeField]
		private float rotationAngle;
		[SerializeField]
		private float minRotationTime;
		[SerializeField]
		private float maxRotationTime;

		[HeaderAttribute("Confetti")]
		[SerializeField]
		private ParticleSystem[] confettiEmitters = null;

		[GetComponentInChildren]
		private FacebookLevelPassingWindow facebookWindow;

		private RewardItem[] items;
		/// <summary>
		/// Guards OpenBox so the open trigger fires once between Resets.
		/// </summary>
		private bool boxIsOpened;
		/// <summary>
		/// Holds only Diamonds; the total text also adds ExtraDiamonds.
		/// </summary>
		private int coinsValue = 0;

		private static Action<RewardBlock> OnBlockInitialized;

		protected override void Awake()
		{
			base.Awake();
			BuildUp();
			InitBalloons();
		}

		public override void Close(Action onHide = default(Action))
		{
			// Each item is handed the Submit button's position; ResourceReward, for example,
			// reports its resource to the inventory from there.
			foreach (var item in items)
			{
				item.Apply(submit.transform.position);
			}

			dogUIPreview.Value.Deactivate();

			base.Close(onHide);
		}

		public override void Initialize(object obj)
		{
			var data = obj == null ? new Data() { Type = Type.Resource, Reward = null } : (Data)obj;

			rewardBlocks.ForEach(x => x.gameObject.SetActive(false));
			if (data.Reward == null)
			{
				items = new RewardItem[0];
				coinsValue = 0;
				totalRewardText.text = coinsValue.ToString();
				OpenBox();
				CheckShowPanelFB();
				return;
			}
			RewardBlock scheme;
			// Example: a reward with only one key uses block 0. A reward with two keys uses block
			// 1 unless one of them is Toolbox, in which case it uses block 0.
			if (data.Reward.Keys.Count == 1 || data.Reward.Keys.Contains(Resource.Toolbox))
			{
				scheme = rewardBlocks[0];
			}
			else
			{
				scheme = rewardBlocks[1];
			}
			scheme.gameObject.SetActive(true);
			scheme.SetRewards(data.Reward);
			// The i-th resource pair goes into the i-th icon slot of the chosen block.
			items = InitializeRewardItems(itemPrefab[(int)data.Type], scheme, data.Reward.ToResourcePairList().ToArray());
			coinsValue = data.Reward.Diamonds;
			// Example: Diamonds 100 and ExtraDiamonds 20 show "120".
			totalRewardText.text = (data.Reward.Diamonds + data.Reward.ExtraDiamonds).ToString();
			// The box is opened here rather than waiting for BoxStatic to exit; the flag turns
			// that later call into a no-op.
			OpenBox();

			CheckShowPanelFB();
		}

		private void CheckShowPanelFB()
		{
			facebookWindow.Show(false);
		}

		public override void Show()
		{
			base.Show();
			dogUIPreview.Value.ShowGreetingForcibly(DogUIPreview.GreetingAnimations.Random);
			WaveBalloons();
			PlayConfetti();
		}

		/// <summary>
		/// The Back group stays non-interactive until BoxOpen exits again. Rebind returns the
		/// animator to its default state for the next use.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;
			if (items != null)
			{
				foreach (var item in items)
				{
					item.Destroy();
				}
				items = null;
			}
			boxIsOpened = false;
			animator.Rebind();
		}

		public void OnStateExited(int nameHash)
		{
			// A state exit that is neither BoxStatic nor BoxOpen is ignored.
			if (nameHash == Animator.StringToHash("BoxStatic"))
			{
				OpenBox();
			}
			else if (nameHash == Animator.StringToHash("BoxOpen"))
			{
				SetInteractable();
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
		}

		private void OpenBox()
		{
			if (!boxIsOpened)
			{
				foreach (var item in items)
				{
				}
				// This trigger must exist in the window's animator controller.
				animator.SetTrigger("OpenBoxInstantly");
				boxIsOpened = true;
			}
		}

		private void SetInteractable()
		{
			canvasGroup.interactable = true;
			canvasGroup.blocksRaycasts = true;
		}

		public RewardItem[] InitializeRewardItems(GameObject prefab, RewardBlock rewardBlock, params object[] elements)
		{
			RewardItem[] items = new RewardItem[elements.Length];
			for (int i = 0; i < elements.Length; i++)
			{
				var targetItem = rewardBlock.GetRewardIcon(i);
				// When the block has no slot for index i, the item is parented to the window
				// itself.
				Transform targetTr = targetItem != default(Transform) ? targetItem : transform;
				RewardItem item = Instantiate<RewardItem>(prefab, targetTr);
				item.Initialize(elements[i]);
				items[i] = item;
				// Items start at alpha 0 and are invisible until their Show is called.
				item.Hide();
			}
			return items;
		}

		private void InitBalloons()
		{
			balloonTweeners = new Tweener[balloons.Length];
		}

		private void WaveBalloons()
		{
			for (int i = 0; i < balloons.Length; i++)
			{
				if (balloonTweeners[i] != null)
				{
					// Repeated Show calls would otherwise stack blendable rotations on the same
					// balloon.
					balloonTweeners[i].Complete();
					balloonTweeners[i].Kill(true);
				}

				// Example: with rotationAngle 10, each balloon sways to a random angle between -10
				// and 10 degrees about Z, over a random time between the min and max.
				float duration = UnityEngine.Random.Range(minRotationTime, maxRotationTime);
				float angle = UnityEngine.Random.Range(-rotationAngle, rotationAngle);
				var rotation = new Vector3(0, 0, angle);

				// With loops set to -1 and Yoyo, the sway goes back and forth until the tween is
				// killed.
				balloonTweeners[i] = balloons[i]
					.transform
					.DOBlendableRotateBy(rotation, duration)
					.SetLoops(-1, LoopType.Yoyo);
			}
		}

		private void PlayConfetti()
		{
			for (int i = 0; i < confettiEmitters.Length; i++)
			{
				confettiEmitters[i].Play();
			}
		}

		private void StopConfetti()
		{
			for (int i = 0; i < confettiEmitters.Length; i++)
			{
				confettiEmitters[i].Stop();
			}
		}
	}
}
