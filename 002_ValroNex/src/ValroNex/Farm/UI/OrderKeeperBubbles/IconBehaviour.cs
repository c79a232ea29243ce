/*
 * Exposes an icon type set in the inspector and reads or writes the sprite of the Image on the
 * same object. That Image is looked up on first access and then cached.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI.OrderKeeperBubbles
{
	public class IconBehaviour : BaseMonoBehaviour, Icon
	{
		[SerializeField]
		[EnumFlag]
		private IconType type;

		public IconType Type
		{
			get { return type; }
		}

		private Image image;

		public Sprite Sprite
		{
			get
			{
				// The lookup happens lazily, so the property works even before Awake.
				if (image == null)
				{
					image = GetComponent<Image>();
				}

				return image.sprite;
			}
			set
			{
				if (image == null)
				{
					image = GetComponent<Image>();
				}

				image.sprite = value;
			}
		}
	}
}
