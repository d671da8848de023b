// Stand-in for Mono.Android's Android.Opengl and Javax.Microedition.Khronos namespaces (a GL surface and GLES20 that accept calls).
using System;
using System.Threading;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Javax.Microedition.Khronos.Egl;
using Javax.Microedition.Khronos.Opengles;

namespace Javax.Microedition.Khronos.Egl
{
    public abstract class EGLConfig : Java.Lang.Object { }
}

namespace Javax.Microedition.Khronos.Opengles
{
    public interface IGL10 : IJavaObject { }
}

namespace Android.Opengl
{
    public enum Rendermode { WhenDirty = 0, Continuously = 1 }

    public class GLSurfaceView : SurfaceView
    {
        const int SurfaceWidth = 1280, SurfaceHeight = 720;
        IRenderer mRenderer;

        public GLSurfaceView(Context context) : base(context) { }
        public GLSurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected GLSurfaceView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public interface IRenderer : IJavaObject
        {
            void OnDrawFrame(IGL10 gl);
            void OnSurfaceChanged(IGL10 gl, int width, int height);
            void OnSurfaceCreated(IGL10 gl, EGLConfig config);
        }

        [ThreadStatic] static GLSurfaceView sDrawing;
        Rendermode mRenderMode = Rendermode.Continuously;
        bool mLooping, mUploaded;
        int mDrawWidth, mDrawHeight;

        public Rendermode RenderMode
        {
            get => mRenderMode;
            set
            {
                mRenderMode = value;
                lock (this)
                {
                    if (value != Rendermode.Continuously || mRenderer == null || mLooping) return;
                    mLooping = true;
                }
                new Thread(RenderLoop) { IsBackground = true, Name = "GLThread" }.Start();
            }
        }

        /// <summary>
        /// FramesDrawn and the picture size are not part of Android's GLSurfaceView; a frame counts
        /// only if GlTexImage2D ran during OnDrawFrame, and the size is the largest texture
        /// uploaded in that frame.
        /// </summary>
        public int FramesDrawn { get; private set; }
        public int PictureWidth { get; private set; }
        public int PictureHeight { get; private set; }

        void RenderLoop()
        {
            while (true)
            {
                Thread.Sleep(40);
                lock (this) if (mRenderMode != Rendermode.Continuously) { mLooping = false; return; }
                RequestRender();
            }
        }

        internal static void Uploaded(int width, int height)
        {
            var v = sDrawing;
            if (v == null) return;
            v.mUploaded = true;
            if (width * height > v.mDrawWidth * v.mDrawHeight) { v.mDrawWidth = width; v.mDrawHeight = height; }
        }

        /// <summary>
        /// Ignores the version; on Android this chooses the EGL context client version and has to
        /// be called before SetRenderer.
        /// </summary>
        public void SetEGLContextClientVersion(int version) { }

        public void SetRenderer(IRenderer renderer)
        {
            if (mRenderer != null)
                throw new InvalidOperationException("setRenderer has already been called for this instance.");
            mRenderer = renderer;
            // Runs the surface callbacks at once on the caller's thread, with a null GL and config
            // and a fixed 1280x720 size, where Android runs them later on its own GL thread.
            renderer.OnSurfaceCreated(null, null);
            renderer.OnSurfaceChanged(null, SurfaceWidth, SurfaceHeight);
        }

        /// <summary>
        /// Draws synchronously on the calling thread, unlike Android, which only queues a frame for
        /// its GL thread.
        /// </summary>
        public void RequestRender()
        {
            if (mRenderer == null)
                return;
            lock (this)
            {
                sDrawing = this;
                mUploaded = false;
                mDrawWidth = mDrawHeight = 0;
                try { mRenderer.OnDrawFrame(null); }
                finally { sDrawing = null; }
                if (mUploaded) { FramesDrawn++; PictureWidth = mDrawWidth; PictureHeight = mDrawHeight; }
            }
        }

        public virtual void SurfaceCreated(ISurfaceHolder holder) { }
        public virtual void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Android.Graphics.Format format, int w, int h) { }
        public virtual void SurfaceDestroyed(ISurfaceHolder holder) { }
    }

    public class GLES20 : Java.Lang.Object
    {
        public const int GlNoError = 0;
        public const int GlTriangleStrip = 0x0005;
        public const int GlDepthBufferBit = 0x0100;
        public const int GlColorBufferBit = 0x4000;
        public const int GlUnpackAlignment = 0x0CF5;
        public const int GlTexture2d = 0x0DE1;
        public const int GlUnsignedByte = 0x1401;
        public const int GlFloat = 0x1406;
        public const int GlLuminance = 0x1909;
        public const int GlLinear = 0x2601;
        public const int GlTextureMagFilter = 0x2800;
        public const int GlTextureMinFilter = 0x2801;
        public const int GlTextureWrapS = 0x2802;
        public const int GlTextureWrapT = 0x2803;
        public const int GlClampToEdge = 0x812F;
        public const int GlTexture0 = 0x84C0;
        public const int GlTexture1 = 0x84C1;
        public const int GlTexture2 = 0x84C2;
        public const int GlFragmentShader = 0x8B30;
        public const int GlVertexShader = 0x8B31;
        public const int GlCompileStatus = 0x8B81;
        public const int GlLinkStatus = 0x8B82;
        public const int GlFramebuffer = 0x8D40;

        static int sLastId;
        static int nextId() => Interlocked.Increment(ref sLastId);

        public static void GlActiveTexture(int texture) { }
        public static void GlAttachShader(int program, int shader) { }
        public static void GlBindAttribLocation(int program, int index, string name) { }
        public static void GlBindFramebuffer(int target, int framebuffer) { }
        public static void GlBindTexture(int target, int texture) { }
        public static void GlClear(int mask) { }
        public static void GlClearColor(float red, float green, float blue, float alpha) { }
        public static void GlCompileShader(int shader) { }
        public static int GlCreateProgram() => nextId();
        public static int GlCreateShader(int type) => nextId();
        public static void GlDeleteProgram(int program) { }
        public static void GlDeleteShader(int shader) { }
        public static void GlDrawArrays(int mode, int first, int count) { }
        public static void GlEnable(int cap) { }
        public static void GlEnableVertexAttribArray(int index) { }

        public static void GlGenTextures(int n, int[] textures, int offset)
        {
            for (int i = 0; i < n; i++)
                textures[offset + i] = nextId();
        }

        public static int GlGetError() => GlNoError;
        /// <summary>
        /// Writes 1 for any parameter, so compile and link status always read as success here.
        /// </summary>
        public static void GlGetProgramiv(int program, int pname, int[] @params, int offset) { @params[offset] = 1; }
        public static void GlGetShaderiv(int shader, int pname, int[] @params, int offset) { @params[offset] = 1; }
        public static int GlGetUniformLocation(int program, string name) => nextId();
        public static void GlLinkProgram(int program) { }
        public static void GlPixelStorei(int pname, int param) { }
        public static void GlShaderSource(int shader, string @string) { }
        public static void GlTexImage2D(int target, int level, int internalformat, int width, int height, int border, int format, int type, Java.Nio.Buffer pixels) => GLSurfaceView.Uploaded(width, height);
        public static void GlTexParameteri(int target, int pname, int param) { }
        public static void GlUniform1i(int location, int x) { }
        public static void GlUniformMatrix4fv(int location, int count, bool transpose, float[] value, int offset) { }
        public static void GlUseProgram(int program) { }
        public static void GlVertexAttribPointer(int indx, int size, int type, bool normalized, int stride, Java.Nio.Buffer ptr) { }
        public static void GlViewport(int x, int y, int width, int height) { }
    }
}
