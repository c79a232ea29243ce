// Stand-in for the FullSerializer library: fsJsonParser and fsJsonPrinter, through Newtonsoft.Json's JToken.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    /// <summary>
    /// Converts JSON text to fsData through a Newtonsoft.Json JToken, with date parsing off and
    /// floats read as Double, and prints by mapping back with ToToken. Null or empty input, or a
    /// JsonException, yields a failed fsResult, while the one-argument Parse throws instead.
    /// </summary>
    public static class fsJsonParser
    {
        public static fsData Parse(string input)
        {
            var result = Parse(input, out var data);
            result.AssertSuccess();
            return data;
        }

        public static fsResult Parse(string input, out fsData data)
        {
            data = fsData.Null;
            if (string.IsNullOrEmpty(input))
                return fsResult.Fail("No input");
            try
            {
                using (var reader = new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                    data = FromToken(JToken.ReadFrom(reader));
                return fsResult.Success;
            }
            catch (JsonException e)
            {
                return fsResult.Fail(e.Message);
            }
        }

        internal static fsData FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, fsData>();
                    foreach (var p in ((JObject)token).Properties())
                        dict[p.Name] = FromToken(p.Value);
                    return new fsData(dict);
                case JTokenType.Array:
                    return new fsData(token.Select(FromToken).ToList());
                case JTokenType.Integer:
                    var v = ((JValue)token).Value;
                    // An integer beyond Int64 range arrives as a BigInteger and is kept as a
                    // Double, so 2^64 becomes about 1.8446744073709552E19.
                    return v is System.Numerics.BigInteger b ? new fsData((double)b) : new fsData(Convert.ToInt64(v));
                case JTokenType.Float:
                    return new fsData(Convert.ToDouble(((JValue)token).Value));
                case JTokenType.Boolean:
                    return new fsData((bool)token);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return fsData.Null;
                case JTokenType.Date:
                    var date = ((JValue)token).Value;
                    return new fsData(date is DateTimeOffset dto ? dto.ToString("o") : ((DateTime)date).ToString("o"));
                case JTokenType.String:
                    return new fsData((string)token);
                default:
                    return new fsData(token.ToString(Formatting.None).Trim('"'));
            }
        }

        internal static JToken ToToken(fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Object:
                    var obj = new JObject();
                    foreach (var kv in data.AsDictionary)
                        obj[kv.Key] = ToToken(kv.Value ?? fsData.Null);
                    return obj;
                case fsDataType.Array:
                    return new JArray(data.AsList.Select(d => ToToken(d ?? fsData.Null)));
                case fsDataType.Double: return new JValue(data.AsDouble);
                case fsDataType.Int64: return new JValue(data.AsInt64);
                case fsDataType.Boolean: return new JValue(data.AsBool);
                case fsDataType.String: return new JValue(data.AsString);
                default: return JValue.CreateNull();
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data) { return fsJsonParser.ToToken(data).ToString(Formatting.None); }
        public static string PrettyJson(fsData data) { return fsJsonParser.ToToken(data).ToString(Formatting.Indented); }
    }
}
