using System;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

namespace ValroNex
{
    public static class Strings
    {
        public const string Path = "Strings/";

        public static event Action onLanguageChanged = delegate { };

        private static Dictionary<string, string> table;

        public static SystemLanguage Language { get; private set; }

        public static string Get(string key)
        {
            if (table == null)
                Load(SystemLanguage.English);
            string value;
            return key != null && table.TryGetValue(key, out value) ? value : key;
        }

        public static bool Load(SystemLanguage language)
        {
            var asset = Resources.Load<TextAsset>(Path + language);
            if (asset == null)
            {
                if (table == null)
                    table = new Dictionary<string, string>();
                return false;
            }

            var loaded = new Dictionary<string, string>();
            foreach (var entry in fsJsonParser.Parse(asset.text).AsDictionary)
                loaded[entry.Key] = entry.Value.AsString;
            table = loaded;
            Language = language;
            onLanguageChanged();
            return true;
        }
    }
}
