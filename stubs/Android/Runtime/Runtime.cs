// Stand-in for Android.Runtime (Mono.Android): the interface, enum and attribute that bound code
// and the app's classes carry.
using System;

namespace Android.Runtime
{
    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }

    /// <summary>Names the Java class of a .NET type. Kept for the reader; nothing uses it here.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
        }
    }
}
