using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    public class DeviceConnectionTests : IMxLoginTaskListener, IMxConfigTaskListner, IMxLogoutTaskListener, IDisposable
    {
        private readonly Recorder mRecorder = new Recorder { Port = 0, HttpPort = 0, Log = _ => { } };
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
        void IMxLogoutTaskListener.onLogoutSuccess(MxLogoutTask task, MxDeviceDBModel deviceDbModel) => mResult.TrySetResult((true, 0, deviceDbModel));
        void IMxLogoutTaskListener.onLogoutFail(MxLogoutTask task, int errorCode, string errorMsg) => mResult.TrySetResult((false, errorCode, null));

        private MxDeviceDBModel device(string password = "admin")
        {
            return new MxDeviceDBModel { mDeviceIdentifier = "127.0.0.1", mLocalIP = "127.0.0.1", mLocalPort = mRecorder.Port, mUsrNm = "admin", mPswd = password };
        }

        private async Task<(bool, int, MxDeviceDBModel)> result(object task, int seconds = 5)
        {
            Task done = await Task.WhenAny(mResult.Task, Task.Delay(seconds * 1000));
            GC.KeepAlive(task);
            Assert.True(done == mResult.Task, "no answer within " + seconds + " s");
            return await mResult.Task;
        }

        private static int closedPort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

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
    }
}
