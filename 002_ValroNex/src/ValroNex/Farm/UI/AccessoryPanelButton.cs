/*
 * One accessory slot: it binds a click handler and icon, shows a selected look (selection and
 * outline objects, a tint, and a button shrunk to 93% scale), and shows or hides its info overlay
 * by alpha.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI
{
	public class AccessoryPanelButton : BaseMonoBehaviour
	{
		[GetComponent(ComponentLocation.Children, ChildName = "Button")]
		protected Button button;

		/// <summary>
		/// The Image used for tinting comes from the same "Button" child as the Button.
		/// </summary>
		[GetComponent(ComponentLocation.Children, ChildName = "Button")]
		protected Image back;

		[GetComponent(ComponentLocation.Children, ChildName = "AccesoryIcon")]
		protected Image accessoryIcon;

		[GetComponent(ComponentLocation.Children, ChildName = "Outline")]
		protected Image outline;

		[GetComponent(ComponentLocation.Children, ChildName = "Selection")]
		protected Image selection;

		[GetComponent(ComponentLocation.Children, ChildName = "Info")]
		protected CanvasGroup additionaInfoCanvasGroup;

		[SerializeField]
		private Color selectedColor = new Color32(255, 210, 75, 255);

		public void Init(Action onClick, Sprite sprite)
		{
			// Init can run before the fields are filled; a null button triggers resolving them
			// here.
			if (button == null)
			{
				ResolveComponents();
			}

			// Clearing first means repeated Init calls keep only the latest handler.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => { onClick(); });

			// The Image is disabled when there is no sprite, so an empty slot shows no icon.
			accessoryIcon.enabled = sprite != null;
			accessoryIcon.sprite = sprite;
		}

		public void ShowSelection(bool show)
		{
			selection.gameObject.SetActive(show);
			outline.gameObject.SetActive(show);

			back.color = !show ? new Color(255, 255, 255) : selectedColor;
			button.transform.localScale = !show ? Vector3.one : Vector3.one * 0.93f;
		}

		public void ShowAdditionalInfo(bool show)
		{
			additionaInfoCanvasGroup.alpha = !show ? 0 : 1;
		}
	}
}
