/*
 * Runs the recorded-playback flow of the app against a Recorder logged in over plain IP. Each test
 * instance starts the recorder and the shared app, saves a device pointing at the recorder, and
 * waits until it is connected with its channel table loaded. Screen serves as both the adapter's
 * screen and the search listener, keeping the clip and search answers that tests poll with
 * waitFor. The tests search yesterday's recordings, play the first one into a
 * LiveViewTests.Player, pause and resume it, cut a clip checked with ffprobe, and redraw a
 * timeline cell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    /// <summary>
    /// The MxApplication collection makes these tests run one after another, since they share the
    /// app.
    /// </summary>
    [Collection("MxApplication")]
    public class PlaybackTests : IDisposable
    {
        sealed class Screen : IMxPlayBackMainAdapter, IMxRPBSearchTaskListner
        {
            /// <summary>
            /// -1 means no clip answer has arrived yet. The field is volatile because the callback
            /// sets it while waitFor polls it on the test thread.
            /// </summary>
            public volatile int mClipError = -1;
            public List<MxClipDetailModel> mClips;
            public List<MxPlayBackInfoModel> mFound;
            public void onDownloadCompleted(int errorCode, List<MxClipDetailModel> filePaths) { mClips = filePaths; mClipError = errorCode; }
            public void onDownloadStopped() { }
            public void onChannelPollFailed() { }
            public void showMessage(string msg, bool isErrorMsg) { }
            public void indicatorMsg(bool wantToShow, string msg) { }
            public void onRPBSearchSuccess(MxRPBSearchTask task, MxDeviceDBModel deviceDbModel, List<MxPlayBackInfoModel> rpbInfoModel) => mFound = rpbInfoModel;
            /// <summary>
            /// A failed search still sets an empty list, so the waiting test ends.
            /// </summary>
            public void onRPBSearchFail(MxRPBSearchTask task, int errorCode, MxDeviceDBModel deviceDbModel, string errorMsg = null) => mFound = new List<MxPlayBackInfoModel>();
            public void onRPBSearchLoginFail(MxRPBSearchTask task, int errorCode, MxDeviceDBModel deviceDbModel, string errorMsg = null) => mFound = new List<MxPlayBackInfoModel>();
        }

        readonly Recorder mRecorder = new Recorder { Port = 0, HttpPort = -1, Log = _ => { } };
        readonly string mData;
        readonly MxApplication mApp;
        MxDeviceDBModel mDevice;
        readonly MxChannelDBModel mChannel;
        readonly Screen mScreen = new Screen();
        readonly LiveViewTests.Player mPlayer = new LiveViewTests.Player();
        readonly DateTime mDay = DateTime.Today.AddDays(-1);
        MxPlayBackMainAdapter mAdapter;
        MxRPBSearchTask mSearchTask;

        public PlaybackTests()
        {
            mRecorder.Start();
            mApp = TestApp.start();
            // The app's data folder, which Dispose deletes.
            mData = Android.App.Application.DataRoot;
            MxDeviceDBModel model = new MxDeviceDBModel { mDeviceName = "recorder", mDeviceIdentifier = "127.0.0.1", mLocalIP = "127.0.0.1", mLocalPort = mRecorder.Port, mUsrNm = "admin", mPswd = "admin" };
            MxSightDBHelper.sharedInstance.insertData(model);
            mApp.initNonP2PDeviceConnection();
            // First waits for the device manager to report connected. Then it waits for the list
            // entry to have channels and the same session as the manager; that second lambda also
            // assigns mDevice.
            waitFor(() => manager(model.mDeviceUUID)?.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE, "the device login");
            waitFor(() => (mDevice = mApp.mDeviceList?.Find(d => d.mDeviceUUID == model.mDeviceUUID))?.mChannelList?.Count > 0
                && mDevice.mSession == manager(mDevice.mDeviceUUID).mDeviceDBModel.mSession, "the channel table and the session");
            mChannel = mDevice.mChannelList[0];
        }

        /// <summary>
        /// Returns null while the pool has no manager for that id, which the callers' ?. turns into
        /// a false condition.
        /// </summary>
        MxDeviceManager manager(string uuid) => mApp.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(uuid, out MxDeviceManager m) ? m : null;

        public void Dispose()
        {
            // The adapter exists only if play ran.
            mAdapter?.terminatePlayback();
            mAdapter?.unInitRPB(mAdapter.getRpbChnlManager());
            MxSightDBHelper.sharedInstance.deleteDeviceConfiguaration(mDevice);
            mApp.updateSelectedListForDevice(mDevice, true, true);
            mRecorder.Stop();
            // A folder that cannot be deleted is left behind rather than failing the test.
            try { Directory.Delete(mData, true); } catch (IOException) { }
        }

        /// <summary>
        /// Polls every 20 ms against real elapsed time, with an 8 s default.
        /// </summary>
        static void waitFor(Func<bool> condition, string what, int ms = 8000)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.ElapsedMilliseconds < ms, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        List<MxPlayBackInfoModel> search(string camera, string from, string to, int records)
        {
            // Cleared first so an earlier answer cannot satisfy the wait.
            mScreen.mFound = null;
            // Start and end are yesterday's ddMMyyyy followed by the given HHmm, for example
            // "0900" and "0959".
            var model = new MxRPBSearchTaskDataModel { mNoOfRecords = records.ToString(), mCamNo = camera, mType = "15", mStartTime = mDay.ToString("ddMMyyyy") + from, mEndTime = mDay.ToString("ddMMyyyy") + to };
            (mSearchTask = new MxRPBSearchTask(mDevice, mScreen, model, mApp)).startRPBSearchTask();
            waitFor(() => mScreen.mFound != null, "the search answer");
            return mScreen.mFound;
        }

        // The player screen's chain: the adapter binds the RPB channel manager, the pool starts the channel, the login result asks for the stream id.
        void play(MxPlayBackInfoModel recording)
        {
            mAdapter = new MxPlayBackMainAdapter(mScreen, recording, mApp);
            MxApplication.mIsRPBManager = true;
            mApp.mPoolManager.mChannelPool.getDeviceFromassignChannelList(new List<MxChannelVideoPlayerModel> { new MxChannelVideoPlayerModel(recording.mchannelModel, mPlayer) });
            // The device is already logged in, so the result is raised directly with the existing
            // manager.
            mApp.mPoolManager.onDeviceLoginResult(true, manager(mDevice.mDeviceUUID), MxError.ERR_NONE, null);
        }

        MxPlayBackInfoModel firstRecording()
        {
            // Takes the first recording of camera 01 between 09:00 and 09:59, then replaces its
            // channel with the test's channel object.
            MxPlayBackInfoModel recording = search("01", "0900", "0959", 100).First();
            recording.mchannelModel = mChannel;
            return recording;
        }

        [Fact]
        public void SearchOfADayPagesAtTheAskedCountAndEmptyWindowsFindNothing()
        {
            List<MxPlayBackInfoModel> page = search("00", "0000", "2359", 10);
            Assert.Equal(10, page.Count);
            // With camera "00", the first page of ten already mixes channels 1 to 4 and starts at
            // midnight.
            Assert.Equal(new[] { "1", "2", "3", "4" }, page.Select(p => p.mchannelModel.mChannelID).Distinct().OrderBy(c => c));
            Assert.Equal(mDay.ToString("ddMMyyyy") + "000000", page[0].mStartTimeCmd);
            // Camera 01 has 32 recordings that day; camera 02 has none between 09:15 and 09:25.
            Assert.Equal(32, search("01", "0000", "2359", 100).Count);
            Assert.Empty(search("02", "0915", "0925", 100));
        }

        [Fact]
        public void PlayChainDeliversFramesInTimeOrderFromTheRecordingStart()
        {
            MxPlayBackInfoModel recording = firstRecording();
            play(recording);
            waitFor(() => mPlayer.frames().Count >= 15, "decoded playback frames");
            List<int> times = mPlayer.frames();
            // Frame times are whole seconds since 1970-01-01. Subtracting two DateTimes ignores
            // their kinds, so this is yesterday 09:00 on the local clock counted as if it were
            // UTC.
            int start = (int)(mDay.AddHours(9) - new DateTime(1970, 1, 1)).TotalSeconds;
            Assert.Equal(start, times[0]);
            Assert.Equal(times.OrderBy(t => t), times);
            Assert.True(times.Last() > start);
        }

        [Fact]
        public void PauseHoldsTheFramesAndResumeGoesOn()
        {
            play(firstRecording());
            waitFor(() => mPlayer.frames().Count >= 5, "first frames");
            MxRPBChannelManager manager = mAdapter.getRpbChnlManager();
            mAdapter.onPause(manager);
            // The first sleep lets frames already under way arrive. The count must then stay the
            // same for another 500 ms.
            Thread.Sleep(300);
            int held = mPlayer.frames().Count;
            Thread.Sleep(500);
            Assert.Equal(held, mPlayer.frames().Count);

            mAdapter.onResume(manager);
            // More than three new frames must arrive after resume, still in time order.
            waitFor(() => mPlayer.frames().Count > held + 3, "frames after resume");
            Assert.Equal(mPlayer.frames().OrderBy(t => t), mPlayer.frames());
        }

        [Fact]
        public void ClipOfTheMarkedSpanIsAValidMp4()
        {
            play(firstRecording());
            waitFor(() => mPlayer.frames().Count >= 5, "playback before the clip");
            // Marks the span from 2 to 5 on the adapter; the clip must then last between 2.5 and
            // 4.5 seconds.
            mAdapter.mLowerValue = 2;
            mAdapter.mUpperValue = 5;
            mAdapter.startClipDownload("shop clip");
            waitFor(() => mScreen.mClipError != -1, "the clip", 20000);
            Assert.Equal(MxError.ERR_NONE, mScreen.mClipError);
            string mp4 = mScreen.mClips.Single().mClipOutputPath;
            // The space in the clip name becomes an underscore and .mp4 is added.
            Assert.Equal("shop_clip.mp4", Path.GetFileName(mp4));

            var probe = Process.Start(new ProcessStartInfo("ffprobe", $"-v error -show_entries format=duration:stream=codec_name -of csv=p=0 \"{mp4}\"") { RedirectStandardOutput = true });
            string output = probe.StandardOutput.ReadToEnd();
            probe.WaitForExit();
            Assert.Equal(0, probe.ExitCode);
            Assert.Contains("h264", output);
            // The last output line is taken as the duration, and the invariant culture keeps the
            // decimal point.
            double seconds = double.Parse(output.Trim().Split('\n').Last(), System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(seconds, 2.5, 4.5);
        }

        [Fact]
        public void TimelineRedrawKeepsARecordingListThatStartsWithAStop()
        {
            var cell = new MxSeekbarCell(Android.App.Application.Context, 0);
            // Four points alternate stop, start, stop, start at 10, 20, 30 and 40, so the list
            // begins with a stop.
            cell.mArrRecordings.AddRange(new[] { 10d, 20d, 30d, 40d }.Select((x, i) => new Dictionary<RPB_EVENT_STATUS, double> {
                [i % 2 == 0 ? RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT : RPB_EVENT_STATUS.RPB_EVENT_START_POINT] = x }));
            var canvas = new Android.Graphics.Canvas(Android.Graphics.Bitmap.CreateBitmap(240, 20, Android.Graphics.Bitmap.Config.Argb8888));
            // Drawing twice must leave the four entries as they were.
            cell.Draw(canvas);
            cell.Draw(canvas);
            Assert.Equal(4, cell.mArrRecordings.Count);
        }
    }
}
