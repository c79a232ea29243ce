using System.Collections.Generic;
using System.IO;
using FullSerializer;
using UnityDI;
using UnityEngine;

namespace Discord
{
    public interface SerializationProvider
    {
        string serialize<T>(T obj) where T : class;
        T deserialize<T>(string str) where T : class;
        void AddConverterType<T>() where T : FullSerializer.fsBaseConverter;
        void RemoveConverterType<T>() where T : FullSerializer.fsBaseConverter;
    }

    public interface Storage
    {
        T Get<T>(string key) where T : class, new();
        void Put<T>(string key, T data) where T : class, new();
        bool Remove(string key);
        void Clear();
        void Save(bool immediatly = false);
        bool IsFreezed { get; set; }
    }

    public interface CloudStorage : Storage
    {
    }

    public interface LocalStorage : Storage
    {
    }

    public class DataContainer<T> where T : class
    {
        public T Data;

        public void Set(T data)
        {
            Data = data;
        }
    }

    // The player's data: a JSON object of each key's serialized value, kept in persistentDataPath/storage.db.
    [InjectableObject(InjectableScope.Singleton, typeof(Storage), typeof(CloudStorage), typeof(LocalStorage))]
    public class FileStorage : MemoryStorage, Storage, CloudStorage, LocalStorage, IDependent
    {
        public static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "storage.db"); }
        }

        public void OnInjected()
        {
            if (File.Exists(FilePath))
            {
                foreach (var entry in fsJsonParser.Parse(File.ReadAllText(FilePath)).AsDictionary)
                {
                    PutSerialized(new KeyValuePair<string, string>(entry.Key, fsJsonPrinter.CompressedJson(entry.Value)));
                }
            }
        }

        public new void Save(bool immediatly = false)
        {
            if (IsFreezed)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var file = fsData.CreateDictionary();
            foreach (var entry in Data)
            {
                file.AsDictionary[entry.Key] = fsJsonParser.Parse(entry.Value);
            }
            File.WriteAllText(FilePath, fsJsonPrinter.PrettyJson(file));
        }

        public void Delete()
        {
            Clear();
            File.Delete(FilePath);
        }
    }
}
