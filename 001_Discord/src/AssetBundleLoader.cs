/*
 * Downloads asset bundles from a configured server or opens them from local files, keeps each one
 * under the caller's name, and loads assets from them by path, file name, type or Resources-style
 * path. Awake reads the base URL, so server loads need Awake to have run first. Each server load
 * gets an id and a coroutine that streams the response to disk through
 * CustomAssetBundleDownloadHandler, then opens the saved file as a bundle. Every successful load
 * fills loadedBundles and loadedBundleInfos together, and the Load methods read both maps by that
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Discord
{
    public class AssetBundleLoader : MonoBehaviour
    {
        [Serializable]
        public class Config
        {
            public string Url
            {
                get { return contentUrl; }
            }
            [SerializeField]
            private string contentUrl;
        }

        /// <summary>
        /// Snapshot of a bundle's asset list, taken once at registration, so lookups by name and by
        /// Resources path do not query the bundle again.
        /// </summary>
        private class BundleInfo
        {
            public string key;
            public List<AssetInfo> assets = new List<AssetInfo>();

            public BundleInfo(AssetBundle bundle)
            {
                key = bundle.name;
                var assetNames = bundle.GetAllAssetNames();
                foreach (var assetName in assetNames)
                {
                    assets.Add(new AssetInfo(assetName));
                }
            }
        }

        private class AssetInfo
        {
            public string path;
            public string name;
            public string extension;
            public bool isResource;
            public string resourcePath;

            /// <summary>
            /// Splits a path into a lowercase name and extension and, for paths under a resources/
            /// folder, a Resources-style path. For Assets/Art/Resources/Icons/Star.png this gives
            /// name star, extension png and resourcePath icons/star, while path keeps its original
            /// case for LoadAsset.
            /// </summary>
            public AssetInfo(string path)
            {
                var lowerPath = path.ToLower();
                var nameWithExtension = lowerPath.Split('/')[lowerPath.Split('/').Length - 1];
                var dotIndex = nameWithExtension.LastIndexOf('.');
                var isResource = lowerPath.Contains("resources/");
                string resourcePath = null;
                if (isResource)
                {
                    // The first resources/ in the path is used, so a/resources/b/resources/c.png
                    // yields resourcePath b/resources/c.
                    var resourceIndex = lowerPath.IndexOf("resources/", 0, lowerPath.Length, StringComparison.CurrentCultureIgnoreCase);
                    if (resourceIndex != -1)
                    {
                        var pathWithExtension = lowerPath.Substring(resourceIndex + "resources/".Length);
                        var extensionIndex = pathWithExtension.LastIndexOf('.');
                        resourcePath = extensionIndex == -1 ? pathWithExtension : pathWithExtension.Substring(0, extensionIndex);
                    }
                }

                this.path = path;
                name = dotIndex == -1 ? nameWithExtension : nameWithExtension.Substring(0, dotIndex);
                extension = dotIndex == -1 ? string.Empty : nameWithExtension.Substring(dotIndex + 1);
                this.isResource = isResource;
                this.resourcePath = resourcePath;
            }
        }

        /// <summary>
        /// Both maps are keyed by the name the caller loaded the bundle under, not by the bundle's
        /// own name.
        /// </summary>
        private readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();
        private readonly Dictionary<string, BundleInfo> loadedBundleInfos = new Dictionary<string, BundleInfo>();
        /// <summary>
        /// Ids of server loads still running; InterruptServerLoading raises the flag only while
        /// this set is non-empty.
        /// </summary>
        private readonly HashSet<int> loadingFromServerIds = new HashSet<int>();

        private int lastLoadingId = 0;
        /// <summary>
        /// Polled by each server-load coroutine while it downloads; the coroutine that empties
        /// loadingFromServerIds clears it again.
        /// </summary>
        private bool isInterruptingLoading = false;

        public List<string> LoadedBundlesKeys
        {
            get { return loadedBundles.Keys.ToList(); }
        }

        public string Url { get; private set; }

        /// <summary>
        /// Resolves either the registration name or the bundle's own name to the registration name.
        /// With a bundle registered as ui whose AssetBundle.name is ui_main, both ui and ui_main
        /// return ui, and an unknown key returns null.
        /// </summary>
        public string FindLoadedBundle(string bundleKey)
        {
            return loadedBundleInfos.Keys.FirstOrDefault(name => name == bundleKey || loadedBundleInfos[name].key == bundleKey);
        }

        private void Awake()
        {
            var config = Resources.Load<Discord.Config>(Core.ConfigName);
            Url = config.AssetBundleLoader.Url;
        }

        public void LoadAssetBundle(string assetBundleName, Action<bool> onComplete, Action<float> onProgress, string savePath = null)
        {
            // The id is registered before the coroutine starts, so an interrupt issued right after
            // this call already covers this load.
            var id = lastLoadingId++;
            loadingFromServerIds.Add(id);
            StartCoroutine(LoadAssetBundleImpl(assetBundleName, onComplete, onProgress, savePath, id));
        }

        public void LoadAssetBundleFromFile(string assetBundleName, string path, Action<bool> onComplete, Action<float> onProgress)
        {
            StartCoroutine(LoadAssetBundleFromFileImpl(assetBundleName, path, onComplete, onProgress));
        }

        private IEnumerator LoadAssetBundleFromFileImpl(string assetBundleName, string path, Action<bool> onComplete, Action<float> onProgress)
        {
            // Names that are already registered complete as success without reloading. On this
            // path onComplete is invoked without a null check, so it must be non-null.
            if (loadedBundles.ContainsKey(assetBundleName))
            {
                onComplete.Invoke(true);
                yield break;
            }
            var request = AssetBundle.LoadFromFileAsync(path);
            while (!request.isDone)
            {
                yield return new WaitForSeconds(0.1f);
                if (onProgress != null)
                {
                    onProgress.Invoke(request.progress);
                }
            }
            // A failed load yields a null bundle, which is not registered, and onComplete receives
            // false.
            var loadedBundle = request.assetBundle;
            if (loadedBundle != null)
            {
                loadedBundles.Add(assetBundleName, loadedBundle);
                loadedBundleInfos.Add(assetBundleName, new BundleInfo(loadedBundle));
            }
            onComplete.Invoke(loadedBundle != null);
        }

        private IEnumerator LoadAssetBundleImpl(string assetBundleName, Action<bool> onComplete, Action<float> onProgress, string savePath, int id)
        {
            Action<bool> complete = (bool success) =>
            {
                if (onComplete != null)
                {
                    onComplete.Invoke(success);
                }
            };
            if (loadedBundles.ContainsKey(assetBundleName))
            {
                loadingFromServerIds.Remove(id);
                complete.Invoke(true);
                yield break;
            }
            // Path.Combine joins the configured base URL and the bundle name, inserting a
            // directory separator when Url lacks one.
            var url = Path.Combine(Url, assetBundleName);
            // The handler writes the response to savePath as it arrives, and the bundle is opened
            // from that file afterwards.
            var downloadHandler = new CustomAssetBundleDownloadHandler(savePath);
            var request = UnityWebRequest.GetAssetBundle(url);
            request.downloadHandler = downloadHandler;
            var op = request.Send();
            while (!op.isDone)
            {
                // Cancellation is checked only while the request is still running. Each cancelled
                // coroutine drops its id, closes the partial file (deleting it when fewer bytes
                // arrived than announced) and reports false.
                if (isInterruptingLoading)
                {
                    loadingFromServerIds.Remove(id);
                    // The coroutine that leaves no loads pending resets the flag, so one interrupt
                    // cancels every download that was running when it was issued.
                    if (loadingFromServerIds.Count == 0)
                    {
                        isInterruptingLoading = false;
                    }

                    downloadHandler.DisposeFile();
                    request.Dispose();
                    complete.Invoke(false);
                    Log.Warning("Asset bundle loading canceled ({0})!", assetBundleName);
                    yield break;
                }

                yield return new WaitForSeconds(0.1f);
                if (onProgress != null)
                {
                    onProgress.Invoke(op.progress);
                }
            }
            // Success requires HTTP 200 and no error text; anything else logs a warning and
            // reports false.
            if (request.responseCode == 200 && string.IsNullOrEmpty(request.error))
            {
                // Another coroutine may have registered the same name while this one was
                // downloading; returning here keeps Dictionary.Add from throwing on a duplicate
                // key.
                if (loadedBundles.ContainsKey(assetBundleName))
                {
                    loadingFromServerIds.Remove(id);
                    request.Dispose();
                    complete.Invoke(true);
                    yield break;

                }
                AssetBundle bundle;
                // The number of received bytes must equal the announced Content-Length. A short
                // download is treated as a failure, and its file is removed.
                if (downloadHandler.IsEverythingLoaded())
                {
                    bundle = downloadHandler.GetAssetBundle();
                    loadedBundles.Add(assetBundleName, bundle);
                    loadedBundleInfos.Add(assetBundleName, new BundleInfo(bundle));
                }
                else
                {
                    Log.Warning("Error while loading asset bundle {0} by url {1} : {2}", assetBundleName, url, request.error);
                    loadingFromServerIds.Remove(id);
                    downloadHandler.DisposeFile();
                    request.Dispose();
                    complete.Invoke(false);
                    yield break;
                }
                var sb = new StringBuilder();
                sb.AppendLine(string.Format("Asset bundle loaded:{0}.", assetBundleName));
                sb.AppendLine("--- Contents ---");
                var assetNames = bundle.GetAllAssetNames();
                foreach (var assetName in assetNames)
                {
                    sb.AppendLine(assetName);
                }
                Log.Info(sb.ToString());

                complete.Invoke(true);
            }
            else
            {
                Log.Warning("Error while loading asset bundle {0} by url {1} : {2}", assetBundleName, url, request.error);
                complete.Invoke(false);
            }
            // This is reached after both the success branch and the non-200 branch, so the id is
            // released and the request disposed in either case.
            loadingFromServerIds.Remove(id);
            request.Dispose();
        }

        /// <summary>
        /// Only sets a flag; running coroutines see it on their next poll and cancel themselves.
        /// </summary>
        public void InterruptServerLoading()
        {
            if (loadingFromServerIds.Count > 0)
            {
                isInterruptingLoading = true;
            }
        }

        /// <summary>
        /// Loads by the full asset path inside the bundle; a missing asset is logged and returned
        /// as null.
        /// </summary>
        public T LoadByPath<T>(string assetBundleName, string assetPath) where T : UnityEngine.Object
        {
            Check.True<InvalidOperationException>(loadedBundles.ContainsKey(assetBundleName), "Asset bundle {0} was not loaded not found.", assetBundleName);
            var result = loadedBundles[assetBundleName].LoadAsset<T>(assetPath);

            if (result == null)
            {
                Log.Error("Asset with name {0} was not found in {1} bundle.", assetPath, assetBundleName); 
            }

            return result;
        }

        public T LoadByName<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
        {
            Check.True<InvalidOperationException>(loadedBundles.ContainsKey(assetBundleName), "Asset bundle {0} was not loaded not found.", assetBundleName);
            var bundle = loadedBundleInfos[assetBundleName];
            // Matching is case-insensitive because stored names are lowercased. Several assets can
            // share a name, for example star.png and star.prefab, and the first one that loads as
            // T is returned.
            var foundInfo = bundle.assets.FindAll(x => x.name.Equals(assetName.ToLower()));

            foreach (var assetInfo in foundInfo)
            {
                var result = loadedBundles[assetBundleName].LoadAsset<T>(assetInfo.path);
                if (result != null)
                {
                    return result;
                }
            }
            Log.Error("Asset with name {0} was not found in {1} bundle.", assetName, assetBundleName); 
            return default(T);
        }

        public T LoadByType<T>(string assetBundleName) where T : UnityEngine.Object
        {
            Check.True<InvalidOperationException>(loadedBundles.ContainsKey(assetBundleName), "Asset bundle {0} was not loaded not found.", assetBundleName);
            // Returns the first asset of type T, or null without logging anything when the bundle
            // has none.
            var result = loadedBundles[assetBundleName].LoadAllAssets<T>();

            return result.Length == 0 ? default(T) : result[0]; 
        }

        public T LoadFromResources<T>(string assetBundleName, string resourcePath) where T : UnityEngine.Object
        {
            Check.True<InvalidOperationException>(loadedBundles.ContainsKey(assetBundleName), "Asset bundle {0} was not loaded not found.", assetBundleName);
            var bundle = loadedBundleInfos[assetBundleName];
            // The resourcePath argument is lowercased and compared without an extension, as a
            // Resources.Load path is written, so Icons/Star finds Assets/Resources/icons/star.png.
            var foundInfo = bundle.assets.FindAll(x => x.isResource && x.resourcePath.Equals(resourcePath.ToLower()));

            foreach (var assetInfo in foundInfo)
            {
                var result = loadedBundles[assetBundleName].LoadAsset<T>(assetInfo.path);
                if (result != null)
                {
                    return result;
                }
            }
            Log.Error("Asset on resourcePath {0} was not found in {1} bundle.", resourcePath, assetBundleName);
            return default(T);
        }
    }
}
