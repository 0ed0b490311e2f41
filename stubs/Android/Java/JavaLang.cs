// Stand-in for Java.Lang (Mono.Android): Object as the base of the bound types, String and
// ICharSequence for formatted text, Class and Reflect.Field as far as 006's
// BottomNavigationViewUtils reflects on them, and the exceptions the stand-in throws.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Java.Lang
{
    /// <summary>Base of every bound Java type. Holds nothing of its own.</summary>
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        public Object()
        {
        }

        protected Object(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public IntPtr Handle => IntPtr.Zero;

        /// <summary>The Java class of this object (its .NET type here).</summary>
        public Class Class => new Class(GetType());

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public T JavaCast<T>() where T : class => this as T;

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(bool value) => new Boxed(value);
        public static implicit operator Object(int value) => new Boxed(value);
        public static implicit operator Object(long value) => new Boxed(value);
        public static implicit operator Object(double value) => new Boxed(value);
        public static implicit operator Object(Object[] value) => value == null ? null : new ObjectArray(value);

        public static Object FromArray<T>(T[] value) where T : Object => value == null ? null : new ObjectArray(value);
    }

    /// <summary>A boxed primitive handed across as a Java object.</summary>
    public sealed class Boxed : Object
    {
        public Boxed(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>A Java array handed across as one object (for example the Uri[] of a file chooser).</summary>
    public sealed class ObjectArray : Object
    {
        public ObjectArray(IEnumerable<Object> items)
        {
            Items = items.ToArray();
        }

        public IReadOnlyList<Object> Items { get; }

        public override string ToString() => "[" + string.Join(", ", Items.Select(i => i?.ToString())) + "]";
    }

    public interface ICharSequence : IEnumerable<char>
    {
        int Length();
        char CharAt(int index);
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public int Length() => value.Length;
        public char CharAt(int index) => value[index];
        public override string ToString() => value;
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => value.GetEnumerator();
        public override bool Equals(object obj) => obj is String s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action action;

        public Runnable(Action action)
        {
            this.action = action;
        }

        public virtual void Run() => action?.Invoke();
    }

    public sealed class Class : Object
    {
        public Class(Type type)
        {
            Type = type;
        }

        /// <summary>The .NET type this class stands for.</summary>
        public Type Type { get; }

        public string Name => Type.FullName;
        public string SimpleName => Type.Name;

        public static Class FromType(Type type) => new Class(type);

        public Reflect.Field GetDeclaredField(string name) => new Reflect.Field(Type, name);

        public override string ToString() => "class " + Type.FullName;
    }

    public class Exception : System.Exception
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, System.Exception inner) : base(message, inner)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }

        public RuntimeException(string message, System.Exception inner) : base(message, inner)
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

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    /// <summary>
    /// A field found by name. The stand-in's views keep no private Java fields, so setting one
    /// is recorded and otherwise does nothing.
    /// </summary>
    public sealed class Field : Java.Lang.Object
    {
        internal Field(Type owner, string name)
        {
            Owner = owner;
            Name = name;
        }

        public Type Owner { get; }
        public string Name { get; }
        public bool Accessible { get; set; }

        public void SetBoolean(Java.Lang.Object target, bool value)
        {
            if (target is Android.Views.View view)
            {
                view.JavaFields[Name] = value;
            }
        }

        public bool GetBoolean(Java.Lang.Object target)
        {
            return target is Android.Views.View view && view.JavaFields.TryGetValue(Name, out var v) && v is bool b && b;
        }
    }
}
