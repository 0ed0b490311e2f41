// Stand-in for Android.Content.PM (Mono.Android): the enums that [Activity] attributes and
// permission checks use.
using System;

namespace Android.Content.PM
{
    public enum Permission
    {
        Granted = 0,
        Denied = -1,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    [Flags]
    public enum ConfigChanges
    {
        Locale = 4,
        Orientation = 128,
        ScreenSize = 1024,
    }
}
