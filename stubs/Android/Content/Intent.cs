// Stand-in for Android.Content.Intent (Mono.Android). An intent that names an activity type is
// started by the host; one that names none (share, view a URL, pick or capture an image, a
// chooser) is recorded by the host as a started intent, and a pick or capture asked for a result
// waits for the device's answer.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 268435456,
        ClearTop = 67108864,
        ClearTask = 32768,
        SingleTop = 536870912,
        NoHistory = 1073741824,
        NoAnimation = 65536,
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        ReorderToFront = 131072,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";

        private readonly List<string> categories = new List<string>();
        private Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(Context packageContext, Java.Lang.Class cls) : this(packageContext, cls?.Type)
        {
        }

        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Type = other.Type;
            Component = other.Component;
            Flags = other.Flags;
            categories.AddRange(other.categories);
            if (other.extras != null)
            {
                extras = new Bundle(other.extras);
            }
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ICollection<string> Categories => categories;

        /// <summary>The activity type this intent names, if any (stand-in of the ComponentName).</summary>
        public Type Component { get; set; }

        public string DataString => Data?.ToString();
        public Bundle Extras => extras == null ? null : new Bundle(extras);

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetClass(Context packageContext, Type type) { Component = type; return this; }
        public Intent SetPackage(string packageName) => this;

        private Bundle Ensure() => extras ?? (extras = new Bundle());

        public Intent PutExtra(string name, string value) { Ensure().PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { Ensure().PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { Ensure().PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Ensure().PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { Ensure().PutDouble(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { Ensure().PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { Ensure().PutBundle(name, value); return this; }
        public Intent PutExtra(string name, Java.Lang.Object value) { Ensure().PutParcelable(name, value); return this; }
        public Intent PutExtras(Bundle bundle) { Ensure().PutAll(bundle); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) { Ensure().PutStringArrayList(name, value); return this; }

        public bool HasExtra(string name) => extras != null && extras.ContainsKey(name);
        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras?.GetInt(name, defaultValue) ?? defaultValue;
        public long GetLongExtra(string name, long defaultValue) => extras?.GetLong(name, defaultValue) ?? defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => extras?.GetBoolean(name, defaultValue) ?? defaultValue;
        public double GetDoubleExtra(string name, double defaultValue) => extras?.GetDouble(name, defaultValue) ?? defaultValue;
        public string[] GetStringArrayExtra(string name) => extras?.GetStringArray(name);
        public Bundle GetBundleExtra(string name) => extras?.GetBundle(name);
        public Java.Lang.Object GetParcelableExtra(string name) => extras?.GetParcelable(name);
        public void RemoveExtra(string name) => extras?.Remove(name);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => CreateChooser(target, title?.ToString());

        /// <summary>The intent a chooser wraps, or this intent (stand-in only).</summary>
        public Intent Target => Action == ActionChooser && GetParcelableExtra(ExtraIntent) is Intent inner ? inner : this;

        /// <summary>A one-line description for the screen (stand-in only).</summary>
        public string Describe()
        {
            var parts = new List<string>();
            if (Action == ActionChooser)
            {
                parts.Add("chooser \"" + GetStringExtra(ExtraTitle) + "\":");
                parts.Add(Target.Describe());
                return string.Join(" ", parts);
            }
            parts.Add(ShortAction(Action));
            if (Component != null)
            {
                parts.Add(Component.Name);
            }
            if (Type != null)
            {
                parts.Add("type=" + Type);
            }
            if (Data != null)
            {
                parts.Add("data=" + Data);
            }
            if (categories.Count > 0)
            {
                parts.Add("categories=" + string.Join(",", categories.Select(ShortAction)));
            }
            if (extras != null)
            {
                foreach (var key in extras.KeySet().OrderBy(k => k, StringComparer.Ordinal))
                {
                    var value = extras.Get(key);
                    var shown = value is string[] arr ? string.Join(",", arr) : value?.ToString();
                    parts.Add(ShortAction(key) + "=\"" + shown + "\"");
                }
            }
            return string.Join(" ", parts);
        }

        private static string ShortAction(string action)
        {
            if (action == null)
            {
                return "(no action)";
            }
            var i = action.LastIndexOf('.');
            return i >= 0 ? action.Substring(i + 1) : action;
        }

        public override string ToString() => "Intent { " + Describe() + " }";
    }
}
