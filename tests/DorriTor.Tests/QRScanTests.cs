/*
 * Tests scanning a QR image picked from the gallery, with the app running as a hosted Android
 * process. Each test instance starts a fresh process with its own temporary data directory and
 * opens the device list. It then walks through the add-device steps to the screen that offers the
 * qrCode button. The png helper draws the given text as a QR image inside that directory, and the
 * "pick" step passes the file's path to the scan screen. Dispose stops the host and removes the
 * directory.
 */
using System;
using System.IO;
using AndroidHost;
using Android.Graphics;
using Xunit;

namespace DorriTor.Tests
{
    [Collection("host")]
    public class QRScanTests : IDisposable
    {
        readonly string mData = Path.Combine(Path.GetTempPath(), "dorritor-test-" + Guid.NewGuid().ToString("N"));
        readonly Host mHost;

        public QRScanTests()
        {
            TestApp.freshProcess();
            mHost = new Host(TextWriter.Null) { DataDir = mData };
            mHost.Launch("MxDeviceListActivity");
            // These steps must run in this order: add, choose the connection mode, then take entry
            // 4 of lv_model_list, which leads to the form with qrCode.
            foreach (string step in new[] { "tap ivAddBtn", "tap img_connection_mode", "item lv_model_list 4" })
                mHost.Do(step);
        }

        public void Dispose()
        {
            mHost.Stop();
            // DirectoryNotFoundException derives from IOException, so teardown also passes when
            // png never ran and mData was never created.
            try { Directory.Delete(mData, true); } catch (IOException) { }
        }

        string png(string content)
        {
            var bmp = Bitmap.CreateBitmap(300, 300, Bitmap.Config.Argb8888);
            var writer = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.QR_CODE, Options = { Width = 300, Height = 300, Margin = 2 } };
            // The writer is given the bitmap's 300 x 300 size, so its 4-bytes-per-pixel buffer
            // (300*300*4 = 360000 bytes) fills the Argb8888 bitmap exactly.
            bmp.CopyPixelsFromBuffer(Java.Nio.ByteBuffer.Wrap(writer.Write(content).Pixels));
            // The constructor does not create mData, so the first image made in a test creates it
            // here.
            Directory.CreateDirectory(mData);
            string file = Path.Combine(mData, Guid.NewGuid().ToString("N") + ".png");
            using (var stream = File.Create(file))
                bmp.Compress(Bitmap.CompressFormat.Png, 100, stream);
            return file;
        }

        [Fact]
        public void GalleryQRCodeOfVersion1FillsTheMacIntoTheDeviceFormAndVersion2IsRefused()
        {
            mHost.Do("tap qrCode");
            mHost.Do("tap btnGallery");
            mHost.Do("pick " + png("{\"version\":\"1\",\"MacAddress\":\"00:1B:09:AA:BB:CC\"}"));
            Assert.Contains("ed_host \"00:1B:09:AA:BB:CC\"", mHost.Do("wait 300"));

            mHost.Do("tap qrCode");
            mHost.Do("tap btnGallery");
            mHost.Do("pick " + png("{\"version\":\"2\",\"MacAddress\":\"00:1B:09:AA:BB:DD\"}"));
            // The version 2 code is rejected and the scan screen stays on top, so the second MAC
            // never reaches the form.
            Assert.Contains("msgLbl \"Invalid QR\"", mHost.Do("wait 300"));
            Assert.IsType<MxQRScanActivity>(mHost.Top);
        }
    }
}
