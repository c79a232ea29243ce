/*
 * Serialized pair linking a wheel element type to the sprite shown for it in the graphic settings.
 */
namespace ValroNex.Match3.WheelFortune.Info
{
	using UnityEngine;
	
	[System.Serializable]
	public class WheelFortuneElement
	{
		[SerializeField]
		private WheelFortuneElementType type;

		[SerializeField]
		private Sprite sprite;

		public WheelFortuneElementType Type {
			get {
				return type;
			}
		}

		public Sprite Sprite {
			get {
				return sprite;
			}
		}
	}
}
