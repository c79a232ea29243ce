/*
 * Sprite lookup for teleport entrances and exits, each chosen by a Direction.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using ValroNex.Match3.FieldMechanics.Teleports;

namespace ValroNex.Match3.Settings.Graphics
{
	public interface TeleportViewSettings
	{
		Sprite GetEntranceSprite(Direction direction);
		Sprite GetExitSprite(Direction direction);
	}
}
