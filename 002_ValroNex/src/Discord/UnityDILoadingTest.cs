/*
 * Load test for dependency injection. Each frame it creates a GameObject holding FillingObject,
 * passes that instance to Core.BuildUp 1000 times, then destroys it.
 */
using UnityEngine;

namespace Discord
{
    public class UnityDILoadingTest : DiscordBehaviour
    {
        private void Update()
        {
            var instance = new GameObject("name", typeof(FillingObject)).GetComponent<FillingObject>();
            for (var i = 0; i < 1000; ++i)
            {
                Core.BuildUp(instance);
            }
            // Destroy is deferred to the end of the frame, so each Update creates exactly one new
            // object before removing it.
            UnityEngine.Object.Destroy(instance.gameObject);
        }

        /// <summary>
        /// Marked with Unique scope; FillingObject declares three Dependency fields of this type.
        /// </summary>
        [InjectableObject(InjectableScope.Unique)]
        public class InjectingObject
        {
            public int a = 2;
            public string[] b = { "123", "312" };
            public System.Collections.Generic.List<string> c = new System.Collections.Generic.List<string>();
        }

        public class FillingObject : DiscordBehaviour
        {
            [UnityDI.Dependency]
            protected InjectingObject object1;
            [UnityDI.Dependency]
            protected InjectingObject object2;
            [UnityDI.Dependency]
            protected InjectingObject object3;
        }
    }

}
