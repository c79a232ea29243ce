/*
 * Manages downloadable content bundles and serves assets from built-in resources or loaded
 * bundles. Activate initializes the cache, fetches a remote manifest and sorts each bundle into a
 * mandatory or an optional queue, reading from cache or downloading by saga level. It then drains
 * the mandatory queue with weighted progress before reporting completion. Hidden coroutines watch
 * connectivity while mandatory bundles load and drain the optional queue in the background. The
 * saga level and user group persist in small text files under the persistent data path. They are
 * read once at construction.
 */
using ValroNex.Common;
using ValroNex.Extensions;
using ValroNex.Farm.Settings;
using ValroNex.UI;
using Opencoding.CommandHandlerSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ValroNex.AssetBundles
{
    public class AssetBundleManager : AdditionalContentLoader, AssetBundleLoadingCallback
    {
        /// <summary>
        /// Fallback group used when no user group file exists, so the group is never null after
        /// construction.
        /// </summary>
        private const string OfflineUserGroup = "offline";

        private static string SageLevelFilePath => Application.persistentDataPath + "/sagalevel.txt";
        private static string UserGroupFilePath => Application.persistentDataPath + "/usergroup.txt";

        /// <summary>
        /// Lazily created by Instance; the constructor is private, so this is the only instance.
        /// </summary>
        private static AssetBundleManager instance;

        /// <summary>
        /// Null until a manifest fetch succeeds, and reset to null when the player confirms the
        /// no-internet dialog.
        /// </summary>
        private ABManifest remoteManifest;
        private readonly Discord.AssetBundleLoader abLoader;
        private readonly AssetBundlesCache abCache;
        private AssetBundleError abError;
        private AssetBundleManagerBehaviour abBehaviour;

        private readonly int currentSagaLevel;
        private readonly string currentVersion;

        /// <summary>
        /// Selects group-specific resource folders and bundle entries in the resource-loading
        /// methods.
        /// </summary>
        private string currentUserGroup;

        /// <summary>
        /// True only while the mandatory queue holds at least one request that needs the network;
        /// it decides whether losing connectivity stops loading.
        /// </summary>
        private bool isInternetNeeded;
        /// <summary>
        /// Gate that InitLoadingProcess waits on; set once the mandatory queue has been filled from
        /// cache, updates or the manifest check.
        /// </summary>
        private bool initializationQueueReady;
        private Coroutine backgroundLoadingProcess;
        private bool canDownloadInBackground;

        /// <summary>
        /// Pauses background downloads and arms the connectivity check while mandatory bundles
        /// load.
        /// </summary>
        private bool isLoadingMandatoryBundles;
        /// <summary>
        /// Sum of the weights of mandatory requests already completed, used as the base for
        /// reported progress.
        /// </summary>
        private float mandatoryLoadingProgress;
        /// <summary>
        /// Share of overall progress per bundle path, rebuilt at the start of every mandatory run.
        /// </summary>
        private readonly Dictionary<string, float> mandatoryLoadingWeights;
        private readonly Queue<AssetBundleLoaderRequest> mandatoryRequestQueue;

        private readonly Queue<AssetBundleLoaderRequest> optionalRequestQueue;

        [Dependency]
        protected UiManager uiManager;

        /// <summary>
        /// Reads the persisted saga level and user group once, so values saved later take effect
        /// only on the next launch.
        /// </summary>
        private AssetBundleManager()
        {
            abLoader = Discord.Core.AssetBundleLoader;
            abCache = new AssetBundlesCache();

            mandatoryLoadingWeights = new Dictionary<string, float>();
            mandatoryRequestQueue = new Queue<AssetBundleLoaderRequest>();

            optionalRequestQueue = new Queue<AssetBundleLoaderRequest>();

            ContentVersion = "none";

            currentSagaLevel = LoadSagaLevel();
            currentUserGroup = LoadUserGroup() ?? OfflineUserGroup;
            currentVersion = Resources.Load<Discord.Config>(Discord.Core.ConfigName).Version.CurrentVersion;
        }

        /// <summary>
        /// Not thread-guarded; creation is expected from Unity's main thread like the rest of the
        /// class.
        /// </summary>
        public static AssetBundleManager Instance => instance ?? (instance = new AssetBundleManager());

        /// <summary>
        /// Every event starts with an empty delegate so it can be raised without a null check.
        /// </summary>
        public event Action<string> LoadingStarted = delegate { };

        public event Action<string> LoadingFailed = delegate { };

        public event Action<string, float> LoadingSuccessful = delegate { };

        public event Action InitializationFinished = delegate { };

        public event Action<float> ProgressChanged = delegate { };

        public event Action OnBadConnection = delegate { };

        /// <summary>
        /// The manager is not a MonoBehaviour, so coroutines run on a hidden GameObject created on
        /// first use and kept across scene loads.
        /// </summary>
        private AssetBundleManagerBehaviour ABBehaviour
        {
            get
            {
                if (abBehaviour == null)
                {
                    var gameObject = new GameObject {name = "[ASSET_BUNDLE_LOADER]"};
                    UnityEngine.Object.DontDestroyOnLoad(gameObject);

                    gameObject.hideFlags = HideFlags.HideAndDontSave;
                    abBehaviour = gameObject.AddComponent<AssetBundleManagerBehaviour>();
                }

                return abBehaviour;
            }
        }

        public string UserGroup => currentUserGroup;
        public string ContentVersion { get; private set; }

        /// <summary>
        /// Base content counts as ready when the farm settings asset ships in Resources; then no
        /// bundles need loading.
        /// </summary>
        public bool IsBaseContentReady => Resources.Load<FarmSettings>("GameDesign/Farm") != null;

        public void BuildUp()
        {
            Discord.Core.BuildUp(this);
        }

        public string ChooseUserGroup(Dictionary<string, string> userGroups) => "0";

        /// <summary>
        /// For example, group "offline" and path "Icons/Corn" give "group_offline/Icons/Corn".
        /// </summary>
        private string GetGroupedResourcePath(string resourcePath)
        {
            return "group_" + currentUserGroup + "/" + resourcePath;
        }

        /// <summary>
        /// Prefers the bundle entry for the current user group and loads the grouped path from it.
        /// Otherwise it falls back to a group-less entry with the plain path. Logs an error and
        /// returns null if neither exists.
        /// </summary>
        private T BundleResourceLoad<T>(string resourcePath, string bundleKey)
            where T : UnityEngine.Object
        {
            var loadedBundles = abCache.Manifest.bundles
                .Where(b => b.key == bundleKey)
                .ToList();

            var bundle = loadedBundles.Find(b => b.userGroup == currentUserGroup);
            if (bundle != null)
                return abLoader.LoadFromResources<T>(bundle.path, GetGroupedResourcePath(resourcePath));

            bundle = loadedBundles.Find(b => b.userGroup == null);
            if (bundle != null)
                return abLoader.LoadFromResources<T>(bundle.path, resourcePath);

            Discord.Log.Error("Bundle with key '{0}' not found for user group '{1}'", bundleKey, currentUserGroup);
            return null;
        }

        /// <summary>
        /// Tries the grouped path, then the plain path, in built-in Resources. It falls back to
        /// bundles only when both miss and a bundle key is given. loadFromBundle reports whether
        /// the bundle route was taken, even if that lookup returned null.
        /// </summary>
        public T ResourceLoad<T>(string resourcePath, string bundleKey, out bool loadFromBundle) where T : UnityEngine.Object
        {
            loadFromBundle = false;

            var res = Resources.Load<T>(GetGroupedResourcePath(resourcePath))
                      ?? Resources.Load<T>(resourcePath);

            // Unity objects convert to false when null or destroyed, so this tests for a found
            // asset.
            if (res || string.IsNullOrEmpty(bundleKey))
                return res;

            loadFromBundle = true;
            return BundleResourceLoad<T>(resourcePath, bundleKey);
        }

        public T ResourceLoad<T>(string resourcePath, string bundleKey = null) where T : UnityEngine.Object
        {
            bool _;
            return ResourceLoad<T>(resourcePath, bundleKey, out _);
        }

        /// <summary>
        /// When base content is built in, completes at once without starting any coroutine or
        /// registering console commands.
        /// </summary>
        public void Activate(Action onComplete)
        {
            if (IsBaseContentReady)
            {
                onComplete.TryInvoke();
                return;
            }

            ABBehaviour.StartCoroutine(InitCache(onComplete));
            ABBehaviour.StartCoroutine(CheckForBadConnection());
            CommandHandlers.RegisterCommandHandlers(this);
        }

        /// <summary>
        /// Polls every two seconds. It acts only during mandatory loading with no network
        /// reachability. Loading is stopped and the dialog shown only if a queued request needs the
        /// network, but OnBadConnection is raised in every such case.
        /// </summary>
        private IEnumerator CheckForBadConnection()
        {
            while (true)
            {
                yield return new WaitForSeconds(2f);
                if (!isLoadingMandatoryBundles)
                    continue;

                if (Application.internetReachability != NetworkReachability.NotReachable)
                    continue;

                if (isInternetNeeded)
                {
                    StopLoading();
                    ShowNoInternetDialog();
                }

                OnBadConnection();
            }
        }

        /// <summary>
        /// The callback runs the rest of startup only when cache initialization succeeds.
        /// Insufficient space shows a dialog, other errors are logged, and in both cases onComplete
        /// is never called.
        /// </summary>
        private IEnumerator InitCache(Action onComplete)
        {
            Action<AssetBundleError> onCacheInitialized = error =>
            {
                switch (error)
                {
                    case AssetBundleError.NoError:
                        ABBehaviour.StartCoroutine(InitLoadingProcess(onComplete));
                        if (abCache.Manifest != null)
                            ContentVersion = abCache.Manifest.version;

                        break;
                    case AssetBundleError.InsufficientSpace:
                        ShowInsufficientSpaceDialog();
                        break;
                    default:
                        Discord.Log.Error("Unknown asset bundle cache initialization error: {0}", error);
                        break;
                }
            };

            yield return abCache.Init(onCacheInitialized);
        }

        /// <summary>
        /// Fetches the remote manifest, waits until one of the queue-filling paths sets
        /// initializationQueueReady, then runs the mandatory queue. InitializationFinished is
        /// raised whatever the outcome.
        /// </summary>
        private IEnumerator InitLoadingProcess(Action onComplete)
        {
            initializationQueueReady = false;

            yield return new LoadManifestRequest(OnRemoteManifestLoaded).Perform();

            yield return new WaitForBoolValue(() => initializationQueueReady, true);

            yield return MandatoryLoadingCoroutine(error =>
            {
                // Success also requires every streaming-manifest bundle up to the current saga
                // level to be loaded. The remote version is stored as the cache's manifest version
                // only after onComplete runs, and only when a remote manifest exists.
                if (error == AssetBundleError.NoError && IsApplicationReadyToStart(currentSagaLevel))
                {
                    onComplete.TryInvoke();

                    if (remoteManifest == null)
                        return;

                    abCache.SetManifestVersion(remoteManifest.version);
                    ContentVersion = remoteManifest.version;
                }
                else if (error != AssetBundleError.Interrupted)
                {
                    ShowNoInternetDialog();
                }
            });

            InitializationFinished();
        }

        /// <summary>
        /// A failed fetch falls back to loading every bundle already in the cache, skipping update
        /// checks.
        /// </summary>
        private IEnumerator OnRemoteManifestLoaded(ABManifest loadedManifest)
        {
            if (loadedManifest == null)
            {
                LoadAllFromCache();
                yield break;
            }

            yield return new WaitForBoolValue(() => currentUserGroup != null, true);

            remoteManifest = loadedManifest;
            CheckForUpdates();
        }

        /// <summary>
        /// On submit, subscribers from the current session are dropped and all hidden coroutines
        /// are stopped before the start scene reloads. Clearing the manifest makes the next
        /// additional-content load fetch it again.
        /// </summary>
        public void ShowNoInternetDialog()
        {
            var noInternetWindow =
                (NoInternetStandaloneWindow)DefaultUiManager.ShowStandaloneWindow("NoInternetWindowStandalone");

            noInternetWindow.OnSubmitClicked += () =>
            {
                ProgressChanged = delegate { };
                LoadingStarted = delegate { };
                LoadingFailed = delegate { };
                LoadingSuccessful = delegate { };

                ABBehaviour.StopAllCoroutines();
                SceneManager.LoadScene("StartScene");

                remoteManifest = null;
            };
        }

        /// <summary>
        /// Passing a null hash accepts any cached copy of the path, whatever its version.
        /// </summary>
        private void LoadAllFromCache()
        {
            if (abCache.Manifest != null)
            {
                var cachedBundles = abCache.Manifest.bundles
                    .Where(b => abCache.HasBundleInCache(b.path, null));

                foreach (var bundle in cachedBundles)
                    AddRequestToQueue(bundle, TargetQueue.Mandatory, RequestTarget.Cache);
            }

            initializationQueueReady = true;
        }

        /// <summary>
        /// Bundles needing an update are queued by PerformUpdating. Each remaining bundle is read
        /// from cache when its hash matches, downloaded now when the level has reached it, or
        /// queued for background download if allowed. Bundles above the level are dropped
        /// otherwise. If the manifest is judged outdated the update list is empty, so uncached
        /// bundles at or below the level still download through the second branch.
        /// </summary>
        private void CheckForUpdates()
        {
            var bundlesToUpdate = GetBundlesToUpdate(currentSagaLevel).ToArray();

            var bundles = remoteManifest.bundles
                .Where(b => !bundlesToUpdate.Contains(b.path));

            Discord.Log.Info("Bundles to update: {0}", string.Join(", ", bundlesToUpdate));
            foreach (var bundle in bundles)
            {
                if (abCache.HasBundleInCache(bundle.path, bundle.hashKey))
                {
                    AddRequestToQueue(bundle, TargetQueue.Mandatory, RequestTarget.Cache);
                }
                else if (currentSagaLevel >= bundle.sagaLevel)
                {
                    AddRequestToQueue(bundle, TargetQueue.Mandatory, RequestTarget.Server);
                }
                else if (canDownloadInBackground)
                {
                    AddRequestToQueue(bundle, TargetQueue.Optional, RequestTarget.Server);
                }
            }

            if (bundlesToUpdate.Length > 0)
                PerformUpdating();
            else
                initializationQueueReady = true;
        }

        /// <summary>
        /// Runs the mandatory queue one request at a time and reports a single error or NoError to
        /// onComplete.
        /// </summary>
        private IEnumerator MandatoryLoadingCoroutine(Action<AssetBundleError> onComplete)
        {
            isInternetNeeded = mandatoryRequestQueue.Any(r => r.InternetNeeded);
            mandatoryLoadingProgress = 0f;

            // Starting dataToLoad at 1 keeps the weight division defined when the queue is empty
            // or all sizes are zero.
            int spaceNeeded = 30, dataToLoad = 1;
            var freeSpace = PlatformRemoteService.GetFreeDiskSpace();

            foreach (var request in mandatoryRequestQueue)
            {
                spaceNeeded += request.AdditionalSpaceNeeded;
                dataToLoad += request.DataSize;
            }

            // With too little space it shows the dialog and returns without calling onComplete,
            // leaving the queue and flags untouched.
            if (freeSpace <= spaceNeeded)
            {
                ShowInsufficientSpaceDialog();
                yield break;
            }

            mandatoryLoadingWeights.Clear();
            foreach (var request in mandatoryRequestQueue)
            {
                // Example: sizes 4 and 5 give dataToLoad 10 and weights 0.4 and 0.5. A zero-size
                // request is floored to 0.01 so it still moves progress.
                float weight = request.DataSize / (float) dataToLoad;
                weight = Mathf.Max(0.01f, weight);
                mandatoryLoadingWeights.AddOrSet(request.BundlePath, weight);
            }

            isLoadingMandatoryBundles = true;

            while (mandatoryRequestQueue.Count > 0)
            {
                // The request stays at the head while it runs, so StopLoading can reach it through
                // the queue.
                var currentRequest = mandatoryRequestQueue.Peek();
                currentRequest.ProgressChanged += OnMandatoryLoadingProgressChanged;
                yield return currentRequest.Perform();
                currentRequest.ProgressChanged -= OnMandatoryLoadingProgressChanged;

                if (currentRequest.IsSuccessful)
                {
                    var weight = mandatoryLoadingWeights.GetValueOrDefault(currentRequest.BundlePath, 0f);
                    mandatoryLoadingProgress += weight;
                    mandatoryRequestQueue.Dequeue();
                    continue;
                }

                // Any failure abandons the remaining requests; the failing request's error is what
                // onComplete receives.
                mandatoryRequestQueue.Clear();

                onComplete.TryInvoke(currentRequest.Error);
                isLoadingMandatoryBundles = false;
                isInternetNeeded = false;
                yield break;
            }

            onComplete.TryInvoke(AssetBundleError.NoError);
            isLoadingMandatoryBundles = false;
            isInternetNeeded = false;
        }

        /// <summary>
        /// Progress is the completed weights plus the running request's fraction of its own weight.
        /// With 0.4 done and the 0.5 request half loaded, it reports 0.65.
        /// </summary>
        private void OnMandatoryLoadingProgressChanged(string path, float progress)
        {
            var weight = mandatoryLoadingWeights.GetValueOrDefault(path, 0f);
            float resultProgress = mandatoryLoadingProgress + progress * weight;
            ProgressChanged(resultProgress);
        }

        private void AddRequestToQueue(ABManifest.Bundle bundle, TargetQueue targetQueue, RequestTarget requestTarget)
        {
            AssetBundleLoaderRequest request;

            if (requestTarget == RequestTarget.Cache)
            {
                request = new LoadFromCacheRequest(bundle.path);
            }
            else
            {
                // Downloaded bundles are written under the persistent AssetBundles folder and
                // recorded in the cache with their key and hash only when the load reports no
                // error.
                Action<AssetBundleError> saveInCache = error =>
                {
                    if (error == AssetBundleError.NoError)
                    {
                        abCache.SaveAssetBundleToCache(bundle.path, bundle.key, bundle.hashKey);
                    }
                };

                var savePath = Application.persistentDataPath + "/AssetBundles/" + bundle.path;
                request = new LoadFromServerRequest(bundle.path, bundle.FileSizeInMegabytes, this, savePath, saveInCache);
            }

            if (targetQueue == TargetQueue.Optional)
            {
                optionalRequestQueue.Enqueue(request);
            }
            else
            {
                mandatoryRequestQueue.Enqueue(request);
            }
        }

        /// <summary>
        /// Ready means every streaming-manifest bundle at or below the level is already loaded. A
        /// missing streaming manifest or loader counts as ready.
        /// </summary>
        [CommandHandler]
        public bool IsContentReady(int sagaLevel)
        {
            if (abCache.StreamingManifest == null || abLoader == null)
                return true;

            var contentNotReady = abCache.StreamingManifest.bundles
                .Where(b => b.sagaLevel <= sagaLevel)
                .Any(b => !abLoader.LoadedBundlesKeys.Contains(b.path));

            Debug.Log(contentNotReady ? "Content not ready" : "Content ready");
            return !contentNotReady;
        }

        [CommandHandler]
        public string[] BundlesToBeLoaded(int sagaLevel)
        {
            var bundles = abCache.StreamingManifest.bundles
                .Where(b => b.sagaLevel <= sagaLevel)
                .Where(b => !abLoader.LoadedBundlesKeys.Contains(b.path))
                .Select(b => b.path).ToArray();

            Debug.Log(string.Join(",", bundles));

            return bundles;
        }

        [CommandHandler]
        public void LoadAdditionalContentFor(int sagaLevel)
        {
            Action<bool> loadCompleteAction = isSuccess =>
            {
                Discord.Log.Info("Additional content loading " + (isSuccess ? "successful" : "failed"));
            };

            LoadAdditionalContent(sagaLevel, loadCompleteAction);
        }

        /// <summary>
        /// Interrupts loading in the shared loader and every queued mandatory request; the optional
        /// queue is left as is.
        /// </summary>
        public void StopLoading()
        {
            abLoader.InterruptServerLoading();

            mandatoryRequestQueue.ForEach(r => r.Interrupt());
        }

        public void LoadAdditionalContent(int sagaLevel, Action<bool> onComplete)
        {
            if (IsContentReady(sagaLevel))
            {
                onComplete(true);
                return;
            }

            ABBehaviour.StartCoroutine(LoadAdditionalContentProcess(sagaLevel, onComplete));
        }

        /// <summary>
        /// The missing list comes from the streaming manifest, but bundle details come from the
        /// remote manifest, which is fetched first if absent. A failed fetch raises LoadingFailed
        /// for the first missing path. Cached bundles are read from cache and the rest downloaded,
        /// all through the mandatory queue.
        /// </summary>
        private IEnumerator LoadAdditionalContentProcess(int sagaLevel, Action<bool> onComplete)
        {
            var bundlesToLoad = BundlesToBeLoaded(sagaLevel);

            if (bundlesToLoad.Length == 0)
            {
                onComplete(true);
                yield break;
            }

            if (remoteManifest == null)
            {
                bool manifestLoaded = false;
                yield return new LoadManifestRequest(loadedManifest =>
                {
                    if (loadedManifest == null)
                        return;

                    manifestLoaded = true;
                    remoteManifest = loadedManifest;
                }).Perform();

                if (!manifestLoaded)
                {
                    OnLoadingFailed(bundlesToLoad[0]);
                    onComplete(false);
                    yield break;
                }
            }

            foreach (var bundlePath in bundlesToLoad)
            {
                var bundle = remoteManifest.bundles.Find(b => b.path == bundlePath);
                if (bundle == null)
                {
                    OnLoadingFailed(bundlePath);
                    continue;
                }

                var requestTarget = !abCache.HasBundleInCache(bundlePath, null) ? RequestTarget.Server : RequestTarget.Cache;
                AddRequestToQueue(bundle, TargetQueue.Mandatory, requestTarget);
            }

            yield return MandatoryLoadingCoroutine(error => { onComplete(error == AssetBundleError.NoError && IsContentReady(sagaLevel)); });
        }

        public void OnLoadingStarted(string bundlePath)
        {
            LoadingStarted(bundlePath);
        }

        public void OnLoadingFailed(string bundlePath)
        {
            LoadingFailed(bundlePath);
        }

        public void OnLoadingSuccessful(string bundlePath, float time)
        {
            LoadingSuccessful(bundlePath, time);
        }

        /// <summary>
        /// Always false while the remote manifest is missing or outdated, since the update list is
        /// then empty.
        /// </summary>
        public bool UpdateAvailable() => GetBundlesToUpdate(currentSagaLevel).ToList().Count > 0;

        /// <summary>
        /// Queues a server download for every bundle at or below the level whose hash-matched copy
        /// is not cached, then opens the initialization gate.
        /// </summary>
        public void PerformUpdating()
        {
            foreach (var bundlePath in GetBundlesToUpdate(currentSagaLevel))
            {
                var bundle = remoteManifest.bundles.Find(b => b.path == bundlePath);
                AddRequestToQueue(bundle, TargetQueue.Mandatory, RequestTarget.Server);
            }

            initializationQueueReady = true;
        }

        /// <summary>
        /// Returns a lazy sequence over the remote manifest, so each enumeration re-queries the
        /// cache.
        /// </summary>
        private IEnumerable<string> GetBundlesToUpdate(int sagaLevel)
        {
            if (IsRemoteManifestOutdated())
                return new List<string>();

            Func<ABManifest.Bundle, bool> requirementsChecker =
                b => b.sagaLevel <= sagaLevel && !abCache.HasBundleInCache(b.path, b.hashKey);
            return remoteManifest.bundles.Where(requirementsChecker).Select(b => b.path);
        }

        /// <summary>
        /// Outdated means missing, versionless, or differing from the app version in component
        /// count. A negative comparison result of up to four components also counts. Any of these
        /// suppresses updates.
        /// </summary>
        private bool IsRemoteManifestOutdated()
        {
            if (remoteManifest == null)
            {
                Discord.Log.Warning("Cannot reach manifest.json to check for updates!");
                return true;
            }

            if (remoteManifest.version == null)
            {
                Discord.Log.Warning("Remote manifest version is empty!");
                return true;
            }

            bool hasDifferentLength;
            var compareResult = Tools.CompareVersions(remoteManifest.version, currentVersion, out hasDifferentLength, 4);

            if (hasDifferentLength)
            {
                Discord.Log.Info("Remote manifest outdated! Different version length!");
                return true;
            }

            if (compareResult < 0)
            {
                Discord.Log.Info("Remote manifest outdated!");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks bundles above the given level whose hash-matched copy is not cached; a missing
        /// manifest yields none.
        /// </summary>
        private IEnumerable<string> GetBundlesForBackgroundLoading(int sagaLevel = 1)
        {
            if (remoteManifest == null)
            {
                Discord.Log.Warning("Cannot reach manifest.json to check for updates!");
                return new List<string>();
            }

            Func<ABManifest.Bundle, bool> requirementsChecker =
                b => b.sagaLevel > sagaLevel && !abCache.HasBundleInCache(b.path, b.hashKey);
            return remoteManifest.bundles.Where(requirementsChecker).Select(b => b.path);
        }

        private static void ShowInsufficientSpaceDialog()
        {
            DefaultUiManager.ShowStandaloneWindow("InsufficientSpaceStandaloneWindow");
        }

        /// <summary>
        /// Blocks on the first streaming-manifest bundle at or below the level that is not loaded,
        /// logging its path.
        /// </summary>
        private bool IsApplicationReadyToStart(int level)
        {
            Predicate<ABManifest.Bundle> levelChecker = b =>
                b.sagaLevel <= level && !abLoader.LoadedBundlesKeys.Contains(b.path);

            var bundleToCheck = abCache.StreamingManifest.bundles.Find(levelChecker);
            if (bundleToCheck != null)
            {
                Discord.Log.Warning("App cannot start, asset bundle {0} needed", bundleToCheck.path);
            }

            return bundleToCheck == null;
        }

        /// <summary>
        /// Written to disk only; the level in use stays fixed until the next launch reads the file.
        /// </summary>
        public void SaveSagaLevel(int level)
        {
            File.WriteAllText(SageLevelFilePath, level.ToString());
        }

        /// <summary>
        /// A missing or unparsable file yields level 1.
        /// </summary>
        private static int LoadSagaLevel()
        {
            if (!File.Exists(SageLevelFilePath))
                return 1;

            var sagaLevelText = File.ReadAllText(SageLevelFilePath);

            int sagaLevel;
            return int.TryParse(sagaLevelText, out sagaLevel) ? sagaLevel : 1;
        }

        private static void SaveUserGroup(string userGroup)
        {
            File.WriteAllText(UserGroupFilePath, userGroup);
        }

        /// <summary>
        /// Returns null when no file exists; the constructor then substitutes the offline group.
        /// </summary>
        private static string LoadUserGroup()
        {
            return !File.Exists(UserGroupFilePath) ? null : File.ReadAllText(UserGroupFilePath);
        }

        /// <summary>
        /// Enables background downloads and queues every bundle above the current level that is not
        /// cached. It then restarts the background coroutine so only one ever runs. With no remote
        /// manifest nothing is queued.
        /// </summary>
        public void ActivateBackgroundLoading()
        {
            canDownloadInBackground = true;

            var forBackgroundLoading = GetBundlesForBackgroundLoading(currentSagaLevel);

            foreach (var bundlePath in forBackgroundLoading)
            {
                var bundle = remoteManifest.bundles.Find(b => b.path == bundlePath);
                AddRequestToQueue(bundle, TargetQueue.Optional, RequestTarget.Server);
            }

            if (backgroundLoadingProcess != null)
                ABBehaviour.StopCoroutine(backgroundLoadingProcess);

            backgroundLoadingProcess = ABBehaviour.StartCoroutine(BackgroundLoadingProcess());
        }

        /// <summary>
        /// Polls every 15 seconds. It runs the head optional request only when downloads are
        /// allowed and no mandatory load is active. Success moves on at once; failure keeps the
        /// request at the head and retries after 15 seconds.
        /// </summary>
        private IEnumerator BackgroundLoadingProcess()
        {
            while (true)
            {
                if (canDownloadInBackground && !isLoadingMandatoryBundles && optionalRequestQueue.Count > 0)
                {
                    var request = optionalRequestQueue.Peek();
                    yield return request.Perform();

                    if (request.IsSuccessful)
                    {
                        optionalRequestQueue.Dequeue();
                        continue;
                    }

                    yield return new WaitForSeconds(15f);
                    continue;
                }

                yield return new WaitForSeconds(15f);
            }
        }

        /// <summary>
        /// Selects a cache read or a server download with caching when building a request.
        /// </summary>
        private enum RequestTarget
        {
            Cache,
            Server
        }

        /// <summary>
        /// Mandatory requests block startup or content loads; optional ones run only in the
        /// background coroutine.
        /// </summary>
        private enum TargetQueue
        {
            Mandatory,
            Optional
        }

    }
}
