/*
 * Carries one camera preview frame: the raw image bytes, preview width and height, orientation,
 * image format code and a face-detected flag, all set once through the constructor.
 */
using System;

namespace MeldaLor
{
    public class MxCameraResultModel
    {
        public byte[] mImageData;
        public int mPreviewWidth;
        public int mPreviewHeight;
        public int mOrientation;
        public int mImageFormat;
        public bool mIsFaceDetected;

        public MxCameraResultModel(byte[] imageData, int previewWidth, int previewHeight, int orientation, int imageFormat, bool isFaceDetected)
        {
            mImageData = imageData;
            mPreviewWidth = previewWidth;
            mPreviewHeight = previewHeight;
            mOrientation = orientation;
            mImageFormat = imageFormat;
            mIsFaceDetected = isFaceDetected;
        }
    }
}
