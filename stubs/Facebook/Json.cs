// Stand-in for the Facebook C# SDK's JSON types (not the SDK's code): JsonObject, JsonArray and
// SimpleJson, with the parsing and printing handed on to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook
{
    /// <summary>A JSON object that keeps its keys in the order they were added.</summary>
    public class JsonObject : IDictionary<string, object>
    {
        /// <summary>
        /// JsonObject here is only a dictionary, so member access through dynamic, as in result.id,
        /// fails. The SDK's JsonObject answers such access from its keys.
        /// </summary>
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string key]
        {
            get { return values[key]; }
            set { if (!values.ContainsKey(key)) keys.Add(key); values[key] = value; }
        }

        public ICollection<string> Keys { get { return keys.ToList(); } }
        public ICollection<object> Values { get { return keys.Select(k => values[k]).ToList(); } }
        public int Count { get { return keys.Count; } }
        public bool IsReadOnly { get { return false; } }
        public void Add(string key, object value) { values.Add(key, value); keys.Add(key); }
        public bool ContainsKey(string key) { return values.ContainsKey(key); }
        public bool Remove(string key) { keys.Remove(key); return values.Remove(key); }
        public bool TryGetValue(string key, out object value) { return values.TryGetValue(key, out value); }
        public void Add(KeyValuePair<string, object> item) { Add(item.Key, item.Value); }
        public void Clear() { keys.Clear(); values.Clear(); }
        public bool Contains(KeyValuePair<string, object> item) { return values.Contains(item); }
        public void CopyTo(KeyValuePair<string, object>[] array, int index) { this.ToList().CopyTo(array, index); }
        public bool Remove(KeyValuePair<string, object> item) { return Contains(item) && Remove(item.Key); }
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return keys.Select(k => new KeyValuePair<string, object>(k, values[k])).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    public class JsonArray : List<object>
    {
        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    public static class SimpleJson
    {
        public static string SerializeObject(object json) { return JsonConvert.SerializeObject(json); }

        /// <summary>Parses JSON into JsonObject, JsonArray, string, long, double, bool or null.</summary>
        public static object DeserializeObject(string json)
        {
            var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return Convert(JToken.ReadFrom(reader));
        }

        public static T DeserializeObject<T>(string json)
        {
            if (typeof(T) == typeof(JsonObject) || typeof(T) == typeof(object)) return (T)DeserializeObject(json);
            if (typeof(T) == typeof(Dictionary<string, object>))
                return (T)(object)((JsonObject)DeserializeObject(json)).ToDictionary(p => p.Key, p => p.Value);
            return JsonConvert.DeserializeObject<T>(json);
        }

        private static object Convert(JToken token)
        {
            switch (token)
            {
                case JObject o:
                    var obj = new JsonObject();
                    foreach (var p in o.Properties()) obj.Add(p.Name, Convert(p.Value));
                    return obj;
                case JArray a:
                    var array = new JsonArray();
                    array.AddRange(a.Select(Convert));
                    return array;
                case JValue v:
                    return v.Value;
                default:
                    return null;
            }
        }
    }
}
