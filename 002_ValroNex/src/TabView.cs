/*
 * Tab switcher in which each tab's key is its content object's name. Awake binds each button to
 * ShowTab and records the tab that starts active. SelectTab simulates a pointer click on the tab's
 * button, so it follows the same path as a user click. ShowTab hides every tab, shows the match,
 * updates ITabButton selection states and raises TabChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TabView : MonoBehaviour
{
    [Serializable]
    private class TabInfo
    {
        public Button button;
        public GameObject tabObject;
        [HideInInspector]
        public string key;
    }

    [SerializeField] private List<TabInfo> tabs = new List<TabInfo>();
    public event Action<string> TabChanged = delegate {};

    private string currentTab;
    public string CurrentTab { get { return currentTab; } }

    public void Awake() 
    {
        foreach (var tab in tabs)
        {
            // The key is copied into a local, so each click lambda captures its own tab's name.
            String key = tab.tabObject.name;
            tab.key = key;

            tab.button.onClick.RemoveAllListeners();
            tab.button.onClick.AddListener(() => ShowTab(key));

            // If several tab objects start active, the last one in the list becomes currentTab.
            if (tab.tabObject.activeSelf)
            {
                currentTab = tab.tabObject.name;
            }
        }
    }

    public void SelectTab(string key) 
    {
        TabInfo tab = tabs.Find(x => x.tabObject.name.Equals(key));
        // An unknown key does nothing, and TabChanged is not raised.
        if (tab != null)
        {
            ExecuteEvents.Execute<IPointerClickHandler>(tab.button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }

    private void ShowTab(string tabKey) 
    {
        currentTab = tabKey;
        foreach (var tab in tabs)
        {
            tab.tabObject.SetActive(false);
            ITabButton tabButton = tab.button.GetComponent<ITabButton>();
            if (tabButton != null) tabButton.SetSelected(false);
        }

        // This matches on the key assigned in Awake. If no tab matches, all tabs stay hidden, yet
        // TabChanged still fires with that key.
        TabInfo tab_r = tabs.Find(x => x.key.Equals(tabKey));
        if (tab_r != null) 
        {
            tab_r.tabObject.SetActive(true);
            ITabButton tabButton = tab_r.button.GetComponent<ITabButton>();
            if (tabButton != null) tabButton.SetSelected(true);
        }

        TabChanged(tabKey);
    }
}
