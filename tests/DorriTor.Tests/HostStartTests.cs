using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using AndroidHost;
using DorriTor;
using MeldaLor;
using Xunit;

namespace DorriTor.Tests
{
    [Collection("host")]
    public class HostStartTests : IDisposable
    {
        readonly string mData = Path.Combine(Path.GetTempPath(), "dorritor-test-" + Guid.NewGuid().ToString("N"));
        readonly Host mHost;

        public HostStartTests()
        {
            typeof(MxSightDBHelper).GetField("sharedinstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            mHost = new Host(TextWriter.Null) { DataDir = mData };
        }

        public void Dispose()
        {
            mHost.Stop();
            try { Directory.Delete(mData, true); } catch (IOException) { }
        }

        [Fact]
        public void FreshStart_SplashThenHomeOpensEmptyDeviceList()
        {
            mHost.Launch();
            Assert.IsType<MxSplashActivity>(mHost.Top);
            string screen = mHost.Do("wait 3300");
            Assert.IsType<MxDeviceListActivity>(mHost.Top);
            Assert.Equal(new[] { typeof(MxHomeActivity), typeof(MxDeviceListActivity) }, mHost.Activities.Select(a => a.GetType()));
            Assert.Contains("empty_tv \"Add a Device to start\"", screen);
        }

        [Fact]
        public void AddDevice_EmptyNameRefused_FilledFormSavedAfterLogin()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _ = Task.Run(() => Answer(listener));
            mHost.Launch("MxDeviceListActivity");
            mHost.Do("tap ivAddBtn");
            Assert.Contains("\"Enter Device Name\"", mHost.Do("tap toolbarActionButton"));
            mHost.Do("type ed_name Shop");
            mHost.Do("type ed_host 127.0.0.1");
            mHost.Do("type ed_port " + ((IPEndPoint)listener.LocalEndpoint).Port);
            mHost.Do("type ed_password admin");
            mHost.Do("tap toolbarActionButton");
            mHost.Do("wait 500");
            listener.Stop();
            Assert.IsType<MxDeviceListActivity>(mHost.Top);
            Assert.Equal("Shop", Assert.Single(MxSightDBHelper.sharedInstance.getDeviceConfigList()).mDeviceName);
        }

        static async Task Answer(TcpListener listener)
        {
            const string ok = "\u0001RPL_CMD\u001e0\u001e\u0004";
            const string login = "\u0001ACK_LOG\u001e0\u001e123456\u001eN-M3-2\u001eV1R0\u001eV2R3\u001e30\u001e30\u001e\u0004";
            try
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(async () =>
                    {
                        using var stream = client.GetStream();
                        var buffer = new byte[4096];
                        int n;
                        while ((n = await stream.ReadAsync(buffer)) > 0)
                        {
                            string reply = Encoding.UTF8.GetString(buffer, 0, n).Contains("REQ_LOG") ? login : ok;
                            await stream.WriteAsync(Encoding.UTF8.GetBytes(reply));
                        }
                    });
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
        }
    }
}
