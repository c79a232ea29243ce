// Stand-in for the FullSerializer library: fsData, the JSON value tree, and fsResult.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    /// <summary>
    /// fsData keeps one boxed value, and that value's runtime type gives Type, with any unmatched
    /// value counted as Array. AsDouble also reads an Int64 and AsInt64 truncates a Double, so 2.9
    /// gives 2. The other accessors throw InvalidCastException on a mismatch.
    /// </summary>
    public enum fsDataType { Array, Object, Double, Int64, Boolean, String, Null }

    public sealed class fsData
    {
        private object value;

        public fsData() { }
        public fsData(bool b) { value = b; }
        public fsData(double f) { value = f; }
        public fsData(long i) { value = i; }
        public fsData(string s) { value = s; }
        public fsData(Dictionary<string, fsData> dict) { value = dict; }
        public fsData(List<fsData> list) { value = list; }

        public static fsData Null => new fsData();
        public static fsData CreateDictionary() { return new fsData(new Dictionary<string, fsData>()); }

        public fsDataType Type
        {
            get
            {
                switch (value)
                {
                    case null: return fsDataType.Null;
                    case bool _: return fsDataType.Boolean;
                    case double _: return fsDataType.Double;
                    case long _: return fsDataType.Int64;
                    case string _: return fsDataType.String;
                    case Dictionary<string, fsData> _: return fsDataType.Object;
                    default: return fsDataType.Array;
                }
            }
        }

        public bool IsNull => value == null;
        public bool IsDictionary => value is Dictionary<string, fsData>;

        public double AsDouble => value is long l ? l : Cast<double>();
        public long AsInt64 => value is double d ? (long)d : Cast<long>();
        public bool AsBool => Cast<bool>();
        public string AsString => Cast<string>();
        public Dictionary<string, fsData> AsDictionary => Cast<Dictionary<string, fsData>>();
        public List<fsData> AsList => Cast<List<fsData>>();

        private T Cast<T>()
        {
            if (value is T t)
                return t;
            throw new InvalidCastException($"fsData holds {Type}, not {typeof(T).Name}: {this}");
        }

        public override string ToString() { return fsJsonPrinter.CompressedJson(this); }
    }

    public struct fsResult
    {
        private string message;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Fail(string message) { return new fsResult { Failed = true, message = message }; }

        public bool Failed { get; private set; }
        public bool Succeeded => !Failed;
        public string FormattedMessages => message ?? "";

        public fsResult AssertSuccess()
        {
            if (Failed)
                throw new Exception("Serialization failed: " + message);
            return this;
        }

        // No warnings are produced here, so this is AssertSuccess.
        public fsResult AssertSuccessWithoutWarnings() { return AssertSuccess(); }
    }
}
