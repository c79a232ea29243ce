/*
 * Holds the scene line that list drags must cross, registering itself as the static instance in
 * Start. It converts its world position to screen space through the CameraController's camera.
 */
using UnityEngine;
using ValroNex.Farm.Camera;

namespace ValroNex.Farm.UI
{
    public class ShopPlaceLine : MonoBehaviour
    {
        public static ShopPlaceLine Instance {get; set;}

        void Start () {
            Instance = this;
        }

        public Vector3 GetExitPoint()
        {
            var cameraController = GameObject.FindObjectOfType<CameraController>();
            UnityEngine.Camera cam = cameraController.GetComponent<UnityEngine.Camera>();

            return cam.WorldToScreenPoint(transform.position);
        }
    }
}
