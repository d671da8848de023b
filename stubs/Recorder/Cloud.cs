// Stand-in for the P2P cloud rendezvous server that the app reaches at dns.contoso.example:5555, on 127.0.0.1, using the app's own cipher.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MeldaLor;
using Newtonsoft.Json.Linq;

namespace RecorderStandIn
{
    public sealed class Cloud : IDisposable
    {
        public const int REASON_INVALID_DATA = 103, REASON_INVALID_DEVICE = 101;

        public int Port { get; set; } = 5555;
        public Action<string> Log { get; set; } = Console.WriteLine;

        private readonly List<P2PTunnel> mDevices = new List<P2PTunnel>();
        private readonly List<TcpClient> mClients = new List<TcpClient>();
        private TcpListener mListener;
        private volatile bool mRunning;

        public void Register(P2PTunnel device)
        {
            lock (mDevices) mDevices.Add(device);
        }

        public void Start()
        {
            mRunning = true;
            mListener = new TcpListener(IPAddress.Loopback, Port);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            new Thread(acceptLoop) { IsBackground = true }.Start();
            Log($"cloud rendezvous on 127.0.0.1:{Port}");
        }

        public void Stop()
        {
            mRunning = false;
            mListener?.Stop();
            lock (mClients)
            {
                foreach (TcpClient client in mClients) client.Close();
                mClients.Clear();
            }
        }

        public void Dispose() => Stop();

        private void acceptLoop()
        {
            while (mRunning)
            {
                TcpClient client;
                try { client = mListener.AcceptTcpClient(); }
                catch (Exception) { break; }
                lock (mClients) mClients.Add(client);
                new Thread(() =>
                {
                    try { serve(client); }
                    catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException) { }
                    finally
                    {
                        lock (mClients) mClients.Remove(client);
                        client.Close();
                    }
                }) { IsBackground = true }.Start();
            }
        }

        private sealed class Client
        {
            public string mIp, mSessionId;
            public int mPort;
        }

        private void serve(TcpClient tcp)
        {
            NetworkStream stream = tcp.GetStream();
            IPEndPoint remote = (IPEndPoint)tcp.Client.RemoteEndPoint;
            Client client = new Client { mIp = remote.Address.ToString(), mPort = remote.Port };
            byte[] head = new byte[4];
            while (mRunning && P2PTunnel.readFully(stream, head))
            {
                byte[] body = new byte[BitConverter.ToInt16(head, 2)];
                if (BitConverter.ToInt16(head, 0) != 1 || !P2PTunnel.readFully(stream, body)) break;
                string json = Encoding.UTF8.GetString(body);
                JObject request;
                try { request = JObject.Parse(json); }
                catch (Newtonsoft.Json.JsonException) { Log("cloud <- unreadable: " + json); continue; }
                JObject logged = (JObject)request.DeepClone();
                if (logged["payload"]?["passkey"] != null) logged["payload"]["passkey"] = "***";
                Log($"cloud <- {client.mIp}:{client.mPort} {logged.ToString(Newtonsoft.Json.Formatting.None)}");
                foreach (JObject answer in handle(request, client))
                {
                    Log("cloud -> " + answer.ToString(Newtonsoft.Json.Formatting.None));
                    byte[] payload = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
                    byte[] frame = BitConverter.GetBytes((short)1).Concat(BitConverter.GetBytes((short)payload.Length)).Concat(payload).ToArray();
                    stream.Write(frame, 0, frame.Length);
                }
            }
        }

        private IEnumerable<JObject> handle(JObject request, Client client)
        {
            JObject header = request["header"] as JObject ?? new JObject();
            JObject payload = request["payload"] as JObject ?? new JObject();
            int msgId = header.Value<int?>("msgid") ?? 0;
            string deviceId = header.Value<string>("device") ?? "";
            string timestamp = header.Value<string>("timestamp") ?? "";
            string passkey = payload.Value<string>("passkey");
            bool relay = msgId == MxUDPCommandBuilder.P2P_CONNECTION_RELAY_REQUEST_AUTHENTICATION_COMMAND;
            int failed = relay ? MxUDPCommandParser.P2P_RELAY_CONNECTION_FAILED : MxUDPCommandParser.P2P_CONNECTION_FAILED;
            if (!relay && msgId != MxUDPCommandBuilder.P2P_CONNECTION_REQUEST_AUTHENTICATION_COMMAND)
                yield break;
            P2PTunnel device;
            lock (mDevices) device = mDevices.FirstOrDefault(d => P2PTunnel.bareMac(d.DeviceId) == P2PTunnel.bareMac(deviceId));
            if (device == null || device.RefuseReason != 0)
            {
                yield return answer(failed, deviceId, null, client, new JObject { { "reason", device == null ? REASON_INVALID_DEVICE : device.RefuseReason } });
                yield break;
            }
            if (client.mSessionId == null || string.IsNullOrEmpty(passkey))
            {
                client.mSessionId = Random.Shared.NextInt64(1000000000000, 9999999999999).ToString();
                JObject challenge = new JObject { { "c_publicip", client.mIp }, { "c_publicport", client.mPort } };
                yield return answer(relay ? MxUDPCommandParser.P2P_RELAY_CONNECTION_AUTHENTICATION_COMMAND : MxUDPCommandParser.P2P_CONNECTION_AUTHENTICATION_COMMAND, deviceId, client.mSessionId, client, challenge);
                yield break;
            }
            string expected = MxP2PDataUtils.generateP2PAuthenticationPassword(client.mSessionId, deviceId, client.mIp, client.mPort, timestamp, Port);
            string session = MxP2PDataUtils.getDecryptedSessionIdFromCloud(header.Value<string>("session"), client.mPort, timestamp, deviceId, Port);
            if (passkey != expected || session != client.mSessionId)
            {
                yield return answer(failed, deviceId, null, client, new JObject { { "reason", REASON_INVALID_DATA } });
                yield break;
            }
            string token = Random.Shared.NextInt64(100000000000000, 999999999999999).ToString();
            device.admit(token, client.mPort, relay);
            string stamp = now();
            string encToken = MxP2PDataUtils.generateEncryptedP2PSessionIdForCloud(token, client.mPort, deviceId, stamp, Port);
            if (relay)
            {
                yield return answer(MxUDPCommandParser.P2P_RELAY_CONNECTION_ACK_COMMAND, deviceId, client.mSessionId, client, new JObject());
                yield return answer(MxUDPCommandParser.P2P_RELAY_CONNECTION_DETAILS_COMMAND, deviceId, client.mSessionId, client,
                    new JObject { { "r_ipaddr", "127.0.0.1" }, { "r_port", device.RelayPort }, { "d_token", encToken } }, stamp);
                yield break;
            }
            yield return answer(MxUDPCommandParser.P2P_CONNECTION_DETAILS_COMMAND, deviceId, client.mSessionId, client, new JObject
            {
                { "d_localip", "127.0.0.1" }, { "d_localport", device.AdvertisedPort }, { "d_publicip", "127.0.0.1" }, { "d_publicport", device.AdvertisedPort },
                { "d_fallback", device.Fallback ? 1 : 0 }, { "d_token", encToken }
            }, stamp);
        }

        private JObject answer(int msgId, string deviceId, string sessionId, Client client, JObject payload, string stamp = null)
        {
            stamp = stamp ?? now();
            string session = sessionId == null ? "" : MxP2PDataUtils.generateEncryptedP2PSessionIdForCloud(sessionId, client.mPort, deviceId, stamp, Port);
            return new JObject
            {
                { "version", 1 },
                { "header", new JObject { { "msgid", msgId }, { "device", deviceId }, { "session", session }, { "timestamp", stamp } } },
                { "payload", payload }
            };
        }

        private static string now() => DateTime.UtcNow.ToString("yyyyMMddHHmmssfff", System.Globalization.CultureInfo.InvariantCulture);
    }
}
