// Stand-in for the Boomlagoon.JSON library (JSONObject, JSONArray, JSONValue); parsing is done by System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

    /// <summary>One JSON value; only the member that matches Type is set.</summary>
    public class JSONValue
    {
        public JSONValueType Type { get; private set; }
        public string Str { get; private set; }
        public double Number { get; private set; }
        public JSONObject Obj { get; private set; }
        public JSONArray Array { get; private set; }
        public bool Boolean { get; private set; }

        public JSONValue(string str) { if (str == null) Type = JSONValueType.Null; else { Type = JSONValueType.String; Str = str; } }
        public JSONValue(double number) { Type = JSONValueType.Number; Number = number; }
        public JSONValue(bool boolean) { Type = JSONValueType.Boolean; Boolean = boolean; }
        public JSONValue(JSONObject obj) { if (obj == null) Type = JSONValueType.Null; else { Type = JSONValueType.Object; Obj = obj; } }
        public JSONValue(JSONArray array) { if (array == null) Type = JSONValueType.Null; else { Type = JSONValueType.Array; Array = array; } }

        /// <summary>
        /// Boomlagoon's JSONValue also converts a bool implicitly. Here a bool needs the
        /// JSONValue(bool) constructor, because bool does not convert to double.
        /// </summary>
        public static implicit operator JSONValue(string str) { return new JSONValue(str); }
        public static implicit operator JSONValue(double number) { return new JSONValue(number); }
        public static implicit operator JSONValue(JSONObject obj) { return new JSONValue(obj); }
        public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }

        internal static JSONValue FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return new JSONValue(JSONObject.FromElement(e));
                case JsonValueKind.Array: return new JSONValue(JSONArray.FromElement(e));
                case JsonValueKind.String: return new JSONValue(e.GetString());
                case JsonValueKind.Number: return new JSONValue(e.GetDouble());
                case JsonValueKind.True: return new JSONValue(true);
                case JsonValueKind.False: return new JSONValue(false);
                default: return new JSONValue((string)null);
            }
        }

        internal void Write(StringBuilder sb)
        {
            switch (Type)
            {
                case JSONValueType.String: sb.Append(JsonSerializer.Serialize(Str)); break;
                case JSONValueType.Number: sb.Append(Number.ToString("R", CultureInfo.InvariantCulture)); break;
                case JSONValueType.Boolean: sb.Append(Boolean ? "true" : "false"); break;
                case JSONValueType.Object: Obj.Write(sb); break;
                case JSONValueType.Array: Array.Write(sb); break;
                default: sb.Append("null"); break;
            }
        }

        /// <summary>The value as JSON text.</summary>
        public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }

        internal static T ParseRoot<T>(string text, JsonValueKind kind, System.Func<JsonElement, T> build) where T : class
        {
            if (text == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                    return doc.RootElement.ValueKind == kind ? build(doc.RootElement) : null;
            }
            catch (JsonException) { return null; }
        }
    }

    /// <summary>A JSON object; keys keep the order they were added in, a repeated key replaces the value.</summary>
    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private readonly List<KeyValuePair<string, JSONValue>> mValues = new List<KeyValuePair<string, JSONValue>>();

        public void Add(string key, JSONValue value)
        {
            value = value ?? new JSONValue((string)null);
            int i = mValues.FindIndex(p => p.Key == key);
            if (i >= 0) mValues[i] = new KeyValuePair<string, JSONValue>(key, value);
            else mValues.Add(new KeyValuePair<string, JSONValue>(key, value));
        }

        public bool ContainsKey(string key) { return mValues.Any(p => p.Key == key); }

        private JSONValue GetValue(string key) { return mValues.FirstOrDefault(p => p.Key == key).Value; }

        /// <summary>A string as it is, any other value as its JSON text (numbers in invariant culture); null if absent or null.</summary>
        public string GetString(string key)
        {
            JSONValue v = GetValue(key);
            if (v == null || v.Type == JSONValueType.Null) return null;
            return v.Type == JSONValueType.String ? v.Str : v.ToString();
        }

        /// <summary>true, a non-zero number, or the strings "true" / "1"; false otherwise or if absent.</summary>
        public bool GetBoolean(string key)
        {
            JSONValue v = GetValue(key);
            if (v == null) return false;
            switch (v.Type)
            {
                case JSONValueType.Boolean: return v.Boolean;
                case JSONValueType.Number: return v.Number != 0;
                case JSONValueType.String: return v.Str == "1" || v.Str.ToLowerInvariant() == "true";
                default: return false;
            }
        }

        /// <summary>The array under key, or null if absent or not an array.</summary>
        public JSONArray GetArray(string key) { JSONValue v = GetValue(key); return v == null ? null : v.Array; }

        /// <summary>Null when the text is not a JSON object.</summary>
        public static JSONObject Parse(string text) { return JSONValue.ParseRoot(text, JsonValueKind.Object, FromElement); }

        internal static JSONObject FromElement(JsonElement e)
        {
            JSONObject o = new JSONObject();
            foreach (JsonProperty p in e.EnumerateObject()) o.Add(p.Name, JSONValue.FromElement(p.Value));
            return o;
        }

        internal void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < mValues.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(JsonSerializer.Serialize(mValues[i].Key)).Append(':');
                mValues[i].Value.Write(sb);
            }
            sb.Append('}');
        }

        public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return mValues.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : IEnumerable<JSONValue>
    {
        private readonly List<JSONValue> mValues = new List<JSONValue>();

        public void Add(JSONValue value) { mValues.Add(value ?? new JSONValue((string)null)); }

        public int Length { get { return mValues.Count; } }

        /// <summary>Null when the text is not a JSON array.</summary>
        public static JSONArray Parse(string text) { return JSONValue.ParseRoot(text, JsonValueKind.Array, FromElement); }

        internal static JSONArray FromElement(JsonElement e)
        {
            JSONArray a = new JSONArray();
            foreach (JsonElement v in e.EnumerateArray()) a.Add(JSONValue.FromElement(v));
            return a;
        }

        internal void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < mValues.Count; i++)
            {
                if (i > 0) sb.Append(',');
                mValues[i].Write(sb);
            }
            sb.Append(']');
        }

        public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }

        public IEnumerator<JSONValue> GetEnumerator() { return mValues.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
