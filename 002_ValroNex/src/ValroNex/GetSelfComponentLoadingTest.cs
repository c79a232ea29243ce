/*
 * Load test for component lookup on the object itself. Awake creates one GameObject carrying
 * FillingObject, Image, Button and Camera, and each Update calls Fill, and through it BuildUp,
 * 1000 times.
 */
using UnityEngine;

namespace ValroNex
{
    public class GetSelfComponentLoadingTest : BaseMonoBehaviour
    {
        private FillingObject fillingObject;

        private void Awake()
        {
            // All four components share one GameObject, matching the Self location on every field.
            fillingObject = new GameObject("name", typeof(FillingObject), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button), typeof(Camera)).GetComponent<FillingObject>();
        }

        private void Update()
        {
            for (var i = 0; i < 1000; ++i)
            {
                fillingObject.Fill();
            }
        }

        public class FillingObject : BaseMonoBehaviour
        {
            [GetComponent(ComponentLocation.Self)]
            protected UnityEngine.UI.Image object1;
            [GetComponent(ComponentLocation.Self)]
            protected UnityEngine.UI.Button object2;
            [GetComponent(ComponentLocation.Self)]
            protected Camera object3;

            public void Fill()
            {
                BuildUp();
            }
        }
    }
}
