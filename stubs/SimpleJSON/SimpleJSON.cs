// Stand-in for the SimpleJSON library: a JSON node tree read with System.Text.Json; missing keys give an empty node.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (var doc = JsonDocument.Parse(aJSON))
                return From(doc.RootElement);
        }

        private static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (var p in e.EnumerateObject())
                        obj[p.Name] = From(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (var item in e.EnumerateArray())
                        arr.Add(From(item));
                    return arr;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Number: return new JSONData(e.GetRawText()) { quoted = false };
                case JsonValueKind.True: return new JSONData("true") { quoted = false };
                case JsonValueKind.False: return new JSONData("false") { quoted = false };
                default: return new JSONNull();
            }
        }
    }

    public abstract class JSONNode
    {
        public virtual JSONNode this[string key] { get { return new JSONNull(); } set { } }
        public virtual JSONNode this[int index] { get { return new JSONNull(); } set { } }
        public virtual string Value { get { return null; } set { } }
        public virtual int Count => 0;
        public virtual void Add(string key, JSONNode item) { }
        public void Add(JSONNode item) { Add(null, item); }

        public int AsInt => (int)AsDouble;
        public float AsFloat => (float)AsDouble;
        public double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
        public bool AsBool => bool.TryParse(Value, out var b) ? b : !string.IsNullOrEmpty(Value) && AsDouble != 0;
        public virtual JSONArray AsArray => this as JSONArray ?? new JSONArray();

        public static implicit operator string(JSONNode node) { return node?.Value; }
        public static implicit operator JSONNode(string s) { return new JSONData(s); }

        internal static string Quote(string s) { return JsonSerializer.Serialize(s); }
    }

    public class JSONNull : JSONNode
    {
        public override string ToString() { return "null"; }
    }

    public class JSONData : JSONNode
    {
        private string value;
        internal bool quoted = true;
        public JSONData(string value) { this.value = value; }
        public override string Value { get { return value; } set { this.value = value; quoted = true; } }
        public override string ToString() { return quoted ? Quote(value) : value; }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> list = new List<JSONNode>();
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONNull(); }
            set { if (index >= 0 && index < list.Count) list[index] = value; else list.Add(value); }
        }
        public override int Count => list.Count;
        public override void Add(string key, JSONNode item) { list.Add(item); }
        public override string ToString() { return "[" + string.Join(",", list.Select(n => n?.ToString() ?? "null")) + "]"; }
    }

    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
        public override JSONNode this[string key]
        {
            // A missing key gives a new, detached JSONNull, so assigning through it stores
            // nothing. SimpleJSON instead returns a lazy node that adds the key on assignment, and
            // it overloads == so that such nodes compare equal to null, which this stub does not
            // do.
            get { return dict.TryGetValue(key, out var n) ? n : new JSONNull(); }
            set { dict[key] = value; }
        }
        public override int Count => dict.Count;
        public override void Add(string key, JSONNode item) { dict[key ?? Guid.NewGuid().ToString()] = item; }
        public override string ToString() { return "{" + string.Join(",", dict.Select(kv => Quote(kv.Key) + ":" + (kv.Value?.ToString() ?? "null"))) + "}"; }
    }
}
