// Stand-in for the maker's camera preview library (Com.Matrix.Camerapreview.FR): shows nothing.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Com.Matrix.Camerapreview.FR
{
    public class MxFRCameraPreview : View
    {
        public interface IMxCallback
        {
            void OnPreview(byte[] imageData, int previewWidth, int previewHeight, int orientation, int imageFormat, bool isFaceDetected);
        }

        private IMxCallback mCallback;

        public MxFRCameraPreview(Context context) : base(context) { }
        public MxFRCameraPreview(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int CameraAPIType { get; set; }
        public int OutputImageFormat { get; set; }

        public void RegisterCallback(IMxCallback callback) { mCallback = callback; }
        public void UnregisterCallback() { mCallback = null; }
        public void StartCameraPreview() { }
        public void StopCameraPreview() { }
    }
}
