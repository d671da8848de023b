// Stand-in for Play Services' Android.Gms.Vision and Android.Gms.Vision.Barcodes namespaces (barcode detection through ZXing.Net).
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

        /// <summary>
        /// Always true here; Play Services reports false until its native detector is ready.
        /// </summary>
        public bool IsOperational => true;

        public SparseArray Detect(Frame frame)
        {
            var result = new SparseArray();
            var sk = frame?.Bitmap?.Sk;
            if (sk == null) return result;
            using (var rgba = sk.ColorType == SkiaSharp.SKColorType.Rgba8888 ? null : sk.Copy(SkiaSharp.SKColorType.Rgba8888))
            {
                var src = rgba ?? sk;
                var reader = new ZXing.BarcodeReaderGeneric();
                reader.Options.TryHarder = true;
                // Only QrCode narrows the search, and other flags still decode every format,
                // unlike Play Services, which keeps to those asked for.
                if (Formats.HasFlag(BarcodeFormat.QrCode)) reader.Options.PossibleFormats = new[] { ZXing.BarcodeFormat.QR_CODE };
                var found = reader.DecodeMultiple(new ZXing.RGBLuminanceSource(src.Bytes, src.Width, src.Height, ZXing.RGBLuminanceSource.BitmapFormat.RGBA32));
                for (int i = 0; found != null && i < found.Length; i++) result.Append(i, new Barcode { RawValue = found[i].Text });
            }
            return result;
        }

        public class Builder : Java.Lang.Object
        {
            BarcodeFormat mFormats = BarcodeFormat.AllFormats;
            public Builder(Context context) { }
            public Builder SetBarcodeFormats(BarcodeFormat format) { mFormats = format; return this; }
            public BarcodeDetector Build() => new BarcodeDetector(mFormats);
        }
    }
}
