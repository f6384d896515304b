// Stand-in for Mono.Android's Android.OS: bundles of saved state and extras.
using System.Collections.Generic;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle() { }

        public Bundle(Bundle other) { if (other != null) foreach (var kv in other._values) _values[kv.Key] = kv.Value; }

        public bool ContainsKey(string key) => key != null && _values.ContainsKey(key);
        public ICollection<string> KeySet() => _values.Keys;
        public int Size() => _values.Count;
        public bool IsEmpty => _values.Count == 0;

        public void PutString(string key, string value) => _values[key] = value;
        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;
        public string GetString(string key, string defaultValue) => _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public void PutInt(string key, int value) => _values[key] = value;
        public int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public void PutBoolean(string key, bool value) => _values[key] = value;
        public bool GetBoolean(string key, bool defaultValue = false) => _values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;

        public void PutAll(Bundle other) { if (other != null) foreach (var kv in other._values) _values[kv.Key] = kv.Value; }

        public void Remove(string key) => _values.Remove(key);
        public void Clear() => _values.Clear();
    }
}
