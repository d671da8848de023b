using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    public class DeviceConnectionTests : IMxLoginTaskListener, IMxConfigTaskListner, IDisposable
    {
        private readonly Recorder mRecorder = new Recorder { Port = 0, HttpPort = 0, Log = _ => { } };
        /// <summary>
        /// Listeners use TrySetResult, so only the first callback of a test counts and any later
        /// ones are ignored.
        /// </summary>
        private readonly TaskCompletionSource<(bool, int, MxDeviceDBModel)> mResult = new TaskCompletionSource<(bool, int, MxDeviceDBModel)>();

        public DeviceConnectionTests()
        {
            mRecorder.Start();
        }

        public void Dispose() => mRecorder.Stop();

        void IMxLoginTaskListener.onLoginSuccess(MxLoginTask task, MxDeviceDBModel deviceDbModel) => mResult.TrySetResult((true, 0, deviceDbModel));
        void IMxLoginTaskListener.onLoginFail(MxLoginTask task, int errorCode, string errorMsg) => mResult.TrySetResult((false, errorCode, null));
        void IMxConfigTaskListner.onConfigSuccess(MxConfigTask task, MxDeviceDBModel deviceDbModel) => mResult.TrySetResult((true, 0, deviceDbModel));
        void IMxConfigTaskListner.onConfigFail(MxConfigTask task, int errorCode, string errorMsg) => mResult.TrySetResult((false, errorCode, null));

        private MxDeviceDBModel device(string password = "admin")
        {
            return new MxDeviceDBModel { mDeviceIdentifier = "127.0.0.1", mLocalIP = "127.0.0.1", mLocalPort = mRecorder.Port, mUsrNm = "admin", mPswd = password };
        }

        /// <summary>
        /// Waits for whichever comes first, a listener callback or the timeout. GC.KeepAlive keeps
        /// the task object referenced until the wait ends, because after starting it the test holds
        /// no other reference.
        /// </summary>
        private async Task<(bool, int, MxDeviceDBModel)> result(object task, int seconds = 5)
        {
            Task done = await Task.WhenAny(mResult.Task, Task.Delay(seconds * 1000));
            GC.KeepAlive(task);
            Assert.True(done == mResult.Task, "no answer within " + seconds + " s");
            return await mResult.Task;
        }

        /// <summary>
        /// Binds a loopback listener on a system-chosen port and stops it again, so nothing listens
        /// on the returned port and a connect to it is expected to fail.
        /// </summary>
        private static int closedPort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// With the wrong password, the recorder answers its credentials error code, the app's
        /// error table turns that code into the given message, and no session stays open.
        /// </summary>
        [Theory]
        [InlineData("admin", true, 0, null)]
        [InlineData("wrong", false, Recorder.ERR_CREDENTIALS, "Incorrect User Name or Password.")]
        public async Task LoginGivesSessionOrTheRecordersRefusal(string password, bool ok, int code, string message)
        {
            MxLoginTask task = new MxLoginTask(device(password), this, true);
            task.startLoginTask();
            (bool success, int error, MxDeviceDBModel model) = await result(task);
            Assert.Equal((ok, code), (success, error));
            if (ok)
            {
                Assert.Contains(model.mSession, mRecorder.Sessions);
                Assert.Equal(mRecorder.ModelName, model.mModel);
            }
            else
            {
                Assert.Empty(mRecorder.Sessions);
                Assert.Equal(message, MxErrorCodeHelper.getSharedInstance().getErrorMsg(error.ToString()));
            }
        }

        [Theory]
        [InlineData(MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_DDNS, "localhost")]
        [InlineData(MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_MAC_DNS, "00-1B-09-AA-BB-CC")]
        [InlineData(MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_HOST_DNS, "recorder.dnsserv.example")]
        public async Task LoginFindsTheRecorderThroughDdnsMacDnsAndHostDns(MxDeviceDBModel.MxDeviceConnectionMode_e mode, string identifier)
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + mRecorder.HttpPort);
            try
            {
                MxDeviceDBModel model = device();
                model.mConnectionMode = mode;
                model.mDeviceIdentifier = identifier;
                // The local IP is emptied so the address has to come from resolving the identifier
                // through the chosen mode.
                model.mLocalIP = "";
                MxLoginTask task = new MxLoginTask(model, this, true);
                task.startLoginTask();
                (bool success, int error, _) = await result(task);
                Assert.Equal((true, 0), (success, error));
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
        }
        [Fact]
        public async Task ConfigChainFillsModelChannelsAndMacThenLogsOut()
        {
            MxConfigTask task = new MxConfigTask(device(), this);
            task.startDeviceConfigTask();
            (bool success, int error, MxDeviceDBModel model) = await result(task);
            Assert.Equal((true, 0), (success, error));
            Assert.Equal(mRecorder.ModelName, model.mModel);
            Assert.Equal(Enumerable.Range(1, mRecorder.Channels).Select(i => "Camera " + i), model.mChannelList.Select(c => c.mChannelName));
            Assert.Equal(mRecorder.Mac, model.mDeviceMAC);
            Assert.Empty(mRecorder.Sessions);
        }

        [Fact]
        public async Task LogoutEndsTheSession()
        {
            MxLoginTask login = new MxLoginTask(device(), this, true);
            login.startLoginTask();
            MxDeviceDBModel model = (await result(login)).Item3;
            Assert.Single(mRecorder.Sessions);
            TaskCompletionSource<bool> loggedOut = new TaskCompletionSource<bool>();
            MxLogoutTask logout = new MxLogoutTask(model, new LogoutListener(loggedOut));
            logout.startLogoutTask();
            Assert.True(await Task.WhenAny(loggedOut.Task, Task.Delay(5000)) == loggedOut.Task);
            GC.KeepAlive(logout);
            Assert.Empty(mRecorder.Sessions);
        }

        [Fact]
        public async Task LoginSwitchesFromAnUnreachablePublicToThePrivateAddress()
        {
            MxDeviceDBModel model = device();
            model.mLocalPort = closedPort();
            model.mPrivateIP = "127.0.0.1";
            model.mPrivatePort = mRecorder.Port;
            MxLoginTask task = new MxLoginTask(model, this, true);
            task.startLoginTask();
            (bool success, int error, _) = await result(task);
            Assert.Equal((true, 0), (success, error));
            Assert.Equal((MxPreferredNetworkMode.PRIVATE, mRecorder.Port), (model.mLastConnectedNetwork, model.mResolvedPort));
        }

        [Fact]
        public async Task StoredDeviceConnectsPollsAndStoresTheWaitingEvents()
        {
            // TestApp.start gives a new data folder, a reset helper and an initialized app. The
            // device is stored before initNonP2PDeviceConnection so the app's device pool picks it
            // up.
            TestApp.start();
            MxDeviceDBModel model = device();
            MxSightDBHelper.sharedInstance.insertData(model);
            MxApplication.mSharedInstance.initNonP2PDeviceConnection();
            try
            {
                // Checks up to 100 times, 100 ms apart (about 10 s), until three events for this
                // device are stored.
                for (int i = 0; i < 100 && MxSightDBHelper.sharedInstance.searchData<MxEventsDBModel>().Count(e => e.mDeviceUUID == model.mDeviceUUID) < 3; i++)
                {
                    await Task.Delay(100);
                }
                Assert.Equal(3, MxSightDBHelper.sharedInstance.searchData<MxEventsDBModel>().Count(e => e.mDeviceUUID == model.mDeviceUUID));
                MxDeviceManager manager = MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs[model.mDeviceUUID];
                Assert.Equal(MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE, manager.mDeviceStatus);
                Assert.Single(mRecorder.Sessions);
            }
            finally
            {
                // Cleanup runs even after a failed assertion: the device record is deleted and the
                // model is passed to updateSelectedListForDevice.
                MxSightDBHelper.sharedInstance.deleteDeviceConfiguaration(model);
                MxApplication.mSharedInstance.updateSelectedListForDevice(model, true, true);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task SilentRecorderTimesOutAndClosedPortFailsToConnect(bool listening)
        {
            // When listening is true, the listener stays open but never answers, so the 300 ms
            // read ends in ERR_SOCK_TIME_OUT. When false, it is stopped before use and the connect
            // fails with ERR_SOCK_CONNECT.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            int port = ((IPEndPoint)silent.LocalEndpoint).Port;
            if (!listening)
            {
                silent.Stop();
            }
            try
            {
                TaskCompletionSource<int> done = new TaskCompletionSource<int>();
                ProbeTask task = new ProbeTask(port, done);
                task.run(300);
                Assert.True(await Task.WhenAny(done.Task, Task.Delay(5000)) == done.Task);
                GC.KeepAlive(task);
                Assert.Equal(listening ? MxError.ERR_SOCK_TIME_OUT : MxError.ERR_SOCK_CONNECT, await done.Task);
            }
            finally
            {
                silent.Stop();
            }
        }

        /// <summary>
        /// Turns the two logout callbacks into true or false on one TaskCompletionSource, keeping
        /// only the first answer.
        /// </summary>
        private sealed class LogoutListener : IMxLogoutTaskListener
        {
            private readonly TaskCompletionSource<bool> mDone;
            public LogoutListener(TaskCompletionSource<bool> done) { mDone = done; }
            public void onLogoutSuccess(MxLogoutTask task, MxDeviceDBModel deviceDbModel) => mDone.TrySetResult(true);
            public void onLogoutFail(MxLogoutTask task, int errorCode, string errorMsg) => mDone.TrySetResult(false);
        }

        private sealed class ProbeTask : MxBaseTask
        {
            private readonly TaskCompletionSource<int> mDone;
            public ProbeTask(int port, TaskCompletionSource<int> done) : base("127.0.0.1", port) { mDone = done; }
            public void run(int timeOut) => startTaskWithCommand("\x01REQ_POL\x1E1\x1E\x04", TCP_READ_TIMEOUT: timeOut);
            protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes) => mDone.TrySetResult(error);
        }
    }
}
