// Stand-in for Android.Content.ISharedPreferences / ISharedPreferencesEditor and
// Android.Preferences.PreferenceManager (Mono.Android). Each preferences file is a JSON file in
// the device's data folder (shared_prefs/NAME.json), written on Commit/Apply, so a second run on
// the same data folder starts with the same values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    internal sealed class JsonSharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private readonly string path;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly object gate = new object();

        public JsonSharedPreferences(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        values[p.Name] = Read(p.Value);
                    }
                }
            }
        }

        private static object Read(JsonElement e)
        {
            var type = e.GetProperty("type").GetString();
            var v = e.GetProperty("value");
            switch (type)
            {
                case "string": return v.ValueKind == JsonValueKind.Null ? null : v.GetString();
                case "bool": return v.GetBoolean();
                case "int": return v.GetInt32();
                case "long": return v.GetInt64();
                case "float": return v.GetSingle();
                case "set": return v.EnumerateArray().Select(x => x.GetString()).ToList();
                default: return null;
            }
        }

        public IDictionary<string, object> All
        {
            get
            {
                lock (gate)
                {
                    return new Dictionary<string, object>(values);
                }
            }
        }

        public bool Contains(string key)
        {
            lock (gate)
            {
                return values.ContainsKey(key);
            }
        }

        private T Get<T>(string key, T defValue)
        {
            lock (gate)
            {
                if (!values.TryGetValue(key, out var v))
                {
                    return defValue;
                }
                if (v is T t)
                {
                    return t;
                }
                if (v == null && default(T) == null)
                {
                    return defValue;
                }
                throw new InvalidCastException($"Preference '{key}' holds a {v?.GetType().Name}, not a {typeof(T).Name}");
            }
        }

        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);

        public ICollection<string> GetStringSet(string key, ICollection<string> defValues)
        {
            var list = Get<List<string>>(key, null);
            return list != null ? new List<string>(list) : defValues;
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private void Write(Dictionary<string, object> changes, ISet<string> removals, bool clear)
        {
            lock (gate)
            {
                if (clear)
                {
                    values.Clear();
                }
                foreach (var key in removals)
                {
                    values.Remove(key);
                }
                foreach (var kv in changes)
                {
                    values[kv.Key] = kv.Value;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var stream = new MemoryStream())
                {
                    using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                    {
                        w.WriteStartObject();
                        foreach (var kv in values.OrderBy(k => k.Key, StringComparer.Ordinal))
                        {
                            w.WriteStartObject(kv.Key);
                            switch (kv.Value)
                            {
                                case string s: w.WriteString("type", "string"); w.WriteString("value", s); break;
                                case bool b: w.WriteString("type", "bool"); w.WriteBoolean("value", b); break;
                                case int i: w.WriteString("type", "int"); w.WriteNumber("value", i); break;
                                case long l: w.WriteString("type", "long"); w.WriteNumber("value", l); break;
                                case float f: w.WriteString("type", "float"); w.WriteNumber("value", f); break;
                                case List<string> set:
                                    w.WriteString("type", "set");
                                    w.WriteStartArray("value");
                                    foreach (var x in set)
                                    {
                                        w.WriteStringValue(x);
                                    }
                                    w.WriteEndArray();
                                    break;
                                default: w.WriteString("type", "string"); w.WriteNull("value"); break;
                            }
                            w.WriteEndObject();
                        }
                        w.WriteEndObject();
                    }
                    File.WriteAllBytes(path, stream.ToArray());
                }
            }
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly JsonSharedPreferences owner;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            private readonly HashSet<string> removals = new HashSet<string>();
            private bool clear;

            public Editor(JsonSharedPreferences owner)
            {
                this.owner = owner;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                if (value == null)
                {
                    return Remove(key);
                }
                changes[key] = value;
                removals.Remove(key);
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values?.ToList());

            public ISharedPreferencesEditor Remove(string key)
            {
                changes.Remove(key);
                removals.Add(key);
                return this;
            }

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            public bool Commit()
            {
                owner.Write(changes, removals, clear);
                return true;
            }

            public void Apply() => Commit();
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context)
        {
            return Android.App.AndroidHost.Preferences(Android.App.AndroidHost.PackageName + "_preferences");
        }
    }
}
