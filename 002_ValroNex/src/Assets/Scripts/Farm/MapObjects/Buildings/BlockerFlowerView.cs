/*
 * While this component is enabled, a scene object found by name is shown with a shadow material.
 * When the parent BuildingBlockerView starts unlocking its area, the object fades toward the plain
 * material's colour. The StartUnlockArea subscription follows enable and disable, and disabling
 * puts the plain material back at once.
 */
using DG.Tweening;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
    public class BlockerFlowerView : BaseMonoBehaviour
    {
        [SerializeField] private string blockerFlowerName;
        [SerializeField] private Material shadowMaterial;
        [SerializeField] private Material simpleMaterial;
        
        private BuildingBlockerView blockerView;
        private MeshRenderer blockerFlower;
        
        private void Start()
        {
            // OnEnable runs before Start, so on the first enable blockerView is still null and the
            // event is subscribed here. Later re-enables subscribe in OnEnable.
            blockerView = GetComponentInParent<BuildingBlockerView>();
            if (blockerView == null)
            {
                return;
            }
            blockerView.StartUnlockArea += OnStartUnlockArea;
        }

        private void OnEnable()
        {
            if (blockerView != null)
            {
                blockerView.StartUnlockArea += OnStartUnlockArea;
            }

            // GameObject.Find searches the whole scene and only finds active objects. If nothing
            // matches, the renderer found on an earlier enable is kept.
            var blockerFlower = GameObject.Find(blockerFlowerName);
            if (blockerFlower == null)
            {
                return;
            }

            this.blockerFlower = blockerFlower.GetComponent<MeshRenderer>();
            this.blockerFlower.material = shadowMaterial;
        }
        
        private void OnDisable()
        {
            if (blockerView != null)
            {
                blockerView.StartUnlockArea -= OnStartUnlockArea;
            }

            if (blockerFlower == null)
            {
                return;
            }

            blockerFlower.material = simpleMaterial;
        }
        
        public void OnStartUnlockArea()
        {
            if (blockerFlower == null)
            {
                return;
            }

            // After 0.5 s the colour tweens over 1 s on the renderer's own material instance, so
            // the simpleMaterial asset is not changed.
            DoAfterDelay(0.5f, () =>
            {
                blockerFlower.material.DOColor(simpleMaterial.color, 1f);
            });
        }
    }
}
