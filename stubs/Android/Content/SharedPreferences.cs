// Stand-in for Android.Content.ISharedPreferences / ISharedPreferencesEditor (Mono.Android). Each
// preferences file is a JSON file in the device's data folder (shared_prefs/NAME.json, each key
// as {"type": "string", "value": ...}), written on Commit, so a second run on the same data folder
// starts with the same values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    internal sealed class JsonSharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private readonly string path;
        private readonly SortedDictionary<string, string> values = new SortedDictionary<string, string>(StringComparer.Ordinal);

        public JsonSharedPreferences(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        values[p.Name] = p.Value.GetProperty("value").GetString();
                    }
                }
            }
        }

        public bool Contains(string key) => values.ContainsKey(key);

        public string GetString(string key, string defValue) => values.TryGetValue(key, out var v) && v != null ? v : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly JsonSharedPreferences owner;
            private readonly Dictionary<string, string> changes = new Dictionary<string, string>();

            public Editor(JsonSharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                changes[key] = value;
                return this;
            }

            /// <summary>
            /// Always returns true here; a failed write throws instead of giving false as Android's
            /// commit does.
            /// </summary>
            public bool Commit()
            {
                foreach (var kv in changes)
                {
                    if (kv.Value == null)
                    {
                        owner.values.Remove(kv.Key);
                    }
                    else
                    {
                        owner.values[kv.Key] = kv.Value;
                    }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(owner.path));
                File.WriteAllText(owner.path, JsonSerializer.Serialize(owner.values.ToDictionary(kv => kv.Key, kv => new { type = "string", value = kv.Value }), new JsonSerializerOptions { WriteIndented = true }));
                return true;
            }
        }
    }
}
