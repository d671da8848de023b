using System.IO;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Graphics;
using DorriTor;
using MeldaLor;
using MeldaLor.Adapter;
using Xunit;

namespace DorriTor.Tests
{
    public class QRScanTests : IMxQRAdapterListener
    {
        string mMac, mError;
        public void onQRScannedData(string macAddress, string errorMsg) { mMac = macAddress; mError = errorMsg; }
        public void showMessage(string msg, bool isErrorMsg) { }
        public void indicatorMsg(bool wantToShow, string msg) { }

        static byte[] png(string content)
        {
            var bmp = Bitmap.CreateBitmap(300, 300, Bitmap.Config.Argb8888);
            bmp.EraseColor(Color.White);
            if (content != null)
            {
                var writer = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.QR_CODE, Options = { Width = 300, Height = 300, Margin = 2 } };
                bmp.CopyPixelsFromBuffer(Java.Nio.ByteBuffer.Wrap(writer.Write(content).Pixels));
            }
            using (var stream = new MemoryStream())
            {
                bmp.Compress(Bitmap.CompressFormat.Png, 100, stream);
                return stream.ToArray();
            }
        }

        [Theory]
        [InlineData("{\"version\":\"1\",\"MacAddress\":\"00:1B:09:AA:BB:CC\"}", "00:1B:09:AA:BB:CC", null)]
        [InlineData("{\"version\":\"2\",\"MacAddress\":\"00:1B:09:AA:BB:CC\"}", null, MxConstants.INVALID_QR_DATA)]
        [InlineData(null, null, null)]
        public void GalleryImageIsDecodedAndParsedToMac(string content, string mac, string error)
        {
            byte[] imageBytes = png(content);
            Bitmap myBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
            BarcodeDetector detector = new BarcodeDetector.Builder(null).SetBarcodeFormats(BarcodeFormat.QrCode).Build();
            var barcodes = detector.Detect(new Frame.Builder().SetBitmap(myBitmap).Build());
            if (content == null)
            {
                Assert.Equal(0, barcodes.Size());
                return;
            }
            Assert.Equal(1, barcodes.Size());
            new MxQRAdapter(this, null).parseQRData(((Barcode)barcodes.ValueAt(0)).RawValue);
            Assert.Equal(mac, mMac);
            Assert.Equal(error, mError);
        }
    }
}
