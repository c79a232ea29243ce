/*
 * Project-level injectable asset that provides teleport entrance and exit sprites, looked up from
 * per-direction entry arrays set in the inspector.
 */
using System.Linq;

using UnityEngine;

using Discord;

namespace ValroNex.Match3.Settings.Graphics {
	[CreateAssetMenu(fileName = "TeleportSettings", menuName = "ValroNex/Match3/ViewTeleportSettings", order = 0)]
	[InjectableAsset(InjectableScope.Project, "View/TeleportSettings", AssetBundle = "match3/base", BaseType = typeof(TeleportViewSettings))]
	public class TeleportSettingsImplementation : BaseScriptableObject, TeleportViewSettings {

		[SerializeField, OneLineProperty]
		private Entry[] entrance;

		[SerializeField, OneLineProperty]
		private Entry[] exit;

		/// <summary>
		/// The array must contain an entry for Direction.Down, otherwise First throws
		/// InvalidOperationException.
		/// </summary>
		public Sprite GetEntranceSprite(Direction direction) {
			return entrance.First(x => x.direction == Direction.Down).sprite;
		}

		public Sprite GetExitSprite(Direction direction) {
			return exit.First(x => x.direction == Direction.Down).sprite;
		}

		/// <summary>
		/// Pairs a direction with its sprite; these arrays are edited as one-line properties.
		/// </summary>
		[System.Serializable]
		public struct Entry {

			[SerializeField]
			public Direction direction;

			[SerializeField]
			public Sprite sprite;

		}

	}

}
