// Stand-in for Play Services' Android.Gms.Vision and Android.Gms.Vision.Barcodes namespaces (barcode detection; nothing detected yet).
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Gms.Vision
{
    public class Frame : Java.Lang.Object
    {
        Frame() { }
        public Bitmap Bitmap { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly Frame mFrame = new Frame();
            public Builder SetBitmap(Bitmap image) { mFrame.Bitmap = image; return this; }
            public Frame Build() => mFrame;
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    [System.Flags]
    public enum BarcodeFormat { AllFormats = 0, QrCode = 256 }

    public class Barcode : Java.Lang.Object
    {
        public string RawValue { get; set; }
    }

    public sealed class BarcodeDetector : Java.Lang.Object
    {
        BarcodeDetector(BarcodeFormat formats) { Formats = formats; }
        internal BarcodeFormat Formats { get; }

        public SparseArray Detect(Frame frame) => new SparseArray();

        public class Builder : Java.Lang.Object
        {
            BarcodeFormat mFormats = BarcodeFormat.AllFormats;
            public Builder(Context context) { }
            public Builder SetBarcodeFormats(BarcodeFormat format) { mFormats = format; return this; }
            public BarcodeDetector Build() => new BarcodeDetector(mFormats);
        }
    }
}
