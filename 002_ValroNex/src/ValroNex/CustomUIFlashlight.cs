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
            vh.AddVert(new Vector3(0, 0), color, new Vector2(sprite.textureRect.xMin, sprite.textureRect.yMin));
            vh.AddVert(new Vector3(0, 100), color, new Vector2(sprite.textureRect.xMin, sprite.textureRect.yMax));
            vh.AddVert(new Vector3(100, 100), color, new Vector2(sprite.textureRect.xMax, sprite.textureRect.yMax));
            vh.AddVert(new Vector3(100, 0), color, new Vector2(sprite.textureRect.xMax, sprite.textureRect.yMin));
 
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(0, 2, 3);
        }
    }
}
