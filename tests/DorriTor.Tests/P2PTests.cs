/*
 * Drives the app's P2P path against a Recorder, a P2PTunnel in front of it and a Cloud that knows
 * the tunnel, all on loopback. Each test instance starts the three and points MxConstants at the
 * cloud. A test then either asks MxCloudConnectionManager for device details, or logs a device in
 * through the pool manager and exercises live view, two-way audio, playback search, hold/resume
 * and heartbeat loss. The class is itself the cloud, login and search listener, and each callback
 * completes a TaskCompletionSource that the test awaits with a deadline. The remaining tests call
 * MxP2PDataUtils, MxP2PCryptoParser and MxP2PLoginManager directly with fixed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    public class P2PTests : IMxCloudConnectionManagerListener, IMxDeviceLoginListener, IMxRPBSearchTaskListner, IDisposable
    {
        /// <summary>
        /// Counter shared by all instances, so each instance gets a distinct MAC within the
        /// process.
        /// </summary>
        private static int sMacNo;
        private readonly Recorder mRecorder;
        private readonly P2PTunnel mTunnel;
        private readonly Cloud mCloud;
        /// <summary>
        /// Each result source is completed with TrySet, so only the first callback counts and later
        /// ones are ignored instead of throwing.
        /// </summary>
        private readonly TaskCompletionSource<(MxDeviceDBModel, string)> mCloudResult = new TaskCompletionSource<(MxDeviceDBModel, string)>();
        private readonly TaskCompletionSource<(bool, MxDeviceManager, int)> mLoginResult = new TaskCompletionSource<(bool, MxDeviceManager, int)>();
        private readonly TaskCompletionSource<List<MxPlayBackInfoModel>> mSearchResult = new TaskCompletionSource<List<MxPlayBackInfoModel>>();
        /// <summary>
        /// Set only once a P2P device has been saved; Dispose uses it to tear down the connection
        /// and the database row.
        /// </summary>
        private MxDeviceDBModel mDevice;

        public P2PTests()
        {
            Action<string> quiet = line => { };
            // The last two MAC octets come from the process id mod 256 and the counter. For
            // example, process 4660 and the third instance give 00:1B:09:AA:34:03. Interlocked
            // keeps the counter right when instances are built in parallel.
            mRecorder = new Recorder { Port = 0, Log = quiet, Mac = string.Format("00:1B:09:AA:{0:X2}:{1:X2}", Environment.ProcessId % 256, Interlocked.Increment(ref sMacNo)) };
            mRecorder.Start();
            // The tunnel wraps the already started recorder, and the cloud registers the tunnel
            // before it starts. Port 0 is given, and the cloud's actual port is read back from
            // Port afterwards.
            mTunnel = new P2PTunnel(mRecorder) { Log = quiet };
            mTunnel.Start();
            mCloud = new Cloud { Port = 0, Log = quiet };
            mCloud.Register(mTunnel);
            mCloud.Start();
            // Points the app's cloud address at the local cloud; startCloudConnection reads it
            // back from MxConstants.
            MxConstants.changeIP("127.0.0.1", mCloud.Port);
        }

        public void Dispose()
        {
            // Only a test that went through connectP2PDevice has a device to disconnect, delete
            // and drop from the list.
            if (mDevice != null)
            {
                MxApplication.mSharedInstance.stopP2PDeviceConnection(mDevice.mDeviceUUID, true);
                MxSightDBHelper.sharedInstance.deleteData(mDevice);
                MxApplication.mSharedInstance.updateDeviceList(null, false);
            }
            // The servers stop in the reverse order of starting.
            mCloud.Stop();
            mTunnel.Stop();
            mRecorder.Stop();
        }

        void IMxCloudConnectionManagerListener.connectionSuccess(MxDeviceDBModel deviceDBModel, MxP2PCommunicationManager manager) => mCloudResult.TrySetResult((deviceDBModel, null));
        void IMxCloudConnectionManagerListener.connectionFailed(string errorMsg) => mCloudResult.TrySetResult((null, errorMsg));
        void IMxCloudConnectionManagerListener.updateProcessStatus(LOGIN_PROCESS_STATUS loginStatus, bool isSuccess, bool isResponse, bool shouldClear) { }
        void IMxDeviceLoginListener.onDeviceLoginResult(bool isLoginSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg) => mLoginResult.TrySetResult((isLoginSuccess, deviceMgr, errorCode));
        void IMxDeviceLoginListener.onDevicePollfail(MxDeviceManager deviceMgr, int errorCode) { }
        void IMxDeviceLoginListener.onDeviceLogout(MxDeviceManager deviceMgr, int errorCode) { }

        void IMxRPBSearchTaskListner.onRPBSearchSuccess(MxRPBSearchTask task, MxDeviceDBModel deviceDbModel, List<MxPlayBackInfoModel> rpbInfoModel) => mSearchResult.TrySetResult(rpbInfoModel);
        void IMxRPBSearchTaskListner.onRPBSearchFail(MxRPBSearchTask task, int errorCode, MxDeviceDBModel deviceDbModel, string errorMsg) => mSearchResult.TrySetException(new Exception("search failed " + errorCode));
        void IMxRPBSearchTaskListner.onRPBSearchLoginFail(MxRPBSearchTask task, int errorCode, MxDeviceDBModel deviceDbModel, string errorMsg) => mSearchResult.TrySetException(new Exception("search login failed " + errorCode));

        private static async Task<T> within<T>(Task<T> task, int ms, string what)
        {
            // WhenAny returns whichever task finishes first, and if the delay wins the assertion
            // fails with the given text. Awaiting the task again then yields its value or rethrows
            // its exception, so a search failure surfaces here.
            Assert.True(await Task.WhenAny(task, Task.Delay(ms)) == task, what + " within " + ms + " ms");
            return await task;
        }

        private static async Task until(Func<bool> condition, int ms, string what)
        {
            // waited counts 50 ms sleeps rather than measured time, so the limit is ms/50 polls,
            // for example 60 for 3000 ms. The condition is checked before each sleep, so one that
            // is already true returns at once.
            for (int waited = 0; !condition(); waited += 50)
            {
                Assert.True(waited < ms, what + " within " + ms + " ms");
                await Task.Delay(50);
            }
        }

        private MxCloudConnectionManager startCloudConnection(string deviceId)
        {
            MxCloudConnectionModel model = new MxCloudConnectionModel
            {
                mRequestConnectionType = MxCloudConnectionRequestType.P2P_Connection,
                mDeviceId = deviceId,
                mClientType = MxP2PClientType.MOBILE,
                mClientUniqueId = "p2p-test",
                mMobileVersion = "1.0",
                mClientModel = "test",
                mClientConnMode = string.Empty,
                mCloudServerIP = MxConstants.CLOUD_SERVER_ADDRESS,
                mCloudServerPort = MxConstants.CLOUD_SERVER_PORT,
                mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE
            };
            MxCloudConnectionManager manager = new MxCloudConnectionManager(model, this);
            // The answer comes back through connectionSuccess or connectionFailed, which complete
            // mCloudResult.
            manager.initCloudConnectionRequest();
            return manager;
        }

        private async Task<MxDeviceManager> connectP2PDevice()
        {
            // The app is started before its database and pool manager are used.
            TestApp.start();
            mDevice = new MxDeviceDBModel
            {
                mDeviceName = "P2P recorder",
                mConnectionMode = MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P,
                mDeviceIdentifier = mRecorder.Mac,
                mUsrNm = mRecorder.User,
                mPswd = mRecorder.Password
            };
            // The row is saved and the device list refreshed before the pool starts the
            // connection. The login result then arrives through onDeviceLoginResult.
            MxSightDBHelper.sharedInstance.insertData(mDevice);
            MxApplication.mSharedInstance.updateDeviceList(null, false);
            MxApplication.mSharedInstance.mPoolManager.startDeviceConnection(mDevice, this);
            (bool ok, MxDeviceManager manager, int error) = await within(mLoginResult.Task, 10000, "P2P login result");
            Assert.True(ok, "P2P login failed with " + error);
            return manager;
        }

        [Fact]
        public async Task CloudHandshakeGivesTheDeviceDetails()
        {
            MxCloudConnectionManager manager = startCloudConnection(mRecorder.Mac);
            (MxDeviceDBModel device, string error) = await within(mCloudResult.Task, 5000, "cloud answer");
            Assert.Null(error);
            // Both the local and the public endpoint must be the tunnel's loopback port. The token
            // must be fifteen digits, and the status still AUTHENTICATING_CLOUD after the cloud
            // step.
            Assert.Equal(("127.0.0.1", mTunnel.Port, "127.0.0.1", mTunnel.Port), (device.mLocalIP, device.mLocalPort, device.mP2PPublicIP, device.mP2PPublicPort));
            Assert.Equal(mRecorder.Mac, device.mDeviceIdentifier);
            Assert.Matches("^[0-9]{15}$", device.mDeviceToken);
            Assert.True(device.mDeviceFallbackEnable);
            Assert.Equal(MxDeviceManager.DEVICE_STATUS.AUTHENTICATING_CLOUD, device.mP2PDeviceStatus);
            manager.Dispose();
        }

        [Theory]
        [InlineData(false, 0, "Invalid device ID")]
        [InlineData(true, 102, "Device is offline")]
        public async Task CloudRefusalShowsTheReason(bool knownDevice, int reason, string text)
        {
            // The first row asks for a MAC the tunnel does not have, with reason 0. The second
            // asks for the recorder's own MAC with reason 102. Each row expects its own message
            // and no device.
            mTunnel.RefuseReason = reason;
            MxCloudConnectionManager manager = startCloudConnection(knownDevice ? mRecorder.Mac : "00:1B:09:00:00:01");
            (MxDeviceDBModel device, string error) = await within(mCloudResult.Task, 5000, "cloud answer");
            Assert.Null(device);
            Assert.Equal(text, error);
            manager.Dispose();
        }

        [Fact]
        public async Task P2PDeviceConnectsThroughTheTunnelAndLogsIn()
        {
            await connectP2PDevice();
            // One login must leave exactly one session at the recorder.
            Assert.Single(mRecorder.Sessions);
            MxDeviceDBModel saved = MxApplication.mSharedInstance.mDeviceList.Single(d => d.mDeviceUUID == mDevice.mDeviceUUID);
            Assert.Equal(MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE, saved.mP2PDeviceStatus);
            Assert.Equal(new[] { "Camera 1", "Camera 2", "Camera 3", "Camera 4" }, saved.mChannelList.Select(c => c.mChannelName));
            // Lines with "<-" and "->" in the session log mark the two directions. The handshake
            // lines must already be there after login, while the heartbeat reply may come later,
            // so it is polled.
            Assert.Contains(mTunnel.SessionLog, l => l.Contains("<- HANDSHAKE_REQ"));
            Assert.Contains(mTunnel.SessionLog, l => l.Contains("<- HANDSHAKE_ACK"));
            await until(() => mTunnel.SessionLog.Any(l => l.Contains("-> HEARTBEAT_RESP")), 3000, "first heartbeat");
        }
        [Fact]
        public async Task LiveViewFramesComeThroughTheTunnelUntilStopped()
        {
            await connectP2PDevice();
            LiveViewTests.Player player = new LiveViewTests.Player();
            MxChannelDBModel channel = MxApplication.mSharedInstance.mDeviceList.Single(d => d.mDeviceUUID == mDevice.mDeviceUUID).mChannelList[0];
            MxApplication.mSharedInstance.mPoolManager.startChannels(new List<MxChannelVideoPlayerModel> { new MxChannelVideoPlayerModel(channel, player) });
            // The frame count is read under a lock on the player, since frames arrive while the
            // test polls.
            await until(() => { lock (player) return player.mFrames >= 5; }, 8000, "decoded frames over the tunnel");
            Assert.Equal((320, 180), (player.mWidth, player.mHeight));
            // Exactly one live stream runs while playing, and removing the channel from the pool
            // must bring the count back to zero.
            Assert.Equal(1, mRecorder.LiveStreams);
            MxApplication.mSharedInstance.mPoolManager.mChannelPool.removeChannelList(new List<MxChannelDBModel> { channel });
            await until(() => mRecorder.LiveStreams == 0, 3000, "the stream to stop");
        }

        [Fact]
        public async Task TwoWayAudioGoesOutAsDataMessages()
        {
            await connectP2PDevice();
            // The audio recorder, player and selected channel list are set on the shared app
            // before the talk manager is built; ??= keeps an existing player and list.
            MxApplication.mSharedInstance.mAudioRecorder = new MxAudioRecorder(null);
            MxApplication.mSharedInstance.mAudioPlayer ??= new MxAudio();
            MxApplication.mSharedInstance.mSelectedChannelList ??= new List<MxChannelDBModel>();
            MxTwoWayCommManager talk = new MxTwoWayCommManager(MxApplication.mSharedInstance);
            MxDeviceDBModel device = MxApplication.mSharedInstance.mDeviceList.Single(d => d.mDeviceUUID == mDevice.mDeviceUUID);
            Assert.True(talk.startTwoWayComm(new MxTwoWayCommModel { mCommMode = MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE, mDeviceModel = device }));
            // Success is judged at the recorder, which must count at least three talk frames.
            await until(() => mRecorder.TalkFrames >= 3, 5000, "two-way audio frames at the recorder");
            talk.stopTwoWayComm();
        }

        [Fact]
        public async Task PlaybackSearchGoesThroughTheTunnel()
        {
            await connectP2PDevice();
            // The search spans yesterday from 00:00 to 05:00 on camera 2, with times in the
            // ddMMyyyyHHmm form.
            DateTime day = DateTime.Now.Date.AddDays(-1);
            MxRPBSearchTaskDataModel search = new MxRPBSearchTaskDataModel { mCamNo = "2", mType = "0", mStartTime = day.ToString("ddMMyyyyHHmm"), mEndTime = day.AddHours(5).ToString("ddMMyyyyHHmm"), mNoOfRecords = "20" };
            MxRPBSearchTask task = new MxRPBSearchTask(MxApplication.mSharedInstance.mDeviceList.Single(d => d.mDeviceUUID == mDevice.mDeviceUUID), this, search, MxApplication.mSharedInstance);
            task.startRPBSearchTask();
            List<MxPlayBackInfoModel> found = await within(mSearchResult.Task, 5000, "search result");
            // The expected count is the recorder's camera-2 recordings that overlap the window,
            // meaning they start no later than 05:00 and end after 00:00.
            Assert.Equal(mRecorder.Recordings(2).Count(r => r.mStart <= day.AddHours(5) && r.mEnd > day), found.Count);
        }

        [Fact]
        public async Task BackgroundSendsHoldAndForegroundResumes()
        {
            MxDeviceManager manager = await connectP2PDevice();
            // Hold and resume are each checked both in the tunnel log and in the device manager's
            // status.
            MxApplication.mSharedInstance.sendHoldRequestToP2PDevices();
            await until(() => mTunnel.SessionLog.Any(l => l.Contains("-> HOLD_RESP")), 3000, "hold");
            Assert.Equal(MxDeviceManager.DEVICE_STATUS.HOLD, manager.mDeviceStatus);
            MxApplication.mSharedInstance.sendResumeRequestToP2PDevice();
            await until(() => mTunnel.SessionLog.Any(l => l.Contains("-> RESUME_RESP")) && manager.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE, 3000, "resume");
        }

        [Fact]
        public async Task ThirdMissedHeartbeatDisconnectsTheDevice()
        {
            MxDeviceManager manager = await connectP2PDevice();
            // Heartbeats go unanswered while three socket timeouts are fed straight into the login
            // manager.
            mTunnel.AnswerHeartbeats = false;
            MxP2PLoginManager login = manager.mP2PLoginManager;
            login.onCommunicationFailed(MxError.ERR_SOCK_TIME_OUT);
            login.onCommunicationFailed(MxError.ERR_SOCK_TIME_OUT);
            // Two timeouts leave the device connected; the third disconnects it.
            Assert.Equal(MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE, manager.mDeviceStatus);
            login.onCommunicationFailed(MxError.ERR_SOCK_TIME_OUT);
            Assert.Equal(MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE, manager.mDeviceStatus);
        }

        /// <summary>
        /// Fixed inputs for the cipher and handshake tests. STAMP has the yyyyMMddHHmmssfff form
        /// that the handshake test parses.
        /// </summary>
        private const string MAC = "00:1B:09:12:34:56", TOKEN = "482913375501827", STAMP = "20240102030405678";

        [Fact]
        public void SessionIdCipherRoundTripsAndFitsTheFixedField()
        {
            string text = MxP2PDataUtils.getP2PSessionIDTextToEncryptForDevice(TOKEN, MAC, MxP2PClientType.MOBILE);
            // 40000 and 41000 are the client and device public ports, the same values the
            // handshake test puts on its device.
            string sent = MxP2PDataUtils.generateEncryptedP2PSessionIdForDevice(TOKEN, 40000, 41000, STAMP, MAC, MxP2PClientType.MOBILE);
            // The encrypted id must fill a 44-character field.
            Assert.Equal(44, sent.Length);
            Assert.Equal(text, MxP2PDataUtils.getDecryptedP2PSessionIdFromDevice(sent, 40000, 41000, STAMP, MAC));
            // Changing one port by one gives a different result, so decryption depends on the
            // ports.
            Assert.NotEqual(text, MxP2PDataUtils.getDecryptedP2PSessionIdFromDevice(sent, 40001, 41000, STAMP, MAC));
            // A text longer than one block must survive encrypt and then decrypt with the same
            // password and salt.
            Assert.Equal("a longer text, 2 blocks and more", MxP2PCryptoParser.decryptData(MxP2PCryptoParser.encryptData("a longer text, 2 blocks and more", "pwd", "salt"), "pwd", "salt", true));
        }

        /// <summary>
        /// Records the message type of each session message instead of sending it, so the test can
        /// see which steps the login manager took. Every send reports ERR_NONE.
        /// </summary>
        private sealed class RecordingManager : MxP2PCommunicationManager
        {
            public readonly List<MxP2PSessionMsgType> mSent = new List<MxP2PSessionMsgType>();

            public RecordingManager() : base("test", MxCommunicationEP.Device, MxP2PConnectionMode.TCP, "test") { }

            public override sbyte sendP2PSessionMsg(object model, IMxListener listener, int uniqueId, int retransmit, int klv, bool secondIp, string publicIp, int publicPort, bool keepListening)
            {
                mSent.Add(((MxP2PTCPSessionModel)model).mP2PSessionMsgType);
                return MxError.ERR_NONE;
            }
        }

        [Theory]
        [InlineData("valid", true)]
        [InlineData("flipped", false)]
        public void HandshakeAnswerIsAcceptedOnlyWithTheDevicesSessionId(string answer, bool accepted)
        {
            MxDeviceDBModel device = new MxDeviceDBModel
            {
                mConnectionMode = MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P,
                mDeviceIdentifier = MAC, mDeviceToken = TOKEN, mClientPublicPort = 40000, mP2PPublicPort = 41000,
                mRequestFrom = MxDeviceDBModel.MxRequestFromPage.PUSH_DISABLE
            };
            RecordingManager manager = new RecordingManager();
            MxP2PLoginManager login = new MxP2PLoginManager(null, device, manager);
            // Starting the request records HANDSHAKE_REQ.
            login.initP2PConnectionRequestToDevice();
            // The response carries the same instant as STAMP, which is the stamp the session id
            // below is encrypted with.
            DateTime time = DateTime.ParseExact(STAMP, "yyyyMMddHHmmssfff", System.Globalization.CultureInfo.InvariantCulture);
            // The answer is built with client type NVR from the same token, ports, stamp and MAC
            // as the device model.
            string session = MxP2PDataUtils.generateEncryptedP2PSessionIdForDevice(TOKEN, 40000, 41000, STAMP, MAC, MxP2PClientType.NVR);
            // The flipped case changes only the first character ('A' to 'B', anything else to
            // 'A'), and that alone must cause rejection.
            if (answer == "flipped") session = (session[0] == 'A' ? 'B' : 'A') + session.Substring(1);
            login.onResponseReceived(new MxP2PCommandDetails
            {
                mResponseData = new MxP2PTCPSessionModel { mP2PSessionMsgType = MxP2PSessionMsgType.HANDSHAKE_RESP, mMsgUniqueId = 20000, mP2PDeviceId = MAC, mP2PSessionId = session, mTimeStemp = time }
            });
            // A valid answer adds HANDSHAKE_ACK after the request; a rejected one leaves only the
            // request.
            Assert.Equal(accepted ? new[] { MxP2PSessionMsgType.HANDSHAKE_REQ, MxP2PSessionMsgType.HANDSHAKE_ACK } : new[] { MxP2PSessionMsgType.HANDSHAKE_REQ }, manager.mSent);
        }
    }
}
