// Stand-in for Android.OS (Mono.Android): Bundle, Build (the device reports API level 28),
// Environment (external storage inside the device's data folder) and IBinder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Base = 1,
        IceCreamSandwich = 14,
        JellyBean = 16,
        JellyBeanMr1 = 17,
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
    }

    public static class Build
    {
        public static string Model => "VelreRen stand-in device";
        public static string Manufacturer => "stand-in";
        public static string Brand => "stand-in";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Release => "9";
            public static int Sdk => (int)SdkInt;
        }
    }

    /// <summary>Key-value state: nothing is saved across runs here, the host passes null on create.</summary>
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
            {
                foreach (var kv in other.values)
                {
                    values[kv.Key] = kv.Value;
                }
            }
        }

        public ICollection<string> KeySet() => values.Keys.ToList();
        public int Size() => values.Count;
        public bool IsEmpty => values.Count == 0;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public void Remove(string key) => values.Remove(key);
        public void Clear() => values.Clear();
        public void PutAll(Bundle other) { foreach (var kv in other.values) values[kv.Key] = kv.Value; }

        public void PutString(string key, string value) => values[key] = value;
        public void PutInt(string key, int value) => values[key] = value;
        public void PutLong(string key, long value) => values[key] = value;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public void PutDouble(string key, double value) => values[key] = value;
        public void PutFloat(string key, float value) => values[key] = value;
        public void PutStringArray(string key, string[] value) => values[key] = value;
        public void PutStringArrayList(string key, IList<string> value) => values[key] = value;
        public void PutBundle(string key, Bundle value) => values[key] = value;
        public void PutParcelable(string key, Java.Lang.Object value) => values[key] = value;
        public void PutSerializable(string key, Java.Lang.Object value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
        public string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public long GetLong(string key, long defaultValue = 0) => values.TryGetValue(key, out var v) && v is long l ? l : defaultValue;
        public bool GetBoolean(string key, bool defaultValue = false) => values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;
        public double GetDouble(string key, double defaultValue = 0) => values.TryGetValue(key, out var v) && v is double d ? d : defaultValue;
        public float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public string[] GetStringArray(string key) => values.TryGetValue(key, out var v) ? v as string[] : null;
        public IList<string> GetStringArrayList(string key) => values.TryGetValue(key, out var v) ? v as IList<string> : null;
        public Bundle GetBundle(string key) => values.TryGetValue(key, out var v) ? v as Bundle : null;
        public Java.Lang.Object GetParcelable(string key) => values.TryGetValue(key, out var v) ? v as Java.Lang.Object : null;
        public Java.Lang.Object GetSerializable(string key) => GetParcelable(key);
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;

        public override string ToString() => "Bundle[" + string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)) + "]";
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    /// <summary>External storage: a folder inside the device's data folder.</summary>
    public static class Environment
    {
        public const string MediaMounted = "mounted";
        public static string DirectoryPictures => "Pictures";
        public static string DirectoryDownloads => "Download";
        public static string DirectoryDocuments => "Documents";
        public static string DirectoryDcim => "DCIM";

        public static string ExternalStorageState => MediaMounted;

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = Path.Combine(Android.App.AndroidHost.DataFolder, "sdcard");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = Path.Combine(ExternalStorageDirectory.Path, type ?? string.Empty);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}
