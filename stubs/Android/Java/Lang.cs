// Stand-in for Mono.Android's Java.Lang, Java.Interop and Android.Runtime: the base object with its handle, boxed booleans, exceptions, casts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.Runtime
{
    // Every object that lives on the Java side has a handle; a disposed one has IntPtr.Zero.
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    // Gives the libraries' Resource classes (static fields) the ids of the app's Resource class (constants), matched by kind and name.
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
            var kinds = System.AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).Where(t => t.DeclaringType?.Name == "Resource").ToList();
            var ids = kinds.SelectMany(k => k.GetFields().Where(f => f.IsLiteral && f.FieldType == typeof(int)).Select(f => (Key: k.Name + "." + f.Name, Id: (int)f.GetRawConstantValue())))
                .GroupBy(x => x.Key).ToDictionary(g => g.Key, g => g.First().Id);
            foreach (var field in kinds.SelectMany(k => k.GetFields(BindingFlags.Public | BindingFlags.Static)).Where(f => !f.IsLiteral && !f.IsInitOnly && f.FieldType == typeof(int)))
                if (ids.TryGetValue(field.DeclaringType.Name + "." + field.Name, out var id))
                    field.SetValue(null, id);
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try { return assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }

    // Marks a parameter whose int values are given as an enum.
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Java.Lang
{
    using Android.Runtime;

    public class Object : IJavaObject
    {
        static long s_lastHandle;
        IntPtr _handle = new IntPtr(Interlocked.Increment(ref s_lastHandle));

        public Object() { }

        public Object(IntPtr handle, JniHandleOwnership transfer) { if (handle != IntPtr.Zero) _handle = handle; }

        public IntPtr Handle => _handle;

        public void Dispose()
        {
            Dispose(true);
            _handle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    public sealed class Boolean : Object
    {
        public static readonly Boolean True = new Boolean(true);
        public static readonly Boolean False = new Boolean(false);

        public Boolean(bool value) { Value = value; }

        public bool Value { get; }

        public bool BooleanValue() => Value;

        public static implicit operator bool(Boolean value) => value.Value;

        public override string ToString() => Value ? "true" : "false";
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }
}

namespace Java.Interop
{
    using Android.Runtime;

    public static class JavaObjectExtensions
    {
        // The same Java object seen through another of its interfaces; an object that is not one throws.
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            if (instance == null) return null;
            if (instance is TResult result) return result;
            throw new InvalidCastException($"Unable to convert instance of type '{instance.GetType().FullName}' to type '{typeof(TResult).FullName}'.");
        }
    }
}
