using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    [Collection("host")]
    public class LiveScreenTests : RecorderHostTests
    {
        public LiveScreenTests() : base("MxHomeActivity", MxConstants.KEY_HOME_ACTION + "=" + (int)HomePageAction.DEVICE_LIST)
        {
        }

        [Fact]
        public void CamerasPickedInTheDeviceListPlayInTheGrid_PTZToolbarZoomsTheSelectedCamera()
        {
            mHost.Do("tap img_chkbox");
            mHost.Do("tap ivStartLiveStreaming");
            string screen = mHost.Do("wait 2500");
            Assert.IsType<MxHomeActivity>(mHost.Top);
            // Needs at least two grid views that have drawn one or more 320x180 frames; the
            // pattern rejects a count of 0.
            Assert.True(Regex.Matches(screen, @"textureView \[frames [1-9]\d* 320x180\]").Count >= 2, screen);
            Assert.Contains("txtCaption \"Camera 1\"", screen);

            mHost.Do("tap imageViewPtz");
            Assert.DoesNotContain("ptzToolbar [gone]", mHost.Screen());
            mHost.Do("tap layout_ptztoolbar_zoom_in");
            mHost.Do("wait 300");
            // The zoom tap must reach the recorder as a PTZ command for channel 1.
            Assert.Contains(mRecorderLog, l => l.StartsWith("PTZ ch1:") && l.Contains("zoom 1"));
        }

        [Fact]
        public void RelaunchInTheSameProcessShowsThePlayingCamerasInTheNewGrid()
        {
            mHost.Do("tap img_chkbox");
            mHost.Do("tap ivStartLiveStreaming");
            mHost.Do("wait 1500");
            mHost.Do("back");
            // Starting the splash screen relaunches the app inside the same test process.
            mHost.Do("start MxSplashActivity");
            string screen = mHost.Do("wait 4000");
            Assert.IsType<MxHomeActivity>(mHost.Top);
            Assert.True(Regex.Matches(screen, @"textureView \[frames [1-9]\d* 320x180\]").Count >= 2, screen);
        }

        [Fact]
        public void OfflineRetryOnAWorkerThreadReturnsAndTriesAgainOnAnother()
        {
            mHost.Do("tap img_chkbox");
            mHost.Do("tap ivStartLiveStreaming");
            mHost.Do("wait 2000");
            var manager = (MxChannelManager)SightApplication.mApplicationNew.mPoolManager.mChannelPool.mChannelManagerList[0];
            // The retry needs the manager's private start task, so reflection reads it.
            var task = (MxStartLiveStreamTask)typeof(MxChannelManager).GetField("mStartLiveTask", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            var network = ((Android.Net.ConnectivityManager)mHost.Top.GetSystemService(Android.Content.Context.ConnectivityService)).ActiveNetworkInfo;
            // The connectivity service hands out this shared network info, so flipping it makes
            // the app see itself offline.
            network.IsConnected = false;
            try
            {
                // each retry waits 2 s; one that calls itself on its own thread would not return until the network is back
                Assert.True(System.Threading.Tasks.Task.Run(() => manager.onStartLiveTaskRetry(task, manager.mChannelModel)).Wait(5000));
            }
            finally
            {
                // Restored so the later tests see a connected network.
                network.IsConnected = true;
            }
        }

        [Fact]
        public void SnapshotSavesTheRecordersPicture()
        {
            mHost.Do("tap img_chkbox");
            mHost.Do("tap ivStartLiveStreaming");
            mHost.Do("wait 2000");
            mHost.Do("tap imageViewSnapshot");
            mHost.Do("wait 1500");
            // Exactly one JPEG may exist under the external Pictures folder.
            string file = Assert.Single(Directory.GetFiles(Path.Combine(mData, "external", "Pictures"), "*.jpeg", SearchOption.AllDirectories));
            byte[] shot = rgb24("-i \"" + file + "\"");
            // the recorder's 4 s of testsrc, frame by frame: the snapshot is near one of them (a garbled one is off by over 100)
            byte[] source = rgb24("-f lavfi -i testsrc=size=320x180:rate=10 -t 4");
            // A decoded 320x180 RGB frame is 172800 bytes.
            Assert.Equal(320 * 180 * 3, shot.Length);
            // Splits the source into frames of the snapshot's size (4 s at 10 fps gives 40) and
            // takes the lowest mean absolute byte difference.
            double nearest = source.Chunk(shot.Length).Min(frame => frame.Zip(shot, (a, b) => Math.Abs(a - b)).Average());
            Assert.InRange(nearest, 0, 12);
        }

        [Fact]
        public void AfterAClipDownloadThePlayersPauseResumeSeekAndLeaveKeepItsStreamId()
        {
            // Plays the first recording found, taps clip download twice with a 3 s gap, names the
            // clip shop_clip, saves it and waits 8 s for the download.
            foreach (string step in new[] { "start MxPlayBackNewActivity", "tap btnPlaybackSearch", "wait 1500", "item playback_listview 0", "wait 2000",
                "tap toolbar_rpb_clipDownload", "wait 3000", "tap toolbar_rpb_clipDownload", "type clipNameEdit shop_clip", "tap saveBtn", "wait 8000" })
                mHost.Do(step);
            Assert.Contains("txtClipMsg \"Clip downloaded\"", mHost.Screen());
            // The stream ID of the first recorded-stream play command seen in the log.
            string id = Regex.Match(string.Join("\n", mRecorderLog), @"\|PLY_RCD_STRM\|(\d+)\|").Groups[1].Value;
            // The two play taps pause and then resume the player before it seeks to 300.
            foreach (string step in new[] { "back", "tap toolbar_rpb_play", "wait 500", "tap toolbar_rpb_play", "wait 500", "type seek_bar 300" })
                mHost.Do(step);
            int seeked = playerFrames(mHost.Screen());
            // Frames keep coming after the seek, more than 5 in one second.
            Assert.True(playerFrames(mHost.Do("wait 1000")) > seeked + 5, "the player's frames after the seek");
            mHost.Do("back");
            mHost.Do("wait 500");
            string log = string.Join("\n", mRecorderLog);
            foreach (string command in new[] { "PAUSE_RCD_STRM", "RSM_PLY_RCD_STRM", "STP_RCD_STRM", "CLR_PLY_STRM_ID" })
                Assert.Contains("|" + command + "|" + id + "|", log);
            // The play after the seek reuses the ID and carries a field ending in 000500.
            Assert.Matches(@"\|PLY_RCD_STRM\|" + id + @"\|0\|\d{8}000500\|", log);
        }

        static int playerFrames(string screen)
        {
            // int.Parse throws when the dump shows no frame counter.
            return int.Parse(Regex.Match(screen, @"rpb_gl_surface \[frames (\d+)").Groups[1].Value);
        }

        /// <summary>
        /// Runs ffmpeg with the given input arguments and returns its raw RGB24 output from stdout.
        /// </summary>
        static byte[] rgb24(string input)
        {
            var psi = new System.Diagnostics.ProcessStartInfo("ffmpeg", "-v error " + input + " -f rawvideo -pix_fmt rgb24 -") { RedirectStandardOutput = true };
            using var p = System.Diagnostics.Process.Start(psi);
            var bytes = new MemoryStream();
            // Reads stdout to the end before waiting for the exit, so a full pipe cannot block
            // ffmpeg while the test waits on it.
            p.StandardOutput.BaseStream.CopyTo(bytes);
            p.WaitForExit();
            return bytes.ToArray();
        }
    }
}
