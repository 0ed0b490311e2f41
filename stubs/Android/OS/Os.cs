// Stand-in for Android.OS (Mono.Android): Bundle, Build (the device reports API level 28) and IBinder.
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        M = 23,
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    /// <summary>Key-value state: nothing is saved across runs here, the host passes null on create.</summary>
    public class Bundle : Java.Lang.Object
    {
        private readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(System.StringComparer.Ordinal);

        public void Put(string key, object value) => values[key] = value;

        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;

        public IEnumerable<string> KeySet() => values.Keys.ToList();
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }
}
