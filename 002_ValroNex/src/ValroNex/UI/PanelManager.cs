/*
 * Per-scene registry of panels by name, cleared before each scene load. RegisterPanel checks that
 * the name is non-empty, not already registered and present in the portrait container, then stores
 * the panel and renames its GameObject to the key. SwitchOrientation rebuilds every registered
 * panel: it instantiates the prefab for the key under the old panel's parent, lets the new panel
 * copy state through BuildFrom, and destroys the old object.
 */
using Discord;
using ValroNex.SceneLoading;
using System;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;

namespace ValroNex.UI
{
    [InjectableObject(InjectableScope.Scene)]
    public class PanelManager : IDependent
    {
        [Dependency]
        protected SceneLoader sceneLoader;

        [Dependency("panelsContainerPortrait")]
        protected GameObjectsContainer panelsContainerPortrait;

        private readonly Dictionary<string, PanelBehaviour> panels = new Dictionary<string, PanelBehaviour>();

        public void OnInjected()
        {
            sceneLoader.BeforeSceneWillLoad += x => panels.Clear();
        }

        internal void RegisterPanel(string panelName, PanelBehaviour panelBehaviour)
        {
            Check.False(string.IsNullOrEmpty(panelName), "Name of panel you want to register is null or empty");
            Check.False(panels.ContainsKey(panelName), "Panel with name {0} is already registered. Registered panels: {1}", panelName, panels.Keys);
            Check.True(panelsContainerPortrait.Contains(panelName), "Panels Container Portrait does not contains panel with name {0}. Container: {1}", panelName, panelsContainerPortrait);

            panels.Add(panelName, panelBehaviour);
            panelBehaviour.name = panelName;
        }

        /// <summary>
        /// For an unknown name this logs an error and returns null, so callers must handle null.
        /// </summary>
        internal PanelBehaviour GetPanel(string panelName)
        {
            if (panels.ContainsKey(panelName))
            {
                return panels[panelName];
            }
            else
            {
                Log.Error("There is no panel with name {0}. Registered panels is {1}", panelName, panels.Keys);
                return null;
            }
        }

        internal void SwitchOrientation(ScreenOrientation orientation)
        {
            // The loop runs over a snapshot and the registry is emptied first. Replacement panels
            // register themselves in PanelBehaviour.Awake, so they pass the duplicate-name check
            // and do not change the dictionary being enumerated.
            var allPanels = new Dictionary<string, PanelBehaviour>(panels);
            panels.Clear();

            foreach (var panelEntry in allPanels)
            {
                var panelBehaviour = panelEntry.Value;
                var prefab = GetCurrentOrientationPanelPrefab(panelEntry.Key, orientation);
                var newPanelObj = BaseMonoBehaviour.InstantiateGameObject(prefab, panelBehaviour.transform.parent, null);
                var newPanel = newPanelObj.GetComponent<PanelBehaviour>();

                newPanel.name = panelEntry.Key;
                newPanel.BuildFrom(panelBehaviour.gameObject);

                BaseMonoBehaviour.Destroy(panelBehaviour.gameObject);
            }
        }

        /// <summary>
        /// The prefab is looked up by the panel's key in the container returned for the given
        /// orientation.
        /// </summary>
        private GameObject GetCurrentOrientationPanelPrefab(string key, ScreenOrientation orientation)
        {
            var containerForOrientation = GetCurrentOrientationContainer(orientation);
            return containerForOrientation.GetGameObject(key);
        }

        private GameObjectsContainer GetCurrentOrientationContainer(ScreenOrientation orientation)
        {
            GameObjectsContainer containerForOrientation = null;
            containerForOrientation = panelsContainerPortrait;

            return containerForOrientation;
        }
    }
}
