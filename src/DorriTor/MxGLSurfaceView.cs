/*
 * Shows decoded video frames on an OpenGL ES 2.0 surface, saves snapshots of them, and turns touch
 * gestures into zoom, pan and listener callbacks. A decoder-side caller feeds each frame through
 * displayFrame. Under mLock it records frame size, strides, time and decoder, and when
 * setSnapShotFlag was called it converts the frame to RGB and saves a JPEG through snapShot. On
 * the GL thread, OnDrawFrame builds the program and three textures once per surface.
 * displayFrameToSurface then computes the quad from aspect mode, pinch scale and pan offset, pulls
 * Y, U and V planes from the decoder, uploads them and draws. displayStatus gates the whole
 * pipeline: frame intake, drawing and every pinch and pan handler act only in the video active or
 * video error states.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using System.IO;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Opengl;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Interop;
using AndroidX.Core.Content;
using MeldaLor;
using static MeldaLor.MxLogger;
using Java.IO;
using Javax.Microedition.Khronos.Opengles;
using Javax.Microedition.Khronos.Egl;
using Java.Lang;
using Java.Nio;

namespace DorriTor
{
    /// <summary>
    /// The view is its own renderer, its own media-scan listener and the gesture target handed to
    /// MxAndroidGesture. GL callbacks, scan results and touch events therefore all land in this one
    /// object and share its fields, partly across the GL thread and the thread that calls
    /// displayFrame.
    /// </summary>
    public class MxGLSurfaceView : GLSurfaceView, GLSurfaceView.IRenderer, Android.Media.MediaScannerConnection.IOnScanCompletedListener, IMxAndroidGesture
    {
        public int mSurfaceID = -1;
        /// <summary>
        /// Receives tap and swipe callbacks. When it is null the gesture handlers do nothing, and
        /// swipes are withheld while isPinchActiveF is set.
        /// </summary>
        public IMxSurfaceBehavior mSurfaceListner;
        /// <summary>
        /// Created in init with this view as owner. gestureRecognizer(false) unhooks every handler
        /// and sets it to null.
        /// </summary>
        public MxAndroidGesture mGestureRecognizer;
        protected Context mContext;

        /// <summary>
        /// Guards frame size, decoder, snapshot state and screen mode, which displayFrame,
        /// displayFrameToSurface, getPinchAndPanState and setScreenMode share across threads. It is
        /// created in init, so it exists only if init got that far.
        /// </summary>
        object mLock;

        /// <summary>
        /// Written only by displayStatus. Frame intake, drawing and all pinch and pan handling go
        /// ahead only when it is video active or video error; the default value matches neither, so
        /// nothing is drawn before the first status call.
        /// </summary>
        MxVideoPlayerStatus_e mCurrSurfaceStatus;

        /// <summary>
        /// Prefix of the saved file name, joined to the formatted frame time with an underscore.
        /// </summary>
        public string mCameraNameForSnapShort;

        // Zoom //
        private Surface_Screen_Mode_e mScreenMode = Surface_Screen_Mode_e.SURFACE_SCREEN_MODE_4_IS_TO_3;
        /// <summary>
        /// ENABLE makes displayFrameToSurface apply scale and pan. DISABLE, set by
        /// allowPinchAndPan(false), keeps onPinchStart from ever switching to ENABLE. RESET is the
        /// state after resetPanAndPinchState, and the next pinch start moves it to ENABLE.
        /// </summary>
        private Surface_Pinch_Pan_State_e mPinchAndPanState;
        /// <summary>
        /// Only checked for NaN in applyScaleOnCoordinates, where it is reset to the minimum; the
        /// zoom actually applied comes from mScaleFactor.
        /// </summary>
        private float mCurrZoom = 1.0f;
        /// <summary>
        /// Upper and lower clamp for mScaleFactor in applyScaleOnCoordinates; resetPanAndPinchParam
        /// restores them to 4 and 1.
        /// </summary>
        private float mMaxZoomAllowed = 4.0f;
        private float mMinZoomAllowed = 1.0f;
        /// <summary>
        /// Last box produced by generateValidPanRect, in clip units with GL bottom in Top and GL
        /// top in Bottom; emptied on reset.
        /// </summary>
        private RectF mPannedLastRect;

        /// <summary>
        /// Decoder of the latest frame, stored by updateSnapshotData and cleared by displayStatus
        /// when video stops. prepareRenderer pulls the planes from it on every draw, so frames are
        /// drawn from the decoder and not from displayFrame's arguments.
        /// </summary>
        private MxDecoder mDecoder;

        /// <summary>
        /// Touch mode for onPinchTouch; DRAG with a zoom other than 1, or ZOOM, makes each handled
        /// event end in Invalidate.
        /// </summary>
        private int mode; private static int NONE = 0; private static int DRAG = 1; private static int ZOOM = 2;
        /// <summary>
        /// Timestamp of the latest frame, treated as seconds since the Unix epoch by
        /// convertTimeStempToDateTime. It feeds the snapshot file name and the DateTaken column.
        /// </summary>
        private int mFrameTime;
        /// <summary>
        /// Sampler uniform locations for the Y, U and V textures in that order, filled by
        /// loadShaders and pointed at units 0, 1 and 2 by prepareTextures.
        /// </summary>
        int[] mUniformParams;
        /// <summary>
        /// Texture names for the Y, U and V planes. It is null until the first active draw, and
        /// updateRenderer builds it again whenever isSurfaceUpdate is set.
        /// </summary>
        int[] mTextures;
        /// <summary>
        /// Projection uploaded each draw; with bounds -1..1 on every axis mat4f_LoadOrtho gives the
        /// diagonal 1, 1, -1, 1 with no translation, so x and y of the quad reach clip space
        /// unchanged.
        /// </summary>
        float[] mModelviewProj;
        /// <summary>
        /// RGBA-sized buffer (width*height*4 bytes) that the decoder fills when a snapshot is
        /// taken.
        /// </summary>
        byte[] mLastFrameBuffer;
        /// <summary>
        /// Plane copies uploaded as textures on every draw. displayStatus nulls them when video
        /// stops, and displayFrameToSurface skips drawing while any of the three is null.
        /// </summary>
        byte[] yData;
        byte[] uData;
        byte[] vData;
        byte[][] mLastFrameBuffer_YUV;
        /// <summary>
        /// Quad corners as x,y pairs in triangle-strip order: bottom-left, bottom-right, top-left,
        /// top-right. Several methods overwrite it during a draw, and the values written last by
        /// updateVertices are what initializeBuffers copies into GL memory.
        /// </summary>
        float[] mVertices = {
            -1.0f, -1.0f, 1.0f, -1.0f, -1.0f, 1.0f, 1.0f, 1.0f
        };
        /// <summary>
        /// Texture coordinates in the same corner order; v is 1 at the bottom corners, so the first
        /// uploaded row of each plane appears at the top of the screen.
        /// </summary>
        float[] mTextureVertices = {
            0.0f, 1.0f, 1.0f, 1.0f, 0.0f, 0.0f, 1.0f, 0.0f
        };

        /// <summary>
        /// Multiplies each corner by the matrix uniform and passes its texture coordinate to the
        /// fragment shader unchanged.
        /// </summary>
        private string mVertexShaderCode = "attribute vec4 position;attribute vec2 texcoord;uniform mat4 modelViewProjectionMatrix;varying vec2 v_texcoord;void main () {gl_Position = modelViewProjectionMatrix * position;v_texcoord = texcoord.xy;}";
        /// <summary>
        /// Samples the three one-channel planes at the same coordinate, centres U and V on zero by
        /// subtracting 0.5, and mixes them into red, green and blue with fixed weights; alpha is
        /// always 1.
        /// </summary>
        private string mFragmentShaderCode = "varying highp vec2 v_texcoord;uniform sampler2D s_texture_y;uniform sampler2D s_texture_u;uniform sampler2D s_texture_v;void main () {highp float y = texture2D (s_texture_y, v_texcoord).r;highp float u = texture2D (s_texture_u, v_texcoord).r - 0.5;highp float v = texture2D (s_texture_v, v_texcoord).r - 0.5;highp float r = y + 1.402 * v;highp float g = y - 0.344 * u - 0.714 * v;highp float b = y + 1.772 * u;gl_FragColor = vec4 (r, g, b, 1.0);}";
        /// <summary>
        /// Handles created by loadShaders; mProgram is set to 0 after a failed link.
        /// </summary>
        private int mVertexShader;
        private int mFragmentShader;
        private int mProgram;
        private int mUniformMatrix;
        /// <summary>
        /// View size in pixels, read from Width and Height in OnSurfaceChanged and updateRenderer.
        /// It sets the viewport, the 4:3 box and the scale used to turn pan drags into fractions.
        /// </summary>
        private int mWidth;
        private int mHeight;
        /// <summary>
        /// Row strides of the Y plane and of the U/V planes, taken from displayFrame's lineSize or
        /// from the decoder in prepareRenderer.
        /// </summary>
        private int mYStride;
        private int mUVStride;
        /// <summary>
        /// Frame size in pixels. The Y texture uses it as is and U and V use half of each side,
        /// e.g. 1280x720 gives 640x360 chroma textures.
        /// </summary>
        private int mLastFrameBufferWidth;
        private int mLastFrameBufferHeight;
        private int mTempLastFrameBufferWidth;
        private int mTempLastFrameBufferHeight;

        // Gestures
        private float mScaleFactor;
        /// <summary>
        /// Pan offset as a fraction of view width and height, written on each Move in onPinchTouch.
        /// </summary>
        private float mTranslateX;
        private float mTranslateY;
        /// <summary>
        /// Touch position at Down minus the previous offset in pixels, so a new drag continues from
        /// where the last one stopped.
        /// </summary>
        private float mStartX;
        private float mStartY;
        /// <summary>
        /// Offset to resume from. It is stored as a fraction and scaled back to pixels on the next
        /// Down; generateValidPanRect also rewrites it on each draw, shifting it when the box has
        /// to be pulled back inside its bounds.
        /// </summary>
        private float mPrevTranslateX;
        private float mPrevTranslateY;
        /// <summary>
        /// Pointer tracked during a drag; -1 means none.
        /// </summary>
        private int mActivePointerId = -1;

        /// <summary>
        /// Set by setSnapShotFlag; the next displayFrame that has a decoder takes the snapshot and
        /// clears it.
        /// </summary>
        private bool mIsForSnapshot;
        /// <summary>
        /// Set by OnSurfaceCreated so the next draw rebuilds buffers, program and textures in the
        /// new GL context.
        /// </summary>
        private bool isSurfaceUpdate;
        /// <summary>
        /// Set when a pinch ends with zoom enabled, cleared on reset. While it is set, swipes are
        /// not forwarded to mSurfaceListner.
        /// </summary>
        private bool isPinchActiveF;
        /// <summary>
        /// Panning is allowed only between pinches: pinch start and progress clear it, and pinch
        /// end sets it.
        /// </summary>
        private bool mIsPanEnable;
        /// <summary>
        /// Created once, lazily, on the GL thread from the context current during the first active
        /// draw.
        /// </summary>
        private Android.Media.Effect.EffectContext effectContext;

        /// <summary>
        /// Direct float buffers that GlVertexAttribPointer reads; rebuilt from the arrays on every
        /// draw.
        /// </summary>
        private FloatBuffer mVerticesBuffer;
        private FloatBuffer mTextureBuffer;

        /// <summary>
        /// setTempRenderMode parks the wanted mode here and switches to WhenDirty; OnSurfaceChanged
        /// applies the parked mode once and clears isTempUpdate.
        /// </summary>
        private Android.Opengl.Rendermode tempRenderMode;
        bool isTempUpdate;
        /// <summary>
        /// Copied from the decoder's mIsWidthDiffYstride per frame. It selects which getYUVBuffer
        /// overload prepareRenderer calls, and if the decoder's flag no longer matches, that draw
        /// skips pulling new planes.
        /// </summary>
        private bool mIsWidthYStrideDiff;
        /// <summary>
        /// When true, snapShot ends the file name in .mp4 instead of .jpeg and passes true as
        /// isClip to listeners.
        /// </summary>
        public bool isClipDownload;

        /// <summary>
        /// Signature of the snapshot callback: error, bitmap, content URI, file name and clip flag.
        /// </summary>
        public delegate void onSnapshot(Java.Lang.Error error, Android.Graphics.Bitmap bitmap, Android.Net.Uri uri, string bitmap_title, bool isClip);
        /// <summary>
        /// Raised on the main UI thread after a snapshot entry was created, with a null error;
        /// failures inside snapShot are only logged and do not raise it.
        /// </summary>
        public event onSnapshot onSnapShortCompleted;


        /// <summary>
        /// Exceptions from init are logged and swallowed, so a view can exist whose renderer, lock
        /// or gesture wiring was never set up.
        /// </summary>
        public MxGLSurfaceView(Context context) : base(context)
        {
            try
            {
                init(context);
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Constructor used for layout inflation; it runs the same init as the context-only
        /// constructor.
        /// </summary>
        public MxGLSurfaceView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            try
            {
                init(context);
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }


        ~MxGLSurfaceView()
        {
        }

        /// <summary>
        /// Chooses the extension and the isClip flag used by the next snapshot.
        /// </summary>
        public void updateClipDownloadFlag(bool isEnable)
        {
            isClipDownload = isEnable;
        }

        public override void SurfaceCreated(ISurfaceHolder holder)
        {
            // The base call has to stay, since GLSurfaceView relies on these holder callbacks to
            // start its GL thread and create the EGL surface.
            base.SurfaceCreated(holder);
        }

        public override void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Android.Graphics.Format format, int w, int h)
        {
            // GLSurfaceView uses this to resize its surface and then calls OnSurfaceChanged on the
            // GL thread.
            base.SurfaceChanged(holder, format, w, h);
        }

        public override void SurfaceDestroyed(ISurfaceHolder holder)
        {
            // GLSurfaceView uses this to release its EGL surface; the GL objects built in
            // updateRenderer are lost with the context.
            base.SurfaceDestroyed(holder);
        }


        #region private Methods
        /// <summary>
        /// The order of steps matters: GLSurfaceView requires the client version to be set before
        /// SetRenderer, and setting RenderMode before SetRenderer throws. WhenDirty keeps the view
        /// idle until displayStatus switches to continuous rendering.
        /// </summary>
        private void init(Context cntx)
        {
            try
            {
                mContext = cntx;
                SetEGLContextClientVersion(2);
                SetRenderer(this);
                RenderMode = Rendermode.WhenDirty;
                Holder.SetFormat(Android.Graphics.Format.Rgba8888);
                // The second SetFormat call replaces the first, so the holder ends up with the
                // translucent format.
                Holder.SetFormat(Android.Graphics.Format.Translucent);
                mLock = new object();
                // Creates the gesture recogniser and subscribes every tap, swipe and pinch handler
                // below.
                gestureRecognizer(true);
                isPinchActiveF = false;
                mPannedLastRect = new RectF();
                isTempUpdate = false;
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }


        /// <summary>
        /// Called from displayFrame while mLock is already held; C# locks are re-entrant, so the
        /// nested lock does not block. Size and decoder are stored first, so a null decoder makes
        /// the flag read throw after mDecoder is already null, and the exception is logged here.
        /// </summary>
        private void updateSnapshotData(byte[][] buff, int width, int height, MxDecoder decoder = null)
        {
            try
            {
                lock (mLock)
                {
                    mLastFrameBuffer_YUV = null;

                    mLastFrameBufferWidth = width;
                    mLastFrameBufferHeight = height;
                    mDecoder = decoder;
                    mIsWidthYStrideDiff = decoder.mIsWidthDiffYstride;
                    if (buff != null)
                    {
                        mLastFrameBuffer_YUV = new byte[3][];
                    }

                }
            }
            catch (System.Exception ex)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Builds an RGB565 bitmap from the buffer. Then, if shared storage is writable, it creates
        /// a media entry named after the camera and frame time, writes the bitmap to it as a JPEG,
        /// starts a media scan and raises onSnapShortCompleted on the UI thread. Returns true
        /// whenever nothing throws, including the path where permission is missing and nothing is
        /// saved.
        /// </summary>
        private bool snapShot(byte[] buffer, int width, int height)
        {
            var status = false;

            try
            {
                Bitmap bmp = null;
                // The 200x200 size is replaced at once by the full frame size, so the later crop
                // over this rectangle covers the whole bitmap.
                Rect rec = new Rect(0, 0, 200, 200);
                string capturedImageName = null;

                rec.Set(0, 0, width, height);
                if (bmp == null)
                {
                    // RGB565 holds 2 bytes per pixel, so CopyPixelsFromBuffer reads the first
                    // width*height*2 bytes, e.g. 1,843,200 for 1280x720, and throws if the buffer
                    // is shorter. A null buffer leaves the bitmap with its initial pixels.
                    bmp = Bitmap.CreateBitmap(width, height, Bitmap.Config.Rgb565);
                    if (buffer != null)
                    {
                        using (ByteBuffer buf = ByteBuffer.Wrap(buffer))
                        {
                            bmp.CopyPixelsFromBuffer(buf);
                        }
                    }
                }

                System.Console.WriteLine("Snapshot start");
                // Below Android 10, writing to shared storage needs the write permission. Without
                // it, the only result is a dialog, and only when the current activity is
                // MxHomeActivity; no file is created.
                if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Q && !MxPermissionManager.hasPermission(mContext, Android.Manifest.Permission.WriteExternalStorage))
                {
                    SightApplication activityContext = (SightApplication)mContext;
                    if (activityContext.getCurrentActivity() != null && activityContext.getCurrentActivity().GetType() == typeof(MxHomeActivity))
                    {
                        // The dialog must be shown from the main UI thread, while this method runs
                        // on the thread that called displayFrame.
                        MxUtils.runOnMainUIThread(new System.Action(() =>
                        {
                            ((MxHomeActivity)activityContext.getCurrentActivity()).showStoragePermissionRequiredDialog();
                        }), false);
                    }
                }
                else
                {
                    if (mContext != null)
                    {
                        // Formats mFrameTime as yyyyMMdd_HHmmss; if formatting fails the value is
                        // null and the name becomes the camera name followed by an underscore and
                        // the extension.
                        string currDate_Time = getLastFrameDateTimeString();
                        if (isClipDownload == true)
                        {
                            capturedImageName = mCameraNameForSnapShort + "_" + currDate_Time + ".mp4";
                        }
                        else
                        {
                            capturedImageName = mCameraNameForSnapShort + "_" + currDate_Time + ".jpeg";
                        }

                        // Null means the entry could not be created. In that case nothing is
                        // written or announced, but the bitmap is still cropped.
                        Android.Net.Uri uri = createDownloadFile(capturedImageName);

                        if (uri != null)
                        {
                            using (var stream = mContext.ContentResolver.OpenOutputStream(uri))
                            {
                                // The data is always JPEG at quality 100, whichever extension the
                                // name got.
                                bmp.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                            }
                        }

                        // Crops to rec, which covers the whole frame, and hands that bitmap to
                        // listeners; the local copy lets the lambda capture it.
                        Bitmap mResultBmp = Bitmap.CreateBitmap(bmp, rec.Left, rec.Top, rec.Right - rec.Left, rec.Bottom - rec.Top);
                        Bitmap mSnapShotBmp = mResultBmp;

                        if (uri != null)
                        {
                            // Asks the media scanner to index the new entry; this view is the
                            // completion listener, and OnScanCompleted ignores the result.
                            MediaScannerConnection.ScanFile(mContext, new string[] { uri.ToString() }, new string[] { "image/*" }, this);
                            if (onSnapShortCompleted != null)
                            {
                                // Listeners run later on the main UI thread, after this method has
                                // returned and released nothing of its own; they always get a null
                                // error.
                                MxUtils.runOnMainUIThread(new System.Action(() =>
                                {
                                    onSnapShortCompleted(null, mSnapShotBmp, uri, capturedImageName, isClipDownload);
                                }), false);
                            }
                        }
                    }
                }

                System.Console.WriteLine("Snapshot stop");
                return status = true;
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return status;
        }

        /// <summary>
        /// Below Android 10 it makes sure a folder named after the app exists under the public
        /// Pictures directory and builds a URI for the file there: a file URI before Android 7, a
        /// FileProvider URI from 7 on. From Android 10 it inserts a MediaStore image row under the
        /// same relative path and returns its content URI. Returns null if anything throws.
        /// </summary>
        public Android.Net.Uri createDownloadFile(string fileName)
        {
            Android.Net.Uri downloadFile = null;
            try
            {
                if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Q)
                {
                    Java.IO.File directory = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures) + Java.IO.File.Separator + mContext.GetString(Resource.String.app_name));
                    if (directory != null && !directory.Exists())
                    {
                        directory.Mkdirs();
                    }

                    Java.IO.File outputFile = new Java.IO.File(directory, fileName);
                    if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.N)
                    {
                        downloadFile = Android.Net.Uri.FromFile(outputFile);
                    }
                    else
                    {
                        // The authority is the package name plus .provider and must match a
                        // FileProvider declared in the manifest, or GetUriForFile throws and null
                        // is returned.
                        downloadFile = FileProvider.GetUriForFile(mContext.ApplicationContext, "" + mContext.ApplicationContext.PackageName + ".provider", outputFile);
                    }
                }
                else
                {
                    ContentValues contentValues = new ContentValues(7);
                    contentValues.Put(MediaStore.MediaColumns.Title, fileName);
                    contentValues.Put(MediaStore.MediaColumns.DisplayName, fileName);
                    // Records mFrameTime, as stored, as the date taken.
                    contentValues.Put(MediaStore.MediaColumns.DateTaken, mFrameTime);
                    contentValues.Put(MediaStore.MediaColumns.MimeType, "image/jpeg");
                    contentValues.Put(MediaStore.MediaColumns.Orientation, 0);
                    // RelativePath exists only from Android 10, which is why this column is set
                    // only in this branch.
                    contentValues.Put(MediaStore.MediaColumns.RelativePath, Android.OS.Environment.DirectoryPictures + Java.IO.File.Separator + mContext.GetString(Resource.String.app_name));
                    downloadFile = mContext.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, contentValues);
                }
            }
            catch (System.Exception ex)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return downloadFile;
        }

        /// <summary>
        /// Returns null if conversion or formatting throws.
        /// </summary>
        private string getLastFrameDateTimeString()
        {
            string currentDateTime = null;
            try
            {
                int timeStamp = mFrameTime;

                currentDateTime = convertTimeStempToDateTime(timeStamp).ToString("yyyyMMdd_HHmmss");
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            return currentDateTime;
        }

        /// <summary>
        /// Treats the value as seconds since the Unix epoch with no time zone adjustment, e.g. 3600
        /// formats with hour 01. If AddSeconds throws, DateTime.MinValue is returned.
        /// </summary>
        private DateTime convertTimeStempToDateTime(double timeStemp)
        {
            DateTime resultTime = DateTime.MinValue;

            try
            {
                System.DateTime originUXTimeS = new DateTime(1970, 1, 1, 0, 0, 0);
                resultTime = originUXTimeS.AddSeconds(timeStemp);
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return resultTime;
        }

        /// <summary>
        /// With true it creates a new recogniser and subscribes each handler; with false it
        /// unsubscribes them and drops the recogniser. init is the only caller here, and it passes
        /// true.
        /// </summary>
        private void gestureRecognizer(bool enable)
        {
            try
            {
                if (enable)
                {
                    mGestureRecognizer = new MxAndroidGesture(this);
                    // Registers this view with the recogniser through the IMxAndroidGesture
                    // interface it implements.
                    mGestureRecognizer.mGestureListner = this;

                    mGestureRecognizer.mDoubleTapEvent += doubleTapDetect;
                    mGestureRecognizer.mSingleTapEvent += singleTapDetect;
                    mGestureRecognizer.mSwipeLeftEvent += swipeLeftDetect;
                    mGestureRecognizer.mSwipeRightEvent += swipeRightDetect;
                    mGestureRecognizer.mSwipeUpEvent += swipeUpDetect;
                    mGestureRecognizer.mSwipeDownEvent += swipeDownDetect;
                    mGestureRecognizer.mPinchStartEvent += onPinchStart;
                    mGestureRecognizer.mPinchProgressEvent += onPinchProgress;
                    mGestureRecognizer.mPinchEndEvent += onPinchEnd;
                }
                else
                {
                    mGestureRecognizer.mDoubleTapEvent -= doubleTapDetect;
                    mGestureRecognizer.mSingleTapEvent -= singleTapDetect;
                    mGestureRecognizer.mSwipeLeftEvent -= swipeLeftDetect;
                    mGestureRecognizer.mSwipeRightEvent -= swipeRightDetect;
                    mGestureRecognizer.mSwipeUpEvent -= swipeUpDetect;
                    mGestureRecognizer.mSwipeDownEvent -= swipeDownDetect;
                    mGestureRecognizer.mPinchStartEvent -= onPinchStart;
                    mGestureRecognizer.mPinchProgressEvent -= onPinchProgress;
                    mGestureRecognizer.mPinchEndEvent -= onPinchEnd;
                    mGestureRecognizer = null;
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Taps are forwarded even while zoomed; only swipes are blocked by isPinchActiveF.
        /// </summary>
        private void doubleTapDetect(object sender, EventArgs args)
        {
            try
            {
                if (mSurfaceListner != null)
                {
                    mSurfaceListner.onDoubleTapDetect(sender);
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        private void singleTapDetect(object sender, EventArgs args)
        {
            try
            {
                if (mSurfaceListner != null)
                {
                    mSurfaceListner.onSingleTapDetect(sender);
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// While isPinchActiveF is set, the swipe is swallowed, so dragging a zoomed picture does
        /// not also reach the listener as a swipe.
        /// </summary>
        private void swipeLeftDetect(object sender, EventArgs args)
        {
            try
            {
                if (mSurfaceListner != null)
                {
                    if (isPinchActiveF)
                    {
                        return;
                    }
                    mSurfaceListner.onSwipeLeftDetect(sender, args);
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Same rule as swipeLeftDetect: dropped while zoom is active.
        /// </summary>
        private void swipeRightDetect(object sender, EventArgs args)
        {
            try
            {
                if (mSurfaceListner != null)
                {
                    if (isPinchActiveF)
                    {
                        return;
                    }
                    mSurfaceListner.onSwipeRightDetect(sender, args);
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Same rule as swipeLeftDetect: dropped while zoom is active.
        /// </summary>
        private void swipeDownDetect(object sender, EventArgs args)
        {
            try
            {
                if (mSurfaceListner != null)
                {
                    if (isPinchActiveF)
                    {
                        return;
                    }
                    mSurfaceListner.onSwipeDownDetect(sender, args);
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Same rule as swipeLeftDetect: dropped while zoom is active.
        /// </summary>
        private void swipeUpDetect(object sender, EventArgs args)
        {
            try
            {
                if (mSurfaceListner != null)
                {
                    if (isPinchActiveF)
                    {
                        return;
                    }
                    mSurfaceListner.onSwipeUpDetect(sender, args);
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Blocks panning for the duration of the pinch and turns zoom on unless
        /// allowPinchAndPan(false) disabled it; from RESET it moves to ENABLE.
        /// </summary>
        public void onPinchStart(object obj, EventArgs args)
        {
            try
            {
                if (mCurrSurfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE || mCurrSurfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                {
                    mIsPanEnable = false;
                    System.Console.WriteLine("----------------onPinchStart");
                    // Only if Pan Enabled change it to Pan and Pinch Enabled //
                    if (mPinchAndPanState != Surface_Pinch_Pan_State_e.SURFACE_PINCH_AND_PAN_DISABLE)
                        mPinchAndPanState = Surface_Pinch_Pan_State_e.SURFACE_PINCH_AND_PAN_ENABLE;
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Multiplies the running scale by the detector's per-event factor and clamps it to 1..4,
        /// e.g. 2.0 times 1.5 gives 3.0, and 3.0 times 1.5 gives 4.5, which becomes 4. obj must be
        /// the ScaleGestureDetector; anything else makes the cast null and the multiply throws into
        /// the catch.
        /// </summary>
        public void onPinchProgress(object obj, EventArgs args)
        {
            try
            {
                if (mCurrSurfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE || mCurrSurfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                {
                    System.Console.WriteLine("----------------onPinchProgress");
                    ScaleGestureDetector scaleGesture = obj as ScaleGestureDetector;
                    mScaleFactor *= scaleGesture.ScaleFactor;
                    mIsPanEnable = false;
                    // Reset the Surface in case of reset final Zoom //
                    if (isPinchActiveF)
                    {
                        // A zoomed picture scaled back to exactly 1 resets the whole state; a
                        // product below 1 is instead clamped up to 1 without a reset.
                        if (mScaleFactor == 1f)
                        {
                            resetPanAndPinchState();
                            return;
                        }
                    }
                    // The hard-coded 1 and 4 match the default mMinZoomAllowed and
                    // mMaxZoomAllowed.
                    mScaleFactor = System.Math.Max(1f, System.Math.Min(mScaleFactor, 4f));
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Allows panning again and marks zoom as active only when the state is ENABLE. If the
        /// scale is exactly 1, the state is reset at once, e.g. pinching inwards from 1.0 is
        /// clamped to 1 during progress, so the pinch ends unzoomed in RESET.
        /// </summary>
        public void onPinchEnd(object obj, EventArgs args)
        {
            try
            {
                if (mCurrSurfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE || mCurrSurfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                {
                    mActivePointerId = -1;
                    mIsPanEnable = true;
                    System.Console.WriteLine("----------------onPinchEnd");
                    if (mPinchAndPanState == Surface_Pinch_Pan_State_e.SURFACE_PINCH_AND_PAN_ENABLE)
                    {
                        isPinchActiveF = true;
                    }
                    else
                    {
                        isPinchActiveF = false;
                    }
                    if (isPinchActiveF)
                    {
                        if (mScaleFactor == 1f)
                        {
                            resetPanAndPinchState();
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Called for each decoded frame; the planes passed in are not kept here, because drawing
        /// pulls them from the decoder. Returns -1 on every path.
        /// </summary>
        public int displayFrame(byte[][] pixelsForWin, int[] lineSize, int width, int height, int frmTime, int status, MxDecoder decoder = null)
        {
            int retVal = -1;

            try
            {
                // Frames that arrive before displayStatus sets an active or error status are
                // ignored.
                if (mCurrSurfaceStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE && mCurrSurfaceStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                {
                    return retVal;
                }

                lock (mLock)
                {
                    // lineSize must hold at least two entries: the Y stride first, then the U/V
                    // stride.
                    if (lineSize != null)
                    {
                        mYStride = lineSize[0];
                        mUVStride = lineSize[1];
                    }

                    mFrameTime = frmTime;

                    updateSnapshotData(pixelsForWin, width, height, decoder);

                    // The snapshot is taken synchronously, on the caller's thread and under mLock,
                    // so the GL thread's next displayFrameToSurface waits until the JPEG has been
                    // written.
                    if (mIsForSnapshot && mDecoder != null)
                    {
                        // Four bytes per pixel, e.g. 1920x1080 allocates 8,294,400 bytes; the
                        // ushort casts wrap any side above 65535.
                        mLastFrameBuffer = new byte[mLastFrameBufferWidth * mLastFrameBufferHeight * 4];
                        mDecoder.yuvToRgb(ref mLastFrameBuffer, (ushort)mLastFrameBufferWidth, (ushort)mLastFrameBufferHeight);
                        snapShot(mLastFrameBuffer, mLastFrameBufferWidth, mLastFrameBufferHeight);
                        mIsForSnapshot = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return retVal;
        }

        /// <summary>
        /// Returns 1 at once and does nothing with its arguments.
        /// </summary>
        public int displayFrame(ref byte[] buff, int width, int height, int frmTime, int status)
        {
            int retVal = -1;

            try
            {
                return 1;
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return retVal;
        }

        #endregion

        #region GLSurfaceView Overrides
        /// <summary>
        /// Runs on the GL thread, every frame in continuous mode and on RequestRender otherwise.
        /// While the app is in the background it returns without drawing; outside the video states
        /// it only clears to transparent black.
        /// </summary>
        public void OnDrawFrame(Javax.Microedition.Khronos.Opengles.IGL10 gl)
        {
            try
            {
                if (SightApplication.mApplicationNew.mIsBackground)
                {
                    return;
                }
                if (mCurrSurfaceStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE && mCurrSurfaceStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                {
                    GLES20.GlClearColor(0f, 0f, 0f, 0f);
                    GLES20.GlClear(GLES20.GlColorBufferBit | GLES20.GlDepthBufferBit);
                    return;
                }

                GLES20.GlClearColor(0f, 0f, 0f, 0f);
                GLES20.GlClear(GLES20.GlColorBufferBit | GLES20.GlDepthBufferBit);

                switch (mCurrSurfaceStatus)
                {
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE:
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR:
                        {
                            // Sets up GL objects on the first draw after a new surface, before
                            // anything reads mTextures.
                            updateRenderer();
                            if (effectContext == null)
                            {
                                // An EffectContext has to be created with a GL context current on
                                // the calling thread, which is only the case here on the GL
                                // thread.
                                effectContext = Android.Media.Effect.EffectContext.CreateWithCurrentGlContext();
                            }

                            // Draws with whatever planes the decoder supplies at this moment.
                            displayFrameToSurface(mTextures);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Uses the view's Width and Height rather than the width and height passed in, and applies
        /// any render mode parked by setTempRenderMode.
        /// </summary>
        public void OnSurfaceChanged(Javax.Microedition.Khronos.Opengles.IGL10 gl, int width, int height)
        {
            try
            {
                mWidth = Width;
                mHeight = Height;

                GLES20.GlViewport(0, 0, mWidth, mHeight);
                if (isTempUpdate)
                {
                    this.RenderMode = tempRenderMode;
                    isTempUpdate = false;
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// A new EGL context drops the old program, buffers and textures, so this only flags
        /// updateRenderer to rebuild them on the next draw, which runs on this same GL thread.
        /// </summary>
        public void OnSurfaceCreated(Javax.Microedition.Khronos.Opengles.IGL10 gl, Javax.Microedition.Khronos.Egl.EGLConfig config)
        {
            try
            {
                isSurfaceUpdate = true;
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region Interface MediaScannerConnection.IOnScanCompletedListener implementation
        /// <summary>
        /// Scan results are ignored.
        /// </summary>
        public void OnScanCompleted(string path, Android.Net.Uri uri)
        {
        }
        #endregion
        /// <summary>
        /// Rebuilds everything tied to the GL context: viewport, vertex buffers, program and
        /// textures. It runs when mTextures is null or after OnSurfaceCreated, and the three-slot
        /// array must exist before prepareTextures fills it.
        /// </summary>
        private void updateRenderer()
        {
            try
            {
                if (mTextures == null || isSurfaceUpdate)
                {
                    mTextures = null;
                    mTextures = new int[3];
                    mWidth = Width;
                    mHeight = Height;

                    GLES20.GlViewport(0, 0, mWidth, mHeight);
                    initializeBuffers();
                    if (loadShaders())
                    {
                        GLES20.GlUseProgram(mProgram);
                    }

                    // Binds the default framebuffer so drawing goes to the window surface.
                    GLES20.GlBindFramebuffer(GLES20.GlFramebuffer, 0);
                    prepareTextures();
                    isSurfaceUpdate = false;
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// GL reads vertex data from native memory, so each array is copied into a direct buffer in
        /// native byte order; 8 floats take 32 bytes. Position(0) rewinds after Put, so GL reads
        /// from the first element instead of the end.
        /// </summary>
        private void initializeBuffers()
        {
            try
            {
                ByteBuffer buffer = ByteBuffer.AllocateDirect(mVertices.Length * 4);
                buffer.Order(ByteOrder.NativeOrder());
                mVerticesBuffer = buffer.AsFloatBuffer();
                mVerticesBuffer.Put(mVertices);
                (mVerticesBuffer as Java.Nio.Buffer).Position(0);

                buffer = ByteBuffer.AllocateDirect(mTextureVertices.Length * 4);
                buffer.Order(ByteOrder.NativeOrder());
                mTextureBuffer = buffer.AsFloatBuffer();
                mTextureBuffer.Put(mTextureVertices);
                (mTextureBuffer as Java.Nio.Buffer).Position(0);
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Creates and compiles one shader from source text; despite the parameter name, path holds
        /// the shader code. On a compile status of 0 it deletes the shader and returns false; if a
        /// call throws, the error is logged and true is still returned.
        /// </summary>
        private bool CompileShader(out int shader, int type, string path)
        {
            bool result = true;
            shader = 0;
            try
            {
                int[] flags = new int[1];
                shader = GLES20.GlCreateShader(type);
                GLES20.GlShaderSource(shader, path);
                GLES20.GlCompileShader(shader);
                GLES20.GlGetShaderiv(shader, GLES20.GlCompileStatus, flags, 0);

                if (flags[0] == 0)
                {
                    GLES20.GlDeleteShader(shader);
                    result = false;
                }

            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return result;
        }

        /// <summary>
        /// Creates a program, compiles the vertex and then the fragment shader, binds attribute
        /// indices before linking (bindings take effect only at link time), then looks up the
        /// matrix and the three sampler uniforms. After a successful link both shaders are deleted;
        /// GL keeps them while they stay attached to the program.
        /// </summary>
        private bool loadShaders()
        {
            var status = false;
            try
            {
                mProgram = GLES20.GlCreateProgram();
                if (CompileShader(out mVertexShader, GLES20.GlVertexShader, mVertexShaderCode))
                {
                    if (CompileShader(out mFragmentShader, GLES20.GlFragmentShader, mFragmentShaderCode))
                    {
                        GLES20.GlAttachShader(mProgram, mVertexShader);
                        GLES20.GlAttachShader(mProgram, mFragmentShader);
                        GLES20.GlBindAttribLocation(mProgram, 0, "position");
                        GLES20.GlBindAttribLocation(mProgram, 1, "texCoord");
                        if (LinkProgram(mProgram))
                        {
                            // The locations found here are what displayFrameToSurface and
                            // prepareTextures use; a missing name returns -1, which GL ignores in
                            // uniform calls.
                            mUniformMatrix = GLES20.GlGetUniformLocation(mProgram, "modelViewProjectionMatrix");
                            mUniformParams = new int[3];
                            mUniformParams[0] = GLES20.GlGetUniformLocation(mProgram, "s_texture_y");
                            mUniformParams[1] = GLES20.GlGetUniformLocation(mProgram, "s_texture_u");
                            mUniformParams[2] = GLES20.GlGetUniformLocation(mProgram, "s_texture_v");
                            GLES20.GlDeleteShader(mVertexShader);
                            GLES20.GlDeleteShader(mFragmentShader);
                            return true;
                        }

                        // On a failed link the program is deleted and mProgram zeroed, and below
                        // the vertex shader is deleted too.
                        GLES20.GlDeleteProgram(mProgram);
                        mProgram = 0;
                    }

                    GLES20.GlDeleteShader(mVertexShader);
                }
                // glDeleteProgram(0) is silently ignored by GL, so after a failed link this line
                // does nothing.
                GLES20.GlDeleteProgram(mProgram);
                return false;
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return status;
        }

        /// <summary>
        /// Returns true only when the link status is nonzero; a failed link is only written to the
        /// console.
        /// </summary>
        private bool LinkProgram(int iprogram)
        {
            var status = false;
            try
            {
                int[] flags = new int[1];
                GLES20.GlLinkProgram(iprogram);
                GLES20.GlGetProgramiv(iprogram, GLES20.GlLinkStatus, flags, 0);

                if (flags[0] == 0)
                {
                    System.Console.WriteLine("Link error");
                }
                status = ((flags[0]) != 0);
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return status;
        }

        /// <summary>
        /// Generates one texture on each of units 0, 1 and 2 and points each sampler at its unit.
        /// prepareRenderer binds textures without changing the active unit, so its binds happen on
        /// unit 2 and only choose which texture to upload into; units 0 and 1 keep the bindings
        /// made here.
        /// </summary>
        private void prepareTextures()
        {
            try
            {
                GLES20.GlActiveTexture(GLES20.GlTexture0);
                GLES20.GlGenTextures(1, mTextures, 0);
                GLES20.GlBindTexture(GLES20.GlTexture2d, mTextures[0]);
                GLES20.GlUniform1i(mUniformParams[0], 0);

                GLES20.GlActiveTexture(GLES20.GlTexture1);
                GLES20.GlGenTextures(1, mTextures, 1);
                GLES20.GlBindTexture(GLES20.GlTexture2d, mTextures[1]);
                GLES20.GlUniform1i(mUniformParams[1], 1);

                GLES20.GlActiveTexture(GLES20.GlTexture2);
                GLES20.GlGenTextures(1, mTextures, 2);
                GLES20.GlBindTexture(GLES20.GlTexture2d, mTextures[2]);
                GLES20.GlUniform1i(mUniformParams[2], 2);

                // These parameters reach only the texture bound last, mTextures[2];
                // prepareRenderer sets them on each texture after upload. Linear filtering without
                // mipmaps and clamp-to-edge are what OpenGL ES 2.0 requires for textures whose
                // sides are not powers of two.
                GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMinFilter, GLES20.GlLinear);
                GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMagFilter, GLES20.GlLinear);
                GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapS, GLES20.GlClampToEdge);
                GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapT, GLES20.GlClampToEdge);

                GLES20.GlEnable(GLES20.GlTexture2d);
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Pulls the newest Y, U and V planes from the decoder and uploads them into the three
        /// textures. When width and Y stride differ, getYUVBuffer returns managed arrays and new
        /// strides. Otherwise it returns native pointers and lengths, which are copied into fresh
        /// arrays together with strides and decoded size. If the decoder's flag changed since the
        /// frame was recorded, it returns early and the previous planes stay.
        /// </summary>
        private void prepareRenderer()
        {
            try
            {
                if (mDecoder != null)
                {
                    IntPtr yDataPointer = IntPtr.Zero;
                    IntPtr uDataPointer = IntPtr.Zero;
                    IntPtr vDataPointer = IntPtr.Zero;
                    UInt32 yLength = 0;
                    UInt32 uLength = 0;
                    UInt32 vLength = 0;
                    UInt32 yStride = 0;
                    UInt32 uvStride = 0;
                    UInt32 dataWidth = 0;
                    UInt32 dataHeight = 0;

                    if (mIsWidthYStrideDiff)
                    {
                        var yuvData = new byte[3][];
                        var lineSizeTemp = new int[2];
                        {
                            // A decoder whose flag has changed since displayFrame is left
                            // untouched for this draw.
                            if (mIsWidthYStrideDiff != mDecoder.mIsWidthDiffYstride)
                                return;
                            if (mDecoder.getYUVBuffer(out yuvData, out lineSizeTemp, (UInt16)mLastFrameBufferWidth, (UInt16)mLastFrameBufferHeight) == MxError.ERR_NONE)
                            {
                                yData = null;
                                uData = null;
                                vData = null;

                                // A successful call that returns no planes leaves all three null,
                                // so displayFrameToSurface skips drawing.
                                if (yuvData != null)
                                {
                                    yData = yuvData[0];
                                    uData = yuvData[1];
                                    vData = yuvData[2];
                                }

                                if (lineSizeTemp != null && lineSizeTemp.Length == 2)
                                {
                                    mYStride = lineSizeTemp[0];
                                    mUVStride = lineSizeTemp[1];
                                }

                            }
                        }
                    }
                    else
                    {
                        if (mIsWidthYStrideDiff != mDecoder.mIsWidthDiffYstride)
                            return;
                        // Each native plane is copied into a new managed array right away, and the
                        // GL upload below wraps those arrays.
                        if (mDecoder.getYUVBuffer(ref yDataPointer, ref yLength, ref uDataPointer, ref uLength, ref vDataPointer, ref vLength, ref yStride, ref uvStride, ref dataWidth, ref dataHeight) == MxError.ERR_NONE)
                        {
                            yData = null;
                            uData = null;
                            vData = null;

                            yData = new byte[yLength];
                            System.Runtime.InteropServices.Marshal.Copy(yDataPointer, yData, 0, (int)yLength);

                            uData = new byte[uLength];
                            System.Runtime.InteropServices.Marshal.Copy(uDataPointer, uData, 0, (int)uLength);

                            vData = new byte[vLength];
                            System.Runtime.InteropServices.Marshal.Copy(vDataPointer, vData, 0, (int)vLength);

                            mYStride = (int)yStride;
                            mUVStride = (int)uvStride;

                            // This path also takes the frame size from the decoder, so texture
                            // sizes follow the data actually returned rather than the size passed
                            // to displayFrame.
                            mLastFrameBufferWidth = (int)dataWidth;
                            mLastFrameBufferHeight = (int)dataHeight;
                        }
                    }
                }

                // Y uses the full size and U and V half of each side, which means the planes are
                // read as planar 4:2:0, e.g. 640x480 for Y and 320x240 for U and V.
                if (yData != null && uData != null && vData != null)
                {
                    GLES20.GlBindTexture(GLES20.GlTexture2d, mTextures[0]);
                    // With alignment 8, GL expects every row to start at a multiple of 8 bytes,
                    // e.g. a 642-byte row is read as 648; rows whose width is a multiple of 8 need
                    // no padding.
                    GLES20.GlPixelStorei(GLES20.GlUnpackAlignment, 8);
                    ByteBuffer yBuffer = ByteBuffer.Wrap(yData);
                    if (yBuffer != null)
                    {
                        // Any pending GL error, including one left by an earlier call, skips this
                        // plane's upload for the frame and is logged; GlGetError also clears that
                        // error.
                        int glError = GLES20.GlGetError();
                        if (glError == GLES20.GlNoError)
                        {
                            // Luminance keeps one byte per texel and the shader reads it from the
                            // red channel; every upload reallocates the texture at the current
                            // size.
                            GLES20.GlTexImage2D(GLES20.GlTexture2d, 0, GLES20.GlLuminance, mLastFrameBufferWidth, mLastFrameBufferHeight, 0, GLES20.GlLuminance, GLES20.GlUnsignedByte, yBuffer);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMinFilter, GLES20.GlLinear);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMagFilter, GLES20.GlLinear);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapS, GLES20.GlClampToEdge);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapT, GLES20.GlClampToEdge);
                        }
                        else
                            System.Console.WriteLine("debugxCrash1 ::::: GL Error : " + glError.ToString());
                        yBuffer.Dispose(); yBuffer = null;
                    }

                    GLES20.GlBindTexture(GLES20.GlTexture2d, mTextures[1]);
                    GLES20.GlPixelStorei(GLES20.GlUnpackAlignment, 8);
                    ByteBuffer uBuffer = ByteBuffer.Wrap(uData);
                    if (uBuffer != null)
                    {
                        int glError = GLES20.GlGetError();
                        if (glError == GLES20.GlNoError)
                        {
                            // Same upload as the Y plane at half width and half height; odd sizes
                            // round down, e.g. 641 gives 320.
                            GLES20.GlTexImage2D(GLES20.GlTexture2d, 0, GLES20.GlLuminance, mLastFrameBufferWidth / 2, mLastFrameBufferHeight / 2, 0, GLES20.GlLuminance, GLES20.GlUnsignedByte, uBuffer);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMinFilter, GLES20.GlLinear);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMagFilter, GLES20.GlLinear);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapS, GLES20.GlClampToEdge);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapT, GLES20.GlClampToEdge);
                        }
                        else
                            System.Console.WriteLine("debugxCrash1 ::::: GL Error : " + glError.ToString());

                        uBuffer.Dispose(); uBuffer = null;
                    }

                    GLES20.GlBindTexture(GLES20.GlTexture2d, mTextures[2]);
                    GLES20.GlPixelStorei(GLES20.GlUnpackAlignment, 8);
                    ByteBuffer vBuffer = ByteBuffer.Wrap(vData);
                    if (vBuffer != null)
                    {
                        int glError = GLES20.GlGetError();
                        if (glError == GLES20.GlNoError)
                        {
                            // Same half-size upload as the U plane, into the third texture.
                            GLES20.GlTexImage2D(GLES20.GlTexture2d, 0, GLES20.GlLuminance, mLastFrameBufferWidth / 2, mLastFrameBufferHeight / 2, 0, GLES20.GlLuminance, GLES20.GlUnsignedByte, vBuffer);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMinFilter, GLES20.GlLinear);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMagFilter, GLES20.GlLinear);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapS, GLES20.GlClampToEdge);
                            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapT, GLES20.GlClampToEdge);
                        }
                        else
                            System.Console.WriteLine("debugxCrash1 ::::: GL Error : " + glError.ToString());

                        vBuffer.Dispose(); vBuffer = null;
                    }
                }
                else
                {
                    // Reached before any plane has been obtained or after video stopped; nothing
                    // is drawn for this frame.
                    System.Console.WriteLine("SURFACE H265 ISSUE : DATA NULL");
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }


        /// <summary>
        /// Holds mLock for the whole draw, so displayFrame and snapshots wait until upload and draw
        /// finish. It computes the quad in clip units: full screen, then the aspect box, then scale
        /// and pan when zoom is enabled. It then writes the quad to the vertex buffer, uploads the
        /// planes and draws four vertices as a triangle strip.
        /// </summary>
        private void displayFrameToSurface(int[] texture)
        {
            try
            {
                lock (mLock)
                {
                    // Placeholders only; generateCoordinatesForPicture overwrites all four.
                    float left = 1.0f;
                    float bottom = 1.0f;
                    float right = 1.0f;
                    float top = 1.0f;

                    // Generate Co-ordinates from the picture //
                    generateCoordinatesForPicture(ref left, ref bottom, ref right, ref top, mLastFrameBufferWidth, mLastFrameBufferHeight);

                    // Apply Aspect Ratio Changes //
                    applyRatioOnCoordinates(ref left, ref bottom, ref right, ref top);

                    // Scale and pan are applied only in ENABLE, so RESET and DISABLE both draw the
                    // unzoomed box.
                    if (mPinchAndPanState == Surface_Pinch_Pan_State_e.SURFACE_PINCH_AND_PAN_ENABLE)
                    {
                        applyScaleOnCoordinates(ref left, ref bottom, ref right, ref top);
                        applyTransformOnCoordinates(ref left, ref bottom, ref right, ref top);
                    }

                    updateVertices(left, bottom, right, top);

                    // The vertex buffer is already rebuilt at this point, and the planes are
                    // pulled after it, so both are from this draw.
                    prepareRenderer();

                    if (uData != null && vData != null && yData != null)
                    {
                        mModelviewProj = new float[16];
                        mat4f_LoadOrtho(-1.0f, 1.0f, -1.0f, 1.0f, -1.0f, 1.0f, mModelviewProj);
                        GLES20.GlUniformMatrix4fv(mUniformMatrix, 1, false, mModelviewProj, 0);
                        // Attribute 0 takes the corners and attribute 1 the texture coordinates,
                        // two floats each, tightly packed (stride 0); these indices match the
                        // bindings made in loadShaders.
                        GLES20.GlVertexAttribPointer(0, 2, GLES20.GlFloat, false, 0, mVerticesBuffer);
                        GLES20.GlEnableVertexAttribArray(0);
                        GLES20.GlVertexAttribPointer(1, 2, GLES20.GlFloat, false, 0, mTextureBuffer);
                        GLES20.GlEnableVertexAttribArray(1);
                        GLES20.GlDrawArrays(GLES20.GlTriangleStrip, 0, 4);
                    }
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Fills mout in column-major order, the layout GlUniformMatrix4fv reads with transpose
        /// false, with the translation in elements 12 to 14. Equal bounds on any axis divide by
        /// zero in floats and give infinity or NaN rather than an exception.
        /// </summary>
        private void mat4f_LoadOrtho(float left, float right, float bottom, float top, float near, float far, float[] mout)
        {
            try
            {
                float r_l = right - left;
                float t_b = top - bottom;
                float f_n = far - near;
                float tx = -(right + left) / (right - left);
                float ty = -(top + bottom) / (top - bottom);
                float tz = -(far + near) / (far - near);

                mout[0] = 2.0f / r_l;
                mout[1] = 0.0f;
                mout[2] = 0.0f;
                mout[3] = 0.0f;

                mout[4] = 0.0f;
                mout[5] = 2.0f / t_b;
                mout[6] = 0.0f;
                mout[7] = 0.0f;

                mout[8] = 0.0f;
                mout[9] = 0.0f;
                mout[10] = -2.0f / f_n;
                mout[11] = 0.0f;

                mout[12] = tx;
                mout[13] = ty;
                mout[14] = tz;
                mout[15] = 1.0f;
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Resets mVertices to the full-screen quad and returns its bounds, -1..1 on both axes; the
        /// picture size parameters are not used, so every frame starts from the full view.
        /// </summary>
        private void generateCoordinatesForPicture(ref float left, ref float bottom, ref float right, ref float top, int picWidth, int picHeight)
        {
            try
            {
                mVertices[0] = -1.0f;
                mVertices[1] = -1.0f;
                mVertices[2] = 1.0f;
                mVertices[3] = -1.0f;
                mVertices[4] = -1.0f;
                mVertices[5] = 1.0f;
                mVertices[6] = 1.0f;
                mVertices[7] = 1.0f;
                left = mVertices[0];
                bottom = mVertices[1];
                right = mVertices[2];
                top = mVertices[5];
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Writes the bounds in the strip order used by mVertices and recreates both GL buffers,
        /// allocating new direct buffers on every frame.
        /// </summary>
        private void updateVertices(float left, float bottom, float right, float top)
        {
            try
            {
                mVertices[0] = left;
                mVertices[1] = bottom;
                mVertices[2] = right;
                mVertices[3] = bottom;
                mVertices[4] = left;
                mVertices[5] = top;
                mVertices[6] = right;
                mVertices[7] = top;
                initializeBuffers();
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// In 4:3 mode it fits the quad in a 4:3 box centred in the view: a wide view keeps full
        /// height and narrows to height*4/3, a tall or square view keeps full width and shortens to
        /// width*3/4. E.g. a 1920x1080 view gives stdWidth 1440 and left/right of ±0.75, while
        /// 1080x1920 gives stdHeight 810 and top/bottom of ±0.421875. Other modes keep the bounds
        /// passed in.
        /// </summary>
        private void applyRatioOnCoordinates(ref float left, ref float bottom, ref float right, ref float top)
        {
            try
            {
                if (mScreenMode == Surface_Screen_Mode_e.SURFACE_SCREEN_MODE_4_IS_TO_3)
                {
                    // A view with zero width and height takes the else branch, where 0/0 makes top
                    // and bottom NaN.
                    if (mWidth > mHeight)
                    {
                        float stdWidth = (mHeight / 3f) * 4f;
                        mVertices[0] = -0.75f;
                        mVertices[1] = -1f;
                        mVertices[2] = 0.75f;
                        mVertices[3] = -1f;
                        mVertices[4] = -0.75f;
                        mVertices[5] = 1.0f;
                        mVertices[6] = 0.75f;
                        mVertices[7] = 1.0f;

                        bottom = -1.0f;
                        top = 1.0f;

                        left = ((stdWidth / mWidth) * -1.0f);
                        right = stdWidth / mWidth;
                    }
                    else
                    {
                        mVertices[0] = -1f;
                        mVertices[1] = -0.75f;
                        mVertices[2] = 1f;
                        mVertices[3] = -0.75f;
                        mVertices[4] = -1f;
                        mVertices[5] = 0.75f;
                        mVertices[6] = 1f;
                        mVertices[7] = 0.75f;
                        float stdHeight = (mWidth / 4f) * 3f;

                        left = -1.0f;
                        right = 1.0f;

                        top = stdHeight / mHeight;
                        bottom = (stdHeight / mHeight) * -1.0f;
                    }
                }
                else
                {
                    mVertices[0] = -1.0f;
                    mVertices[1] = -1.0f;
                    mVertices[2] = 1.0f;
                    mVertices[3] = -1.0f;
                    mVertices[4] = -1.0f;
                    mVertices[5] = 1.0f;
                    mVertices[6] = 1.0f;
                    mVertices[7] = 1.0f;
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Clamps mScaleFactor to the allowed range and grows the box around its own centre by that
        /// factor. E.g. with ±0.75 horizontally and a factor of 2, the width grows from 1.5 to 3,
        /// giving ±1.5.
        /// </summary>
        private void applyScaleOnCoordinates(ref float left, ref float bottom, ref float right, ref float top)
        {
            try
            {
                // A NaN zoom is reset to the minimum allowed.
                if (float.IsNaN(mCurrZoom))
                {
                    System.Console.WriteLine("Invalid Zoom Value Exception");
                    mCurrZoom = mMinZoomAllowed;
                }

                if (mScaleFactor > mMaxZoomAllowed)
                { mScaleFactor = mMaxZoomAllowed; }

                if (mScaleFactor < mMinZoomAllowed)
                { mScaleFactor = mMinZoomAllowed; }

                float newHeight = ((top - bottom) * mScaleFactor) - (top - bottom);
                float newWidth = ((right - left) * mScaleFactor) - (right - left);
                left = left - newWidth / 2;
                bottom = bottom - newHeight / 2;
                right = right + newWidth / 2;
                top = top + newHeight / 2;
            }
            catch (System.Exception e)
            {

                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Mirrors a point vertically (y becomes -y), since screen y grows downwards while clip y
        /// grows upwards, e.g. (0.2, 0.1) maps to (0.2, -0.1). Returns (0, 0) if mapping throws.
        /// </summary>
        private float[] convertIntoOPENGL(float[] src)
        {
            float[] dst = new float[2];

            try
            {
                Android.Graphics.Matrix mInvert = new Android.Graphics.Matrix();
                mInvert.PreScale(1, -1);
                mInvert.MapPoints(dst, src);
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return dst;
        }

        /// <summary>
        /// Shifts the zoomed box by the pan offset, using the view fraction directly as clip units:
        /// a 540-pixel drag on a 1080-wide view gives 0.5, moving the picture by a quarter of the
        /// view. generateValidPanRect keeps the result covering the visible part. RectF is built as
        /// (left, bottom, right, top), so its Top field holds the GL bottom and the assignments
        /// below swap them back.
        /// </summary>
        private void applyTransformOnCoordinates(ref float left, ref float bottom, ref float right, ref float top)
        {
            try
            {
                RectF selectedRect = new RectF(left, bottom, right, top);
                // uvRect is the visible clip area; after Intersect it is the part of the screen
                // the zoomed box covers, which the panned box has to keep covering.
                RectF uvRect = new RectF(-1f, -1f, 1f, 1f);
                uvRect.Intersect(selectedRect);
                float[] pointsOnGL = convertIntoOPENGL(new float[] { mTranslateX, mTranslateY });
                RectF rectOnWhichWeApplyTranslate = generateValidPanRect(selectedRect, uvRect, pointsOnGL[0], pointsOnGL[1]);
                // checking if at least some form of translation/transform has required //
                if (!rectOnWhichWeApplyTranslate.IsEmpty)
                {
                    top = rectOnWhichWeApplyTranslate.Bottom;
                    left = rectOnWhichWeApplyTranslate.Left;
                    bottom = rectOnWhichWeApplyTranslate.Top;
                    right = rectOnWhichWeApplyTranslate.Right;
                }

            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Offsets the scaled box by the pan. If it still contains the constraint, it is returned
        /// and the current offset is saved as the base. Otherwise each edge that moved inside the
        /// constraint is pulled back, and the saved offsets shift with most corrections. resultRect
        /// refers to the same RectF object as offsetRect, so the returned rectangle carries every
        /// correction.
        /// </summary>
        private RectF generateValidPanRect(RectF scalledRect, RectF constrainRect, float offsetX, float offsetY)
        {
            RectF resultRect = new RectF();

            try
            {
                RectF offsetRect = new RectF(scalledRect);
                offsetRect.Offset(offsetX, offsetY);

                if (offsetRect.Contains(constrainRect))
                {
                    resultRect = offsetRect;
                    mPrevTranslateX = mTranslateX;
                    mPrevTranslateY = mTranslateY;
                    mPannedLastRect = resultRect;
                }
                else
                {
                    //When the selected grid is top right corner or bottom right corner of Screen
                    resultRect = offsetRect;
                    mPrevTranslateX = mTranslateX;
                    mPrevTranslateY = mTranslateY;
                    if (offsetRect.Left > constrainRect.Left)
                    {
                        float diff = offsetRect.Left - constrainRect.Left;

                        offsetRect.Left -= diff;
                        offsetRect.Right -= diff;
                        mPrevTranslateX -= (offsetRect.Left - constrainRect.Left);
                    }
                    if (offsetRect.Right < constrainRect.Right)
                    {
                        float diff = constrainRect.Right - offsetRect.Right;
                        offsetRect.Left += diff;
                        offsetRect.Right += diff;
                        mPrevTranslateX += diff;
                        System.Console.WriteLine(" Pan rect :::::::: Right");
                    }
                    if (offsetRect.Bottom < constrainRect.Bottom)
                    {
                        float diff = constrainRect.Bottom - offsetRect.Bottom;
                        offsetRect.Top += diff;
                        offsetRect.Bottom += diff;
                        // Y corrections move mPrevTranslateY with the opposite sign to the
                        // rectangle, because convertIntoOPENGL mirrored the offset.
                        mPrevTranslateY -= diff;
                    }
                    if (offsetRect.Top > constrainRect.Top)
                    {
                        float diff = offsetRect.Top - constrainRect.Top;
                        offsetRect.Top -= diff;
                        offsetRect.Bottom -= diff;
                        mPrevTranslateY += diff;
                    }
                    resultRect.Contains(constrainRect);
                    mPannedLastRect = resultRect;

                    System.Console.WriteLine("&&&&&&&&&& L : {0}, B : {1}, R : {2}, T : {3}, bW : {4}, bH : {5}", mPannedLastRect.Left, mPannedLastRect.Bottom, mPannedLastRect.Right, mPannedLastRect.Top, mPannedLastRect.Width(), mPannedLastRect.Height());
                }

            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return resultRect;
        }

        /// <summary>
        /// Forces WhenDirty now and defers the requested mode until the next OnSurfaceChanged; a
        /// later displayStatus call can still override it.
        /// </summary>
        public void setTempRenderMode(Android.Opengl.Rendermode ReMo)
        {
            try
            {
                tempRenderMode = ReMo;
                RenderMode = Rendermode.WhenDirty;
                isTempUpdate = true;
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Ignored while the app is in the background, so the status stays as it was until a later
        /// call. Active and error states render continuously. Any other state drops planes and
        /// decoder, switches to on-demand rendering and requests one draw, which OnDrawFrame uses
        /// to clear the view.
        /// </summary>
        public void displayStatus(MxVideoPlayerStatus_e surfaceStatus, string watermarkMsg = null)
        {
            try
            {
                System.Console.WriteLine("MxVideoPlayerStatus_e {0}", surfaceStatus);

                if (SightApplication.mApplicationNew.mIsBackground)
                {
                    return;
                }
                mCurrSurfaceStatus = surfaceStatus;
                switch (mCurrSurfaceStatus)
                {
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE:
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR:
                        RenderMode = Rendermode.Continuously;
                        break;
                    default:
                        {
                            yData = null;
                            uData = null;
                            vData = null;
                            RenderMode = Rendermode.WhenDirty;
                            RequestRender();
                            mDecoder = null;
                        }
                        break;

                }

            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        #region Pinch and Pan Methods

        /// <summary>
        /// The snapshot happens on the next displayFrame call that has a decoder, not right away;
        /// if no further frames arrive, none is taken.
        /// </summary>
        public void setSnapShotFlag()
        {
            try
            {
                mIsForSnapshot = true;
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Reads the state under mLock; returns DISABLE if that throws.
        /// </summary>
        public Surface_Pinch_Pan_State_e getPinchAndPanState()
        {
            Surface_Pinch_Pan_State_e isEnable = Surface_Pinch_Pan_State_e.SURFACE_PINCH_AND_PAN_DISABLE;
            try
            {
                lock (mLock)
                {
                    isEnable = mPinchAndPanState;
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return isEnable;
        }

        /// <summary>
        /// Zeroes pan, restores zoom to 1 with limits 1..4 and sets RESET, so drawing stops
        /// applying scale and pan until a new pinch starts.
        /// </summary>
        public void resetPanAndPinchState()
        {
            try
            {
                resetPanAndPinchParam();
                mPinchAndPanState = Surface_Pinch_Pan_State_e.SURFACE_PINCH_AND_PAN_RESET;
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Clears offsets, pointer and zoom to their starting values and re-enables swipes by
        /// clearing isPinchActiveF.
        /// </summary>
        private void resetPanAndPinchParam()
        {
            try
            {
                mTranslateX = 0;
                mTranslateY = 0;
                mPrevTranslateX = 0;
                mPrevTranslateY = 0;
                mPannedLastRect.SetEmpty();
                mActivePointerId = -1;
                mMinZoomAllowed = 1f;
                mMaxZoomAllowed = 4f;
                mScaleFactor = mMinZoomAllowed;
                isPinchActiveF = false;
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Both branches reset first. false then sets DISABLE, which onPinchStart never leaves, so
        /// zoom stays off until allowPinchAndPan(true) puts it back to RESET.
        /// </summary>
        public void allowPinchAndPan(bool shouldAllow)
        {
            try
            {
                if (shouldAllow)
                {
                    resetPanAndPinchState();
                }
                else
                {
                    resetPanAndPinchState();
                    mPinchAndPanState = Surface_Pinch_Pan_State_e.SURFACE_PINCH_AND_PAN_DISABLE;
                }
            }
            catch (System.Exception e)
            {

                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Takes effect on the next drawn frame through applyRatioOnCoordinates.
        /// </summary>
        public void setScreenMode(Surface_Screen_Mode_e screenMode)
        {
            try
            {
                lock (mLock)
                {
                    mScreenMode = screenMode;
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Turns one-finger drags into pan offsets for a zoomed picture. It acts only in a video
        /// state, with zoom enabled, panning allowed, exactly one pointer down and no scale gesture
        /// in progress.
        /// </summary>
        public void onPinchTouch(View v, MotionEvent e, ScaleGestureDetector scaleGesture)
        {
            try
            {
                if (mCurrSurfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE || mCurrSurfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                {
                    if (mPinchAndPanState == Surface_Pinch_Pan_State_e.SURFACE_PINCH_AND_PAN_ENABLE && mIsPanEnable && e.PointerCount == 1 && !scaleGesture.IsInProgress)
                    {
                        // Gesture Handling //
                        var action = e.Action;
                        switch (action & MotionEventActions.Mask)
                        {
                            case MotionEventActions.Down:
                                mode = DRAG;
                                // Turns the stored fractional offset back into pixels so the drag
                                // resumes from it, e.g. 0.25 on a 1080-wide view becomes 270, and
                                // a touch at 500 gives mStartX 230.
                                mPrevTranslateX *= mWidth;
                                mPrevTranslateY *= mHeight;
                                mStartX = e.GetX() - mPrevTranslateX;
                                mStartY = e.GetY() - mPrevTranslateY;
                                mActivePointerId = e.GetPointerId(0);
                                break;

                            case MotionEventActions.Move:
                                int pointerIndex = e.FindPointerIndex(mActivePointerId);
                                float x = e.GetX(pointerIndex) / mScaleFactor;
                                mTranslateX = e.GetX() - mStartX;
                                mTranslateY = e.GetY() - mStartY;
                                // Dividing by view size stores a fraction, e.g. a touch at 770
                                // with mStartX 230 on a 1080-wide view gives 0.5.
                                mTranslateX = mTranslateX / mWidth;
                                mTranslateY = mTranslateY / mHeight;
                                break;

                            case MotionEventActions.PointerDown:
                                // When secondary finger is down, start zoom //
                                mode = ZOOM;
                                break;

                            case MotionEventActions.Up:
                                mode = NONE;
                                mActivePointerId = -1;
                                // Saves the current offset as the base for the next drag; Down
                                // converts it back to pixels.
                                mPrevTranslateX = mTranslateX;
                                mPrevTranslateY = mTranslateY;
                                break;

                            case MotionEventActions.PointerUp:
                                mode = DRAG;
                                mActivePointerId = -1;
                                // Lifting one finger of several keeps the offset and stays in drag
                                // mode.
                                mPrevTranslateX = mTranslateX;
                                mPrevTranslateY = mTranslateY;
                                break;

                            case MotionEventActions.Cancel:
                                mActivePointerId = -1;
                                break;
                        }

                        // In the video states displayStatus has set continuous rendering, so the
                        // next GL frame picks up the new offset whatever this Invalidate does.
                        if ((mode == DRAG && mScaleFactor != 1.0f) || mode == ZOOM)
                        {
                            Invalidate();
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion
    }
}
