/*
 * Fetches manifest.json from the loader's URL in at most three attempts, and aborts each request
 * after about five seconds of polling. The result is parsed into an ABManifest and passed to
 * whichever callback was given: a coroutine or a plain action. The callback also runs with null
 * when the request is interrupted or every attempt fails.
 */
using ValroNex.Extensions;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace ValroNex.AssetBundles
{
	/// <summary>
	/// Request for loading manifest file with checksums of asset bundles.
	/// </summary>
	public class LoadManifestRequest : AssetBundleLoaderRequest
	{
		readonly Func<ABManifest, IEnumerator>  manifestReadyCoroutineCallback;
		readonly Action<ABManifest>             manifestReadyCallback;

		private const float timeOut                 = 5f;
		private const float waitStep                = 0.1f;
		private const uint  attemptsMax             = 3;

		/// <summary>
		/// Shared by both public constructors; each of them then sets one of the two callbacks.
		/// </summary>
		LoadManifestRequest() {
			BundlePath              = "manifest";
			AdditionalSpaceNeeded   = 0;
			DataSize                = 0;
		}


		public LoadManifestRequest(Func<ABManifest, IEnumerator> readyCallback) : this() {
			manifestReadyCoroutineCallback = readyCallback;
		}


		public LoadManifestRequest(Action<ABManifest> readyCallback) : this() {
			manifestReadyCallback = readyCallback;
		}


		public override IEnumerator Perform() {
			bool        manifestLoaded  = false;
			int         attemptCounter  = 0;
			ABManifest  manifest        = null;

			while(attemptCounter < attemptsMax && !manifestLoaded) {
				if (isInterrupting) {
					yield return OnManifestLoaded(null);

					IsSuccessful = false;
					Error        = AssetBundleError.Interrupted;
					yield break;
				}

				string manifestUrl  = abLoader.Url + "/manifest.json";
				Discord.Log.Info("Trying to load manifest from {0}. Attempt #{1}", manifestUrl, attemptCounter + 1);

				UnityWebRequest request = UnityWebRequest.Get(manifestUrl);
				AsyncOperation asyncSend = request.Send();

				float requestTime = 0;

				// requestTime counts 0.1 s steps, not clock time, so Abort is first called after
				// roughly 50 steps.
				while (!asyncSend.isDone) {
					requestTime += waitStep;
					if (requestTime >= timeOut) {
						request.Abort();
					}
					yield return new WaitForSeconds(waitStep);
				}

				// Success needs status 200 and a non-empty body; anything else uses up one
				// attempt.
				if (request.responseCode == 200 && !string.IsNullOrEmpty(request.downloadHandler.text)) {
					manifestLoaded  = true;
					manifest        = ABManifest.LoadFromJson(request.downloadHandler.text);

				}
				else {
					// Error stays NoInternet even if a later attempt loads the manifest.
					Error = AssetBundleError.NoInternet;
					Discord.Log.Warning("Manifest loading failed, response code:{0}", request.responseCode);
				}

				request.Dispose();
				attemptCounter++;
			}

			IsSuccessful = manifestLoaded;

			// After all attempts fail this passes null, so callbacks must handle a null manifest.
			yield return OnManifestLoaded(manifest);
		}


		public override string ToString() {
			return "Loading manifest";
		}


		/// <summary>
		/// Waits for the coroutine callback to finish first, then invokes the action callback.
		/// </summary>
		IEnumerator OnManifestLoaded(ABManifest manifest) {
			if(manifestReadyCoroutineCallback != null) {
				yield return manifestReadyCoroutineCallback(manifest);
			}

			manifestReadyCallback.TryInvoke(manifest);
		}
	}
}
