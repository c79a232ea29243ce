/*
 * Load test for attribute-driven component lookup. Awake builds a parent holding FillingObject,
 * with three children carrying an Image, a Button and a Camera. Each Update then calls Fill, and
 * through it BuildUp, 1000 times on that one instance.
 */
using UnityEngine;

namespace ValroNex
{
    public class GetComponentInChildrenLoadingTest : BaseMonoBehaviour
    {
        private FillingObject fillingObject;

        private void Awake()
        {
            var type1 = new GameObject("name", typeof(FillingObject));
            var type2 = new GameObject("Image", typeof(UnityEngine.UI.Image));
            var type3 = new GameObject("Button", typeof(UnityEngine.UI.Button));
            var type4 = new GameObject("Camera", typeof(Camera));
            // Parenting places the three components below FillingObject, matching the Children
            // location set on its fields.
            type2.transform.SetParent(type1.transform);
            type3.transform.SetParent(type1.transform);
            type4.transform.SetParent(type1.transform);
            fillingObject = type1.transform.GetComponent<FillingObject>();
        }

        private void Update()
        {
            for(var i=0;i<1000;++i)
            {
                fillingObject.Fill();
            }
        }

        public class FillingObject : BaseMonoBehaviour
        {
            /// <summary>
            /// Each field passes Self to the attribute constructor and sets the Location property
            /// to Children.
            /// </summary>
            [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children)]
            protected UnityEngine.UI.Image object1;
            [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children)]
            protected UnityEngine.UI.Button object2;
            [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children)]
            protected Camera object3;

            public void Fill()
            {
                BuildUp();
            }
        }
    }
}
