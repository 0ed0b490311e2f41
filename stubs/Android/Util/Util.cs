// Stand-in for Android.Util (Mono.Android): Log (kept in the host's log, see AndroidHost.Log),
// IAttributeSet (the attributes of a view in a layout file), DisplayMetrics and TypedValue.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Util
{
    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
    }

    public static class Log
    {
        public static int Verbose(string tag, string msg) => Write(LogPriority.Verbose, tag, msg);
        public static int Debug(string tag, string msg) => Write(LogPriority.Debug, tag, msg);
        public static int Info(string tag, string msg) => Write(LogPriority.Info, tag, msg);
        public static int Warn(string tag, string msg) => Write(LogPriority.Warn, tag, msg);
        public static int Error(string tag, string msg) => Write(LogPriority.Error, tag, msg);
        public static int Error(string tag, string msg, Java.Lang.Exception e) => Write(LogPriority.Error, tag, msg + ": " + e?.Message);
        public static int WriteLine(LogPriority priority, string tag, string msg) => Write(priority, tag, msg);

        private static int Write(LogPriority priority, string tag, string msg)
        {
            Android.App.AndroidHost.AddLog($"{priority.ToString()[0]}/{tag}: {msg}");
            return 0;
        }
    }

    /// <summary>
    /// The attributes of one view in a layout file. Names are the attributes' local names without
    /// their prefix ("id", "text", "MvxBind"); namespace arguments are not needed and ignored.
    /// </summary>
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
        bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);
        int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);

        /// <summary>All attributes by local name (stand-in only).</summary>
        IReadOnlyDictionary<string, string> Values { get; }
    }

    /// <summary>An IAttributeSet over a dictionary (stand-in only).</summary>
    public sealed class AttributeSet : IAttributeSet
    {
        private readonly List<KeyValuePair<string, string>> list;

        public AttributeSet(IReadOnlyDictionary<string, string> values)
        {
            Values = values ?? new Dictionary<string, string>();
            list = Values.ToList();
        }

        public IReadOnlyDictionary<string, string> Values { get; }
        public int AttributeCount => list.Count;
        public string GetAttributeName(int index) => list[index].Key;
        public string GetAttributeValue(int index) => list[index].Value;
        public string GetAttributeValue(string namespaceUri, string name) => Values.TryGetValue(name, out var v) ? v : null;

        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
        {
            var v = GetAttributeValue(namespaceUri, attribute);
            return v == null ? defaultValue : string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
        }

        public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue)
        {
            var v = GetAttributeValue(namespaceUri, attribute);
            return v != null && int.TryParse(v, out var i) ? i : defaultValue;
        }

        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
        {
            var v = GetAttributeValue(namespaceUri, attribute);
            if (v == null)
            {
                return defaultValue;
            }
            var id = Android.App.AndroidHost.ResourceTable.IdOfReference(v);
            return id != 0 ? id : defaultValue;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 3f;
        public int DensityDpi { get; set; } = 480;
        public float ScaledDensity { get; set; } = 3f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Xdpi { get; set; } = 480;
        public float Ydpi { get; set; } = 480;
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip:
                    return value * metrics.Density;
                case ComplexUnitType.Sp:
                    return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt:
                    return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In:
                    return value * metrics.Xdpi;
                case ComplexUnitType.Mm:
                    return value * metrics.Xdpi / 25.4f;
                default:
                    return value;
            }
        }
    }
}
