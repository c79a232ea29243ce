using System;
using System.Collections;
using Discord;

namespace ValroNex.AssetBundles
{
    /// <summary>
    /// Base task item for loading an asset bundle either from the server or from local cache.
    /// </summary>
    public abstract class AssetBundleLoaderRequest
    {
        protected AssetBundleLoaderRequest() {
            abLoader = Discord.Core.AssetBundleLoader;
            Error    = AssetBundleError.NoError;
        }

        public abstract IEnumerator Perform();

        /// <summary>
        /// The actual asset bundle name.
        /// </summary>
        public string BundlePath { get; protected set; }

        /// <summary>
        /// Loading result. Some of the errors do not lead into fail of whole request.
        /// </summary>
        public AssetBundleError Error { get; protected set; }

        public bool IsSuccessful { get; protected set; }

        /// <summary>
		/// How much space should be additionally freed to avoid insufficient memory error while caching a bundle.
		/// </summary>
		public int AdditionalSpaceNeeded { get; protected set; }

        public int DataSize { get; protected set; }

        protected bool isInterrupting { get; private set; }

        protected readonly AssetBundleLoader abLoader;

        public event Action<string, float> ProgressChanged = delegate {
        };


        public virtual bool InternetNeeded {
            get { return true; }
        }


        public void Interrupt() {
            isInterrupting = true;
        }


        protected void OnLoadProgress(float progress) {
            ProgressChanged(BundlePath, progress);
        }
    }
}
