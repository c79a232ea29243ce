/*
 * In-memory Storage that keeps every value as a serialized string keyed by name. Typed Get and Put
 * go through the injected SerializationProvider, while the string variants store raw text
 * unchanged. Save does nothing, this class never raises OnSave, and IsFreezed is only stored.
 */
using System;
using System.Collections.Generic;
using UnityDI;

namespace Discord
{
  public class MemoryStorage : Storage
  {
    [Dependency]
    protected SerializationProvider serializationProvider;

    private Dictionary<string, string> cache = new Dictionary<string, string>();

    public string GetSerialized(string key) {
      if (cache.ContainsKey(key)) {
        return cache[key];
      }

      return null;
    }

    public void PutSerialized(KeyValuePair<string, string> keyValuePair) {
      cache[keyValuePair.Key] = keyValuePair.Value;
    }

    public T Get<T>(string key) where T : class, new() {
      var result = default(T);

      if (cache.ContainsKey(key)) {
        // Keys that are absent return null without calling the provider.
        result = serializationProvider.deserialize<T>(cache[key]);
      }

      return result;
    }

    public void Put<T>(string key, T data) where T : class, new() {
      cache[key] = serializationProvider.serialize(data);
    }

    public void Put(string key, string data) {
      cache[key] = data;
    }

    public bool Remove(string key) {
      // A missing key gives false.
      return cache.ContainsKey(key) && cache.Remove(key);
    }

    public virtual void Clear() {
      // A new dictionary is assigned, so one obtained earlier from Data keeps its old entries.
      cache = new Dictionary<string, string>();
    }
    public void Append(Dictionary<string, string> newStorage) {
      // Incoming entries overwrite existing keys with the same name.
      foreach (var entry in newStorage) {
        PutSerialized(entry);
      }
    }

    public void Save(bool immediatly=false) {}

    public bool IsFreezed { get; set; }

    /// <summary>
    /// The live dictionary is returned, so changes to it change this storage.
    /// </summary>
    public Dictionary<string, string> Data { get { return cache; } }

    public event Action OnSave;
  }
}
