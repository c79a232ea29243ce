/*
 * Shows one end of a teleport. The serialized isEntrance flag picks entrance or exit sprites from
 * the injected view settings. The sprite is then turned about the Z axis by the same direction
 * angles the spawn view uses.
 */
namespace ValroNex.Match3.View
{
	using UnityEngine;
	using Settings.Graphics;
	using Discord;

	public class TeleportBehaviour : BaseMonoBehaviour, Teleport
	{
		[SerializeField]
		private bool isEntrance;
		[SerializeField]
		private SpriteRenderer spriteRenderer;

		[UnityDI.Dependency]
		private Reference<TeleportViewSettings> settings;

		private void Awake()
		{
			BuildUp();
		}

		public void Initialize(Direction direction)
		{
			spriteRenderer.sprite = GetSpriteFromSettings(direction);
			spriteRenderer.transform.rotation = Quaternion.Euler(GetRotation(direction));
		}

		private Sprite GetSpriteFromSettings(Direction direction)
		{
			return isEntrance ? settings.Value.GetEntranceSprite(direction) : settings.Value.GetExitSprite(direction);
		}

		private Vector3 GetRotation(Direction direction)
		{
			// Down, and any direction not listed, keeps angle 0.
			float angle = 0;
			switch (direction)
			{
				case Direction.Up:
					angle = 180;
					break;
				case Direction.Left:
					angle = 270;
					break;
				case Direction.Right:
					angle = 90;
					break;
			}
			return new Vector3(0, 0, angle);
		}
	}
}
