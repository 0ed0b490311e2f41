// Stand-in for Java.Lang (Mono.Android): Object as the base of the bound types, String and
// ICharSequence for formatted text, Class and Reflect.Field as far as the app's
// BottomNavigationViewUtils reflects on them, and the exceptions the stand-in throws.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Java.Lang
{
    /// <summary>Base of every bound Java type. Holds nothing of its own.</summary>
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        public IntPtr Handle => IntPtr.Zero;

        /// <summary>The Java class of this object (its .NET type here).</summary>
        public Class Class => new Class();

        public void Dispose()
        {
        }

        public static implicit operator Object(Object[] value) => value == null ? null : new ObjectArray(value);
    }

    /// <summary>A Java array handed across as one object (for example the Uri[] of a file chooser).</summary>
    public sealed class ObjectArray : Object
    {
        public ObjectArray(IEnumerable<Object> items)
        {
            Items = items.ToArray();
        }

        public IReadOnlyList<Object> Items { get; }
    }

    public interface ICharSequence : IEnumerable<char>
    {
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public override string ToString() => value;
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => value.GetEnumerator();
    }

    public sealed class Class : Object
    {
        public Reflect.Field GetDeclaredField(string name) => new Reflect.Field();
    }

    public class RuntimeException : System.Exception
    {
        public RuntimeException(string message, System.Exception inner = null) : base(message, inner)
        {
        }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    /// <summary>A field found by name. The stand-in's views keep no private Java fields, so setting one does nothing.</summary>
    public sealed class Field : Java.Lang.Object
    {
        public bool Accessible { get; set; }

        public void SetBoolean(Java.Lang.Object target, bool value)
        {
        }
    }
}
