/*
 * Maps Inspector-set string keys to child objects so code can fetch a typed component from a list
 * row by key. Each lookup checks that the entry, its object and the component are not null.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityEngine;

public class ListElement : MonoBehaviour
{
    [SerializeField] private List<ElementInfo> elements;

    [Serializable]
    private class ElementInfo
    {
        public string key;
        public GameObject value;
    }

    public T GetElement<T>(string key)
    {
        // Find returns the first entry whose key matches, so duplicate keys after it are never
        // reached.
        ElementInfo element = elements.Find(x => x.key.Equals(key));
        Check.NotNull(element, "Has no element with key {0}", key);
        Check.NotNull(element.value, "Item in list element with key {0} is null", key);

        T component = element.value.GetComponent<T>();
        Check.NotNull(component, "Item in list element with key {0} has no components with type {1}", key, typeof(T).Name);
        return component;
    }
}
