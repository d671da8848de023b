// Stand-in for Mono.Android's Java.Lang and Java.Interop bindings (the Java object base the app's classes derive from).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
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
        /// <summary>
        /// Only the handle is stored, and no JNI reference is made or released.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; protected set; }
        /// <summary>
        /// Name and SimpleName come from the .NET type, not from a Java class name.
        /// </summary>
        public Class Class => new Class(GetType());
        public bool IsDisposed { get; private set; }
        public void Dispose() { Dispose(true); IsDisposed = true; GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static explicit operator string(Object value) => value?.ToString();
        /// <summary>
        /// Boxes into the private Boxed type, not into Java.Lang.Integer as Mono.Android does, and
        /// the explicit int cast throws InvalidCastException for any other Object.
        /// </summary>
        public static implicit operator Object(int value) => new Boxed(value);
        public static explicit operator int(Object value) => (int)((Boxed)value).Value;
        public static implicit operator Object(byte[] value) => value == null ? null : new Boxed(value);
        public static explicit operator byte[](Object value) => (byte[])((Boxed)value)?.Value;
        sealed class Boxed : Object
        {
            public readonly object Value;
            public Boxed(object value) { Value = value; }
            public override string ToString() => Value.ToString();
            public override bool Equals(object o) => o is Boxed b && Equals(Value, b.Value);
            public override int GetHashCode() => Value.GetHashCode();
        }
    }

    public sealed class Class : Object
    {
        readonly Type mType;
        public Class(Type type) { mType = type; }
        public string Name => mType.FullName;
        public string SimpleName => mType.Name;
    }

    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequence(int start, int end);
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string mValue;
        public String(string value) { mValue = value ?? string.Empty; }
        public char CharAt(int index) => mValue[index];
        public int Length() => mValue.Length;
        public ICharSequence SubSequence(int start, int end) => new String(mValue.Substring(start, end - start));
        public IEnumerator<char> GetEnumerator() => mValue.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => mValue.GetEnumerator();
        public override string ToString() => mValue;
        public override bool Equals(object obj) => obj is String s ? s.mValue == mValue : obj is string t && t == mValue;
        public override int GetHashCode() => mValue.GetHashCode();
    }

    public class Throwable : System.Exception, IJavaObject, IJavaPeerable
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, Throwable cause) : base(message, cause) { }
        public Throwable(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; }
        public virtual string LocalizedMessage => Message;
        public Throwable Cause => InnerException as Throwable;
        public void Dispose() { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, Throwable cause) : base(message, cause) { }
        public Exception(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class Error : Throwable
    {
        public Error() { }
        public Error(string message) : base(message) { }
        public Error(string message, Throwable cause) : base(message, cause) { }
        public Error(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class UnsatisfiedLinkError : Error
    {
        public UnsatisfiedLinkError() { }
        public UnsatisfiedLinkError(string message) : base(message) { }
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    public sealed class Runnable : Object, IRunnable
    {
        readonly Action mHandler;
        public Runnable(Action handler) { mHandler = handler; }
        public void Run() => mHandler?.Invoke();
    }

    public class Thread : Object, IRunnable
    {
        [ThreadStatic] static Thread sCurrent;
        readonly IRunnable mTarget;
        readonly Action mAction;
        System.Threading.Thread mThread;

        public Thread() { }
        public Thread(string threadName) { Name = threadName; }
        public Thread(Action runHandler) { mAction = runHandler; }
        public Thread(IRunnable runnable) { mTarget = runnable; }
        protected Thread(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public string Name { get; set; }
        public bool IsAlive => mThread != null && mThread.IsAlive;

        public static Thread CurrentThread()
        {
            if (sCurrent == null)
                sCurrent = new Thread(System.Threading.Thread.CurrentThread.Name);
            return sCurrent;
        }

        public virtual void Start()
        {
            // Runs as a background thread, so the process may exit while it runs, unlike a Java
            // thread, which is not a daemon by default, and a second Start starts another thread
            // where Java throws.
            mThread = new System.Threading.Thread(() => { sCurrent = this; Run(); }) { IsBackground = true, Name = Name };
            mThread.Start();
        }

        public virtual void Run()
        {
            if (mAction != null)
                mAction();
            else
                mTarget?.Run();
        }

        public void Join() => mThread?.Join();
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }

    public sealed class JavaSystem : Object
    {
        public static void LoadLibrary(string libName)
        {
            // FFmpegKit's own libraries: the FFmpegKit stand-in replaces them
            if (Array.IndexOf(Com.Arthenica.Ffmpegkit.FFmpegKitConfig.sReplacedLibraries, libName) >= 0)
            {
                return;
            }
            // beside DorriTor.dll, as the app's package holds it, else the system's copy (Debian's is versioned: libavformat.so.59)
            string fileName = "lib" + libName + ".so";
            IEnumerable<string> paths = new[] { Path.Combine(AppContext.BaseDirectory, fileName) }
                .Concat(Directory.EnumerateDirectories("/usr/lib", "*-linux-*").SelectMany(dir => Directory.EnumerateFiles(dir, fileName + "*")));
            foreach (string path in paths)
            {
                if (System.IO.File.Exists(path) && NativeLibrary.TryLoad(path, out _))
                {
                    return;
                }
            }
            throw new UnsatisfiedLinkError("dlopen failed: library \"" + fileName + "\" not found");
        }
    }

    public sealed class Math : Object
    {
        /// <summary>
        /// Java gives 0 for NaN and clamps to the int range, and this cast promises neither.
        /// </summary>
        public static int Round(float a) => (int)System.Math.Floor(a + 0.5f);
        public static long Round(double a) => (long)System.Math.Floor(a + 0.5d);
    }
}

namespace Java.Lang.Ref
{
    public class WeakReference : Java.Lang.Object
    {
        readonly System.WeakReference mReferent;
        public WeakReference(Java.Lang.Object referent) { mReferent = new System.WeakReference(referent); }
        public Java.Lang.Object Get() => mReferent.Target as Java.Lang.Object;
    }
}

namespace Java.Security
{
    internal sealed class Placeholder { }
}
