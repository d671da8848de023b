using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AndroidHost;
using DorriTor;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    [Collection("host")]
    public class HostStartTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format (32 hex digits) gives each test instance its own folder, so saved
        /// devices cannot carry over between tests.
        /// </summary>
        readonly string mData = Path.Combine(Path.GetTempPath(), "dorritor-test-" + Guid.NewGuid().ToString("N"));
        readonly Host mHost;

        public HostStartTests()
        {
            // xUnit creates a new instance for every test, so this reset and the new Host happen
            // before each test.
            TestApp.freshProcess();
            mHost = new Host(TextWriter.Null) { DataDir = mData };
        }

        public void Dispose()
        {
            mHost.Stop();
            // The delete is recursive. An IOException, such as one from a file still held open, is
            // swallowed so that cleanup does not fail a test that passed.
            try { Directory.Delete(mData, true); } catch (IOException) { }
        }

        [Fact]
        public void FreshStart_SplashThenHomeOpensEmptyDeviceList()
        {
            mHost.Launch();
            Assert.IsType<MxSplashActivity>(mHost.Top);
            // The three-second wait lets the splash move on, and the returned dump is what the
            // empty-list text is searched in.
            string screen = mHost.Do("wait 3300");
            Assert.IsType<MxDeviceListActivity>(mHost.Top);
            Assert.Equal(new[] { typeof(MxHomeActivity), typeof(MxDeviceListActivity) }, mHost.Activities.Select(a => a.GetType()));
            Assert.Contains("empty_tv \"Add a Device to start\"", screen);
        }

        [Fact]
        public void AddDevice_EmptyNameRefused_FilledFormSavedAfterLogin()
        {
            // Port 0 lets the recorder take a free port, which is read back from recorder.Port
            // when the form is filled in.
            using var recorder = new Recorder { Port = 0, HttpPort = -1, Log = _ => { } };
            recorder.Start();
            mHost.Launch("MxDeviceListActivity");
            mHost.Do("tap ivAddBtn");
            // Saving the empty form must return a screen that still shows the name prompt, and no
            // device may be stored.
            Assert.Contains("\"Enter Device Name\"", mHost.Do("tap toolbarActionButton"));
            mHost.Do("type ed_name Shop");
            mHost.Do("type ed_host 127.0.0.1");
            mHost.Do("type ed_port " + recorder.Port);
            mHost.Do("type ed_password admin");
            mHost.Do("tap toolbarActionButton");
            mHost.Do("wait 500");
            Assert.IsType<MxDeviceListActivity>(mHost.Top);
            MxDeviceDBModel device = Assert.Single(MxSightDBHelper.sharedInstance.getDeviceConfigList());
            Assert.Equal(("Shop", recorder.ModelName, recorder.Mac), (device.mDeviceName, device.mModel, device.mDeviceMAC));
        }
    }
}
