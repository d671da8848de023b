/*
 * A test checks the app's NAT-type detection against a local coturn server. It starts that server
 * through a repository script if it is not already answering. The class acts as the adapter's
 * listener, and the callback completes a TaskCompletionSource that the test awaits for at most 20
 * s.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using MeldaLor;
using STUN;
using STUN.Attributes;
using Xunit;

namespace DorriTor.Tests
{
    public class NatCheckTests : IMxSettingAdapterListener
    {
        private readonly TaskCompletionSource<(bool, sbyte, STUNNATType, STUNNATType)> mResult = new TaskCompletionSource<(bool, sbyte, STUNNATType, STUNNATType)>();

        void IMxSettingAdapterListener.onNATTypeResult(bool success, sbyte error, STUNNATType tcpNATType, STUNNATType udpNATType)
        {
            // TrySetResult keeps only the first result, and any later callbacks are ignored.
            mResult.TrySetResult((success, error, tcpNATType, udpNATType));
        }

        [Fact]
        public async Task NatCheckAgainstCoturnShowsOpenInternetOverUdpAndTcp()
        {
            ensureCoturn();
            MxSettingAdapter adapter = new MxSettingAdapter(null, this);
            adapter.checkNATType();
            // WhenAny returns whichever finishes first, so a missing callback fails the test after
            // 20 s instead of hanging.
            Task done = await Task.WhenAny(mResult.Task, Task.Delay(20000));
            Assert.True(done == mResult.Task, "no NAT result within 20 s");
            Assert.Equal((true, (sbyte)0, STUNNATType.OpenInternet, STUNNATType.OpenInternet), await mResult.Task);
        }

        private static bool coturnUp()
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Parse("127.0.0.2"), 3479);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static void ensureCoturn()
        {
            if (coturnUp())
            {
                return;
            }
            string root = AppContext.BaseDirectory;
            // The search climbs from the test binaries' folder to the one holding DorriTor.sln,
            // and stops with null at the filesystem root.
            while (root != null && !File.Exists(Path.Combine(root, "DorriTor.sln")))
            {
                // The trailing separator is trimmed because GetDirectoryName of a path ending in
                // one returns that same folder, and the loop would never climb.
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            try
            {
                // If the root was not found, the script path is taken relative to the current
                // folder. Failures to start bash are swallowed, since the check below decides.
                using (Process start = Process.Start("bash", Path.Combine(root ?? ".", ".ci", "coturn")))
                {
                    start.WaitForExit(10000);
                }
            }
            catch (Exception)
            {
            }
            // The server is probed again after the script had up to 10 s to start it.
            Assert.True(coturnUp(), "coturn is not running on 127.0.0.1/127.0.0.2:3478/3479 and .ci/coturn could not start it (apt-get install coturn)");
        }
    }
}
