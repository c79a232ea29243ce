/*
 * Loads a bundle from the persistent cache folder through the shared loader. It waits for the
 * loader's callback, then sets IsSuccessful or records PackedAssetsBroken.
 */
using System.Collections;
using UnityEngine;

namespace ValroNex.AssetBundles
{
	/// <summary>
	/// Task item for loading an asset bundle from cache locally.
	/// </summary>
	public class LoadFromCacheRequest : AssetBundleLoaderRequest
	{
		public LoadFromCacheRequest(string bundlePath) {
			BundlePath = bundlePath;

			// Nothing is downloaded, so no extra disk space or data size is reported.
			AdditionalSpaceNeeded = 0;
			DataSize              = 0;
		}


		public override bool InternetNeeded {
			get { return false; }
		}


		public override IEnumerator Perform() {
			Discord.Log.Info("Trying to load asset bundle {0} from cache...", BundlePath);

			bool bundleLoaded = false;
			bool loadOk       = false;

			string path = Application.persistentDataPath + "/AssetBundles/" + BundlePath;

			abLoader.LoadAssetBundleFromFile(BundlePath,
				path,
				result => {
					// A null or boolean false result counts as failure; any other value counts as
					// success.
					loadOk       = !Equals(result, null) && !Equals(result, false);
					bundleLoaded = true;
				},
				OnLoadProgress);

			// Suspends until the loader's callback has set bundleLoaded.
			yield return new WaitForBoolValue(() => bundleLoaded, true);

			if (!loadOk) {
				Error = AssetBundleError.PackedAssetsBroken;
				Discord.Log.Info("Asset bundle {0} loading from cache failed.", BundlePath);
				yield break;
			}

			Discord.Log.Info("Asset bundle {0} loading successful.", BundlePath);

			IsSuccessful = true;
		}


		public override string ToString() {
			return string.Format("Loading from cache:{0}", BundlePath);
		}
	}
}
