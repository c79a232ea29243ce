/*
 * Shows one speech bubble at a time over an order keeper: a plain text, a single icon, or a goal
 * bubble picked at random from the suitable children of goalBubbles. Every show method first hides
 * every variant, so only the newly chosen one stays active. The three show methods are registered
 * as named command handlers in Awake and unregistered in OnDestroy. The goal bubbles are collected
 * once in Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Opencoding.CommandHandlerSystem;
using Opencoding.Shared.Injection.Attributes;
using ValroNex.Extensions;

namespace ValroNex.Farm.UI.OrderKeeperBubbles
{
	public class OrderKeeperBubbleBehaviour : BaseMonoBehaviour, OrderKeeperBubble
	{
		[SerializeField]
		private GameObject simpleText;

		[SerializeField]
		private GameObject simpleIcon;

		[Space]
		[SerializeField]
		private GameObject goalBubbleBackground;

		[SerializeField]
		private Transform goalBubbles;

		private List<Bubble> bubbles;

		private void Awake()
		{
			BuildUp();
			// Inactive children are included because goal bubbles stay hidden until one is shown.
			bubbles = goalBubbles.GetComponentsInChildren<Bubble>(true).ToList();

			CommandHandlers.RegisterCommandHandlers(this);
		}

		private void OnDestroy()
		{
			CommandHandlers.UnregisterCommandHandlers(this);
		}

		[CommandHandler(Name = "TextBubble")]
		public void ShowSimpleText(string text = "asdg;jasgjasfg jasfg uashfgiuahs ")
		{
			HideAll();

			simpleText.SetActive(true);
			simpleText.GetComponentInChildren<Text>().text = text;
		}

		[CommandHandler(Name = "IconBubble")]
		public void ShowSimpleIcon(Sprite icon = null)
		{
			HideAll();

			simpleIcon.SetActive(true);
			GetComponentInChildren<Image>(simpleIcon, "Icon").sprite = icon;
		}

		[CommandHandler(Name = "GoalBubble")]
		public void ShowRandomGoalsBasedMessage()
		{
			HideAll();

			// The random pick is made only among bubbles that report themselves suitable.
			var availableBubbles = bubbles.FindAll(x => x.IsSuitable());
			var bubble = availableBubbles.Random();

			ShowGoalsBasedBubble(bubble);
		}

		private void ShowGoalsBasedBubble(Bubble bubble)
		{
			// The bubble is prepared before it is activated, and its background is turned on along
			// with it.
			bubble.PrepareToShow();

			bubble.GameObject.SetActive(true);
			goalBubbleBackground.SetActive(true);
		}

		private void HideAll()
		{
			simpleText.SetActive(false);
			simpleIcon.SetActive(false);
			goalBubbleBackground.SetActive(false);

			// Every goal bubble is deactivated, whatever its suitability.
			bubbles.ForEach(x => x.GameObject.SetActive(false));
		}

		/// <summary>
		/// The explicit interface member returns this component's own GameObject.
		/// </summary>
		GameObject OrderKeeperBubble.gameObject
		{
			get { return gameObject; }
		}
	}
}
