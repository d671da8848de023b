// Stand-in for Mono.Android's Java.Lang and Java.Interop bindings (the Java object base the app's classes derive from).
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable { }
}

namespace Java.Lang
{
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; protected set; }
        public Class Class => new Class(GetType());
        public bool IsDisposed { get; private set; }
        public void Dispose() { Dispose(true); IsDisposed = true; GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }

    public sealed class Class : Object
    {
        readonly Type mType;
        public Class(Type type) { mType = type; }
        public string Name => mType.FullName;
        public string SimpleName => mType.Name;
    }
}
