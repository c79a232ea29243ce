/*
 * Downloads a bundle to a save path through the shared loader, trying at most three times. The
 * outcome goes to onComplete and to the loading callback, together with the elapsed time. An
 * interrupt is checked only between attempts, never during one.
 */
using Discord;
using ValroNex.Extensions;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace ValroNex.AssetBundles
{
	/// <summary>
	/// A task item for the asset bundle manager to load an asset bundle from server or local cache.
	/// </summary>
	public class LoadFromServerRequest : AssetBundleLoaderRequest
	{
		readonly string                    savePath;
		readonly AssetBundleLoadingCallback loadingCallback;
		readonly Action<AssetBundleError>  onComplete;

		private const uint attemptsMax = 3;

		public LoadFromServerRequest(string bundlePath, int size, AssetBundleLoadingCallback callback, string bundleSavePath, Action<AssetBundleError> onBundleLoaded) {
			BundlePath    = bundlePath;
			savePath      = bundleSavePath;
			onComplete    = onBundleLoaded;
			loadingCallback = callback;

			IsSuccessful = false;

			// An existing partial file lowers the reported need. For example, size 10 with a 3.5
			// MB file gives alreadyLoaded 3 and AdditionalSpaceNeeded 7, and the value never goes
			// below 0.
			int alreadyLoaded = File.Exists(bundleSavePath) ? (int)(new FileInfo(bundleSavePath).Length / 1048576) : 0;
			AdditionalSpaceNeeded = Mathf.Max(0, size - alreadyLoaded);

			DataSize = size;
		}


		public override IEnumerator Perform() {
			loadingCallback.OnLoadingStarted(BundlePath);

			bool   bundleLoaded   = false;
			int    attemptCounter = 0;
			float  loadingStartTime = UnityEngine.Time.realtimeSinceStartup;

			int lastSlashIndex = savePath.LastIndexOf("/", StringComparison.Ordinal);
			var saveFolder = savePath.Substring(0, lastSlashIndex);

			if(!Directory.Exists(saveFolder)) {
				Directory.CreateDirectory(saveFolder);
			}

			// Each pass waits for one load to finish; attemptCounter grows only after that wait.
			while(attemptCounter < attemptsMax && !bundleLoaded) {
				if(isInterrupting) {
					// An interrupted request reports Interrupted and calls neither
					// OnLoadingSuccessful nor OnLoadingFailed.
					onComplete.TryInvoke(AssetBundleError.Interrupted);
					IsSuccessful = false;
					Error        = AssetBundleError.Interrupted;

					yield break;
				}

				Log.Info("Trying to load asset bundle {0} from {1}. Attempt #{2}", BundlePath, abLoader.Url, attemptCounter + 1);
				bool isLoading = true;

			    // Each attempt starts without a previous file at the save path.
			    File.Delete(savePath);

                abLoader.LoadAssetBundle(BundlePath, isSuccessful => {
					bundleLoaded = isSuccessful;
					isLoading = false;

					if(!isSuccessful) {
						// Error stays NoInternet even if a later attempt succeeds.
						Error = AssetBundleError.NoInternet;
					}
				}, OnLoadProgress, savePath);

				yield return new WaitForBoolValue(() => isLoading, false);

				attemptCounter++;
			}

			if(bundleLoaded) {
				onComplete.TryInvoke(AssetBundleError.NoError);
				// Elapsed time is real time since Perform began, so it covers every attempt.
				loadingCallback.OnLoadingSuccessful(BundlePath, UnityEngine.Time.realtimeSinceStartup - loadingStartTime);

				Log.Info("Asset bundle {0} loading successful.", BundlePath);
			}
			else {
				onComplete.TryInvoke(AssetBundleError.NoInternet);
				loadingCallback.OnLoadingFailed(BundlePath);

				Log.Warning("Asset bundle {0} loading failed.", BundlePath);
			}

			IsSuccessful = bundleLoaded;
		}


		public override string ToString() {
			return string.Format("Loading from server:{0}", BundlePath);
		}
	}
}
