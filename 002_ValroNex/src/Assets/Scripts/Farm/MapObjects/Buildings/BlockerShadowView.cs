/*
 * Tints every material on the MeshRenderers under this object with one colour, skipping only the
 * renderer on the shadow object itself.
 */
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
    public class BlockerShadowView : BaseMonoBehaviour
    {
        [SerializeField] protected GameObject shadow;
        [SerializeField] protected Color color;

        public void ChangeObjectsColor()
        {
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            foreach (var mr in renderers)
            {
                if (mr.gameObject != shadow)
                {
                    // sharedMaterials are the material assets, so the tint also reaches every
                    // other renderer that uses them.
                    Material[] materials = mr.sharedMaterials;
                    foreach (var material in materials)
                    {
                        material.color = color;
                    }
                }
            }
        }
    }
}
