/*
 * Builds the click area of a building: a flat trigger box sized from the grid mask of the parent
 * BuildingGraphics. It also adds a BuildingInputReader of the Building type if there is none.
 */
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
    public class BuildingCollider : BaseMonoBehaviour
    {
        public void GenerateCollider()
        {
            var collider = GetComponent<BoxCollider>();
            if (collider == null)
            {
                collider = gameObject.AddComponent<BoxCollider>();
            }
            
            var graphics = GetComponentInParent<BuildingGraphics>();
            // Counter-rotates against the graphics so the box stays aligned with the grid when the
            // model is turned. A BuildingGraphics must exist on this object or a parent.
            this.transform.localEulerAngles = -graphics.transform.localEulerAngles;
            var gridMask = graphics.GridMask;
            Vector2 gridSize = gridMask.maskSize.AsVector2;
            // Example: a mask size of (2, 3) gives size (10, 0.5, 15) and centre (5, 0.25, 7.5),
            // so the box starts at this transform and grows along the positive axes.
            collider.size = new Vector3(gridSize.x, 0.1f, gridSize.y) * 5f;
            collider.center = collider.size / 2;
            collider.isTrigger = true;
        }

        public void AddInputReader()
        {
            var inputReader = GetComponent<BuildingInputReader>();
            if (inputReader == null)
            {
                var reader = gameObject.AddComponent<BuildingInputReader>();
                // An existing reader keeps whatever type it already has.
                reader.SetDefaultType();
            }
        }
    }
}
