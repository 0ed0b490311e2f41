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
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        private readonly List<string> categories = new List<string>();
        private readonly Bundle extras = new Bundle();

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

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public Bundle Extras => extras;

        /// <summary>The activity type this intent names, if any (stand-in of the ComponentName).</summary>
        public Type Component { get; set; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        /// <summary>The host has one task: flags change nothing here.</summary>
        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent PutExtra(string name, object value)
        {
            extras.Put(name, value);
            return this;
        }

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        /// <summary>The intent a chooser wraps, or this intent (stand-in only).</summary>
        public Intent Target => Action == ActionChooser && extras.Get(ExtraIntent) is Intent inner ? inner : this;

        /// <summary>A one-line description for the screen (stand-in only).</summary>
        public string Describe()
        {
            if (Action == ActionChooser)
            {
                return "chooser \"" + extras.Get(ExtraTitle) + "\": " + Target.Describe();
            }
            var parts = new List<string> { Action == null ? "(no action)" : Short(Action) };
            parts.AddRange(new[] { Component?.Name, Type == null ? null : "type=" + Type, Data == null ? null : "data=" + Data }.Where(p => p != null));
            if (categories.Count > 0)
            {
                parts.Add("categories=" + string.Join(",", categories.Select(Short)));
            }
            parts.AddRange(extras.KeySet().Select(key => Short(key) + "=\"" + extras.Get(key) + "\""));
            return string.Join(" ", parts);
        }

        private static string Short(string name) => name.Substring(name.LastIndexOf('.') + 1);

        public override string ToString() => "Intent { " + Describe() + " }";
    }
}
