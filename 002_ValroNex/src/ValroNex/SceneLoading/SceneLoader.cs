/*
 * Loads one scene at a time behind a loading screen. LoadSceneAsync starts the load with
 * activation held back and runs StartLoadingScene on the core. That coroutine shows the screen for
 * at least one second and saves storage. It then waits for the load, raises BeforeSceneWillLoad,
 * activates the scene and animates the screen out. The core's scene-loaded event calls
 * OnSceneLoaded, which notifies listeners. loadingSceneName and asyncOperation mark a load in
 * progress; FinishLoading clears them.
 */
using Discord;
using UnityDI;
using UnityEngine;
using System.Collections;
using System;

using Opencoding.CommandHandlerSystem;

namespace ValroNex.SceneLoading {
    [InjectableObject]
    public class SceneLoader : IDependent {
        private const string LOADING_SCREEN_ASSET = "SceneLoaderPortrait";

        /// <summary>
        /// Used twice, before activation and after it, so every load shows the screen for at least
        /// two seconds in total.
        /// </summary>
        private readonly float MINIMAL_LOADING_DURATION = 1f;

        public event OnLoadSceneDelegate BeforeSceneWillLoad = delegate { };
        public event OnLoadSceneDelegate NextSceneLoaded = delegate { };
        public event OnLoadSceneDelegate OnLoadScene = delegate { };

        public string PreviousSceneName { get; private set; }
        public bool IsAnySceneLoadingRightNow { get { return loadingSceneName != null; } }

        [Dependency]
        protected Core core;

        [Dependency]
        protected ValroNex.Audio.AudioManager audioManager;

        [Dependency]
        protected CloudStorage storage;

        private AsyncOperation asyncOperation;
        private GameObject instance;
        private string loadingSceneName;
        private OnLoadSceneDelegate onNextSceneLoadedCallback;
        
        public void OnInjected() {
            core.onSceneLoaded += OnSceneLoaded;
            CommandHandlers.RegisterCommandHandlers(this);
        }

        private void OnSceneLoaded() {
            // The handlers are copied and then cleared before they are called, so NextSceneLoaded
            // subscribers run for one load only. Handlers added during the call wait for the next
            // load.
            var nextSceneLoaded = NextSceneLoaded;

            NextSceneLoaded = (x) => { };

            var currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            if (OnLoadScene != null) {
                OnLoadScene.Invoke(currentScene.name);
            }
            nextSceneLoaded.Invoke(currentScene.name);

            // The one-shot callback from LoadScene is called and then dropped.
            if (onNextSceneLoadedCallback != null) {
                onNextSceneLoadedCallback(currentScene.name);
                onNextSceneLoadedCallback = null;
            }
        }

        public void LoadStart(Action onFinish = null) {
            LoadSceneAsync("StartScene", onFinish);
        }

        public void LoadMatch(Action onFinish = null) {
            LoadSceneAsync("Match", onFinish);
        }

        /// <summary>
        /// The callback is stored after the load starts. The coroutine stops at its first wait, so
        /// the scene cannot finish before this assignment.
        /// </summary>
        public void LoadScene(string name, OnLoadSceneDelegate onNextSceneLoaded = null) {
            LoadSceneAsync(name);
            onNextSceneLoadedCallback = onNextSceneLoaded;
        }

        [CommandHandler(Name = "LoadScene")]
        protected void LoadSceneAsync(string name, Action onFinish = null) {
            Check.NotNull(name, "Name of scene you want to load is null");
            // A second load while one is running fails these checks, because both fields stay set
            // until FinishLoading.
            Check.IsNull(asyncOperation, "Other scene is loading right now");
            Check.IsNull(loadingSceneName, "Loading scene name is not null : {0} when you try to load new scene {1}",
                loadingSceneName,
                name);
            PreviousSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            loadingSceneName = name;
            asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name);
            // With activation held back, Unity stops progress at 0.9; the coroutine waits for that
            // value before it allows the switch.
            asyncOperation.allowSceneActivation = false;
            core.StartCoroutine(StartLoadingScene(onFinish));
        }

        private IEnumerator StartLoadingScene(Action onFinish = null) {
            InstantiateScreen();
            audioManager.PlaySound("loading_start");
            yield return new WaitForSeconds(MINIMAL_LOADING_DURATION);
            ((Storage)storage).Save(true);
            while(asyncOperation.progress < 0.9f) {
                yield return null;
            }

            AllowLoadScene();
            // After activation, progress goes on to 1.
            while(asyncOperation.progress < 1f) {
                yield return null;
            }

            // The loading screen needs an Animator in its children; the SceneLoaded flag plays its
            // closing animation.
            instance.GetComponentInChildren<Animator>().SetBool("SceneLoaded", true);
            audioManager.PlaySound("loading_finish");
            yield return new WaitForSeconds(MINIMAL_LOADING_DURATION);
            // onFinish runs before FinishLoading, so inside it IsAnySceneLoadingRightNow is still
            // true, and starting another load there would fail the checks.
            if (onFinish != null) {
                onFinish();
            }

            FinishLoading();
            core.StartCoroutine(UnloadUnused());
        }

        private IEnumerator UnloadUnused() {
            // A garbage collection and a 0.1 second pause come before
            // Resources.UnloadUnusedAssets, which the coroutine waits on.
            GC.Collect();
            yield return new WaitForSeconds(0.1f);
            var unloadUnused = Resources.UnloadUnusedAssets();
            
            yield return unloadUnused;
        }

        private void InstantiateScreen() {
            var prefab = AssetBundles.AssetBundleManager.Instance.ResourceLoad<GameObject>(LOADING_SCREEN_ASSET);
            instance = BaseMonoBehaviour.InstantiateGameObject(prefab, null, null);
            // Keeps the loading screen alive across the scene switch until FinishLoading destroys
            // it.
            UnityEngine.Object.DontDestroyOnLoad(instance);
        }

        private void AllowLoadScene() {
            Check.NotNull(loadingSceneName, "Loading scene name is null");
            // Listeners get the target scene name just before it replaces the current scene.
            BeforeSceneWillLoad.Invoke(loadingSceneName);
            asyncOperation.allowSceneActivation = true;
        }

        private void FinishLoading() {
            Check.NotNull(asyncOperation, "AsyncOperation is null");

            BaseMonoBehaviour.Destroy(instance);
            asyncOperation = null;
            loadingSceneName = null;
        }
    }
}
