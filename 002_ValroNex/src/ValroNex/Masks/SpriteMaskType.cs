/*
 * Five ways a sprite relates to masking: plain, ignoring depth, mask shown, mask hidden, or
 * default.
 */
namespace ValroNex.Masks
{
	public enum SpriteMaskType
	{
		Sprite,
		SpriteIgnoreDepth,
		MaskShow,
		MaskNotShow,
		DefaultSprite
	}
}
