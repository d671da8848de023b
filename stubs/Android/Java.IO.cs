// Stand-in for Mono.Android's Java.IO and Java.Nio namespaces (files, streams and buffers over .NET's).
using System;
using System.IO;

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";
        readonly string mPath;

        public File(string pathname) { mPath = pathname ?? string.Empty; }
        /// <summary>
        /// Path.Combine drops the parent when child is rooted, so new File("a", "/b") gives "/b"
        /// here, where Java gives "a/b".
        /// </summary>
        public File(string parent, string child) { mPath = System.IO.Path.Combine(parent ?? string.Empty, child); }
        public File(File parent, string child) : this(parent?.mPath, child) { }

        public string Path => mPath;
        public string AbsolutePath => System.IO.Path.GetFullPath(mPath);
        public string Name => System.IO.Path.GetFileName(mPath);
        public bool Exists() => System.IO.File.Exists(mPath) || Directory.Exists(mPath);

        public bool Mkdirs()
        {
            if (Directory.Exists(mPath))
                return false;
            // If a file already stands at this path, CreateDirectory throws, where Java's mkdirs
            // returns false.
            Directory.CreateDirectory(mPath);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(mPath)) { System.IO.File.Delete(mPath); return true; }
            if (Directory.Exists(mPath) && Directory.GetFileSystemEntries(mPath).Length == 0) { Directory.Delete(mPath); return true; }
            return false;
        }

        public override string ToString() => mPath;
    }

    public abstract class InputStream : Java.Lang.Object
    {
        public abstract int Read();
        public virtual int Read(byte[] b) => Read(b, 0, b.Length);
        public virtual int Read(byte[] b, int off, int len)
        {
            int n = 0;
            for (int c; n < len && (c = Read()) >= 0; n++)
                b[off + n] = (byte)c;
            return n == 0 && len > 0 ? -1 : n;
        }
        public virtual void Close() { }
    }

    public abstract class OutputStream : Java.Lang.Object
    {
        public abstract void Write(int b);
        public virtual void Write(byte[] b) => Write(b, 0, b.Length);
        public virtual void Write(byte[] b, int off, int len) { for (int i = 0; i < len; i++) Write(b[off + i]); }
        public virtual void Flush() { }
        public virtual void Close() { }
    }

    public class FileInputStream : InputStream
    {
        readonly FileStream mStream;
        public FileInputStream(string name)
        {
            // Only an IOException becomes FileNotFoundException, so a permission failure comes out
            // as .NET's UnauthorizedAccessException, where Java throws FileNotFoundException.
            try { mStream = new FileStream(name, FileMode.Open, FileAccess.Read); }
            catch (System.IO.IOException e) { throw new FileNotFoundException(name + ": " + e.Message); }
        }
        public FileInputStream(File file) : this(file.Path) { }
        public override int Read() => mStream.ReadByte();
        public override int Read(byte[] b, int off, int len)
        {
            int n = mStream.Read(b, off, len);
            return n == 0 && len > 0 ? -1 : n;
        }
        public override void Close() => mStream.Dispose();
    }

    public sealed class FileDescriptor : Java.Lang.Object
    {
        public FileDescriptor() { }
        public FileDescriptor(string path) { Path = path; }
        public string Path { get; }
    }

    public class FileOutputStream : OutputStream
    {
        /// <summary>
        /// Opens the descriptor's Path as a new stream instead of writing to an open descriptor as
        /// Java does, and a FileDescriptor made without a path has a null Path.
        /// </summary>
        public FileOutputStream(FileDescriptor fd) : this(fd.Path) { }
        readonly FileStream mStream;
        public FileOutputStream(string name, bool append = false)
        {
            try { mStream = new FileStream(name, append ? FileMode.Append : FileMode.Create, FileAccess.Write); }
            catch (System.IO.IOException e) { throw new FileNotFoundException(name + ": " + e.Message); }
        }
        public FileOutputStream(File file, bool append = false) : this(file.Path, append) { }
        public override void Write(int b) => mStream.WriteByte((byte)b);
        public override void Write(byte[] b, int off, int len) => mStream.Write(b, off, len);
        public override void Flush() => mStream.Flush();
        public override void Close() => mStream.Dispose();
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Java.Nio
{
    public sealed class ByteOrder : Java.Lang.Object
    {
        public static readonly ByteOrder BigEndian = new ByteOrder();
        public static readonly ByteOrder LittleEndian = new ByteOrder();
        public static ByteOrder NativeOrder() => BitConverter.IsLittleEndian ? LittleEndian : BigEndian;
    }

    public abstract class Buffer : Java.Lang.Object
    {
        int mPosition;
        protected Buffer(int capacity) { Capacity = capacity; }
        public int Capacity { get; }
        public int Position() => mPosition;
        public Buffer Position(int newPosition)
        {
            if (newPosition < 0 || newPosition > Capacity)
                throw new Java.Lang.Exception("Bad position " + newPosition);
            mPosition = newPosition;
            return this;
        }
    }

    public sealed class ByteBuffer : Buffer
    {
        readonly byte[] mArray;
        ByteBuffer(byte[] array) : base(array.Length) { mArray = array; }
        public static ByteBuffer AllocateDirect(int capacity) => new ByteBuffer(new byte[capacity]);
        public static ByteBuffer Wrap(byte[] array) => new ByteBuffer(array);
        ByteOrder mOrder = ByteOrder.BigEndian;
        public ByteOrder Order() => mOrder;
        public ByteBuffer Order(ByteOrder order) { mOrder = order; return this; }
        public byte[] Array() => mArray;
        /// <summary>
        /// Returns a new zeroed buffer that ignores Order and shares no memory with this
        /// ByteBuffer, unlike Java's view, so floats put into it never reach Array().
        /// </summary>
        public FloatBuffer AsFloatBuffer() => new FloatBuffer(new float[(Capacity - Position()) / 4]);
    }

    public sealed class FloatBuffer : Buffer
    {
        readonly float[] mArray;
        internal FloatBuffer(float[] array) : base(array.Length) { mArray = array; }
        public float[] Array() => mArray;
        public FloatBuffer Put(float[] src)
        {
            int pos = Position();
            if (src.Length > Capacity - pos)
                throw new Java.Lang.Exception("BufferOverflowException");
            System.Array.Copy(src, 0, mArray, pos, src.Length);
            Position(pos + src.Length);
            return this;
        }
    }
}
