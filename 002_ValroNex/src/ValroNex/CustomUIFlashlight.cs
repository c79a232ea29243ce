/*
 * Draws a single textured quad spanning local units 0 to 100 on both axes, mapped onto the
 * sprite's rectangle within its texture, and draws nothing when no sprite is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex
{
    [ExecuteInEditMode]
    public class CustomUIFlashlight : Graphic
    {
        [SerializeField] private Sprite sprite;
        [SerializeField] private Rect centerRect;

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (sprite == null)
                return;
            Vector2 texSize = new Vector2(sprite.texture.width, sprite.texture.height);
            // UVs are pixel coordinates divided by texture size, so xMin 64 on a 256-wide texture
            // gives u = 0.25.
            vh.AddVert(new Vector3(0, 0), color, new Vector2(sprite.textureRect.xMin / texSize.x, sprite.textureRect.yMin / texSize.y));
            vh.AddVert(new Vector3(0, 100), color, new Vector2(sprite.textureRect.xMin / texSize.x, sprite.textureRect.yMax / texSize.y));
            vh.AddVert(new Vector3(100, 100), color, new Vector2(sprite.textureRect.xMax / texSize.x, sprite.textureRect.yMax / texSize.y));
            vh.AddVert(new Vector3(100, 0), color, new Vector2(sprite.textureRect.xMax / texSize.x, sprite.textureRect.yMin / texSize.y));
 
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(0, 2, 3);
        }
    }
}
