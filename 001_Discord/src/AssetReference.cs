/*
 * Resolves a Unity asset of type T for the container. CreateValue first tries Resources.Load by
 * path, then falls back to a bundle that Core.AssetBundleLoader reports as already loaded, and
 * finally passes the asset to Core.BuildUp. ResetValue clears the held value.
 */
using UnityDI;
using UnityEngine;

namespace Discord
{
    internal class AssetReference<T> : Reference<T> where T : Object
    {
        private readonly string path;
        private readonly string assetBundle;

        public AssetReference(string path, string assetBundle)
        {
            this.path = path;
            this.assetBundle = assetBundle;
        }

        protected override void ResetValue()
        {
            base.ResetValue();
            value = default(T);
        }

        protected override void CreateValue()
        {
            base.CreateValue();
            // Resources.Load returns null when nothing of type T exists at path, and that null is
            // what sends the lookup to the bundle.
            value = Resources.Load<T>(path);

            var loadFromBundle = false;
            if (value == null)
            {
                loadFromBundle = true;
                var bundleName = Core.AssetBundleLoader.FindLoadedBundle(assetBundle);
                // If no loaded bundle matches, value stays null and the check below fails with the
                // bundle-specific message.
                if (bundleName != null)
                {
                    value = Core.AssetBundleLoader.LoadFromResources<T>(bundleName, path);
                }
            }

            // loadFromBundle only chooses which message is given to Check.NotNull, so a failure
            // names the bundle only when the bundle was tried.
            if (loadFromBundle)
            {
                Check.NotNull<ContainerException>(value, "Can't load asset of type {0} by path {1} from bundle {2}", typeof(T).FullName, path, assetBundle);
            }
            else
            {
                Check.NotNull<ContainerException>(value, "Can't load asset of type {0} by path {1}", typeof(T).FullName, path);
            }

            // Core.BuildUp is reached only after the null check.
            Core.BuildUp(value);
        }
    }
}
