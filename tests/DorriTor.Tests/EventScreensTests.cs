using System;
using System.IO;
using System.Reflection;
using AndroidHost;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    [Collection("host")]
    public class EventScreensTests : IDisposable
    {
        readonly string mData = Path.Combine(Path.GetTempPath(), "dorritor-test-" + Guid.NewGuid().ToString("N"));
        readonly Recorder mRecorder = new Recorder { Port = 0, HttpPort = -1, Log = _ => { } };
        readonly Host mHost;

        public EventScreensTests()
        {
            TestApp.freshProcess();
            mRecorder.Start();
            mHost = new Host(TextWriter.Null) { DataDir = mData };
            mHost.Launch("MxDeviceListActivity");
            HostSteps.addDevice(mHost, mRecorder.Port);
        }

        public void Dispose()
        {
            mHost.Stop();
            mRecorder.Stop();
            try { Directory.Delete(mData, true); } catch (IOException) { }
        }

        [Fact]
        public void SearchOverTheDayWithCameraFilter_ListsOnlyCameraEvents()
        {
            mRecorder.RaiseEvent("CAMERA", 1);
            mHost.Do("start MxEventLogSearchActivity");
            foreach (string step in new[] { "tap llStartTime", "type timePicker 0:00", "tap Button1", "tap llEndTime", "type timePicker 23:59", "tap Button1",
                "tap llEvents", "item filterList 2", "item filterList 4", "item filterList 5", "item filterList 8", "tap tvDone" })
                mHost.Do(step);
            Assert.Contains("tvSelectdEvent \"CAMERA\"", mHost.Screen());
            mHost.Do("tap btnSearch");
            string screen = mHost.Do("wait 500");
            Assert.IsType<MxEventLogListActivity>(mHost.Top);
            Assert.Contains("title \"Motion Detection - Active\"", screen);
            Assert.DoesNotContain("Power ON", screen);
        }

        [Fact]
        public void PushInBackground_NotificationTapOpensTheRecordersEvents()
        {
            mHost.Do("back");
            string screen = mHost.Do($"push title=\"Motion Detection\" body=\"Camera 1\" nvr_mac={mRecorder.Mac} date_time=\"{DateTime.Now:dd-MM-yyyy HH:mm:ss}\" category=event click_action=notification_search");
            Assert.Contains("#1 \"Motion Detection\" \"Camera 1\"", screen);
            mHost.Do("notification 1");
            screen = mHost.Do("wait 500");
            Assert.IsType<MxEventLogListActivity>(mHost.Top);
            Assert.Contains("title \"Power ON - Alert\"", screen);
            Assert.DoesNotContain("== notifications", screen);
        }
    }
}
