// Stand-in for the recorder's P2P tunnel endpoint and its relay server, on 127.0.0.1, using the app's own framing and cipher.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MeldaLor;

namespace RecorderStandIn
{
    public sealed class P2PTunnel : IDisposable
    {
        public sealed class Link
        {
            internal NetworkStream mStream;
            internal readonly object mWriteLock = new object();
            internal string mToken;
            internal int mClientPort, mDevicePort;
            internal bool mRelay, mShook, mHeld;
            internal readonly Dictionary<int, TunnelSink> mSinks = new Dictionary<int, TunnelSink>();
            public bool IsHeld => mHeld;
        }

        // A stream command's media as Data messages with the command's unique id; incoming Data with that id is its two-way audio.
        internal sealed class TunnelSink : MediaSink
        {
            private readonly Link mLink;
            private readonly int mId;
            internal readonly BlockingCollection<byte[]> mIncoming = new BlockingCollection<byte[]>();

            public TunnelSink(Link link, int id)
            {
                mLink = link;
                mId = id;
            }

            public override void Write(byte[] frame)
            {
                if (mIncoming.IsAddingCompleted) throw new IOException("tunnel stream closed");
                write(mLink, new MxP2PTCPDataModel { mExistingMsgData = frame }, MxP2PMessageType.Data, mId);
            }

            public override byte[] Read()
            {
                try { return mIncoming.Take(); }
                catch (InvalidOperationException) { return null; }
            }

            public override void Close() => mIncoming.CompleteAdding();

            internal void received(byte[] frame)
            {
                try { mIncoming.Add(frame); }
                catch (InvalidOperationException) { }
            }
        }

        private sealed class Admission
        {
            public string mToken;
            public int mClientPort;
            public bool mRelay;
        }

        public int Port { get; set; }
        public int RelayPort { get; set; }
        public bool DirectReachable { get; set; } = true;
        public bool Fallback { get; set; } = true;
        public int RefuseReason { get; set; }
        public bool AnswerHeartbeats { get; set; } = true;
        public Action<string> Log { get; set; } = Console.WriteLine;

        public string DeviceId => mRecorder.Mac;
        public int AdvertisedPort => DirectReachable ? Port : mClosedPort;
        public IReadOnlyList<string> SessionLog { get { lock (mSessionLog) return mSessionLog.ToList(); } }

        private readonly Recorder mRecorder;
        private readonly List<Admission> mAdmissions = new List<Admission>();
        private readonly List<string> mSessionLog = new List<string>();
        private readonly List<TcpClient> mClients = new List<TcpClient>();
        private TcpListener mDirect, mRelay;
        private int mClosedPort;
        private volatile bool mRunning;

        public P2PTunnel(Recorder recorder)
        {
            mRecorder = recorder;
        }

        public void Start()
        {
            mRunning = true;
            mDirect = listen(Port, false);
            Port = ((IPEndPoint)mDirect.LocalEndpoint).Port;
            mRelay = listen(RelayPort, true);
            RelayPort = ((IPEndPoint)mRelay.LocalEndpoint).Port;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            mClosedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Log($"P2P tunnel of {DeviceId} on 127.0.0.1:{Port}{(DirectReachable ? "" : $" (advertised unreachable as :{mClosedPort})")}, relay on 127.0.0.1:{RelayPort}");
        }

        public void Stop()
        {
            mRunning = false;
            mDirect?.Stop();
            mRelay?.Stop();
            lock (mClients)
            {
                foreach (TcpClient client in mClients) client.Close();
                mClients.Clear();
            }
        }

        public void Dispose() => Stop();

        internal void admit(string token, int clientPort, bool relay)
        {
            lock (mAdmissions) mAdmissions.Add(new Admission { mToken = token, mClientPort = clientPort, mRelay = relay });
        }

        private TcpListener listen(int port, bool relay)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (mRunning)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (Exception) { break; }
                    lock (mClients) mClients.Add(client);
                    new Thread(() =>
                    {
                        try { serve(client, relay); }
                        catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException) { }
                        finally
                        {
                            lock (mClients) mClients.Remove(client);
                            client.Close();
                        }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private void serve(TcpClient client, bool relay)
        {
            Link link = new Link { mStream = client.GetStream(), mRelay = relay, mDevicePort = ((IPEndPoint)client.Client.LocalEndPoint).Port };
            IPEndPoint remote = (IPEndPoint)client.Client.RemoteEndPoint;
            string who = $"p2p{(relay ? " relay" : "")} {remote.Port}";
            if (relay)
            {
                Admission admission;
                lock (mAdmissions) admission = mAdmissions.LastOrDefault(a => a.mRelay);
                if (admission == null) return;
                link.mToken = admission.mToken;
                link.mClientPort = link.mDevicePort = RelayPort;
            }
            byte[] head = new byte[MxUDPCommandParser.DEVICE_COMM_HEADER_DATA_LENGTH_TCP];
            while (mRunning && readFully(link.mStream, head))
            {
                if (MxUDPCommandParser.parseHeaderData_TCP(head, out MxP2PTCPBaseModel model) != MxError.ERR_NONE)
                {
                    Log($"{who} <- bad header {BitConverter.ToString(head)}");
                    return;
                }
                byte[] payload = new byte[model.mPayloadLength];
                if (!readFully(link.mStream, payload)) return;
                switch (model.mMessageType)
                {
                    case MxP2PMessageType.P2PSession:
                        if (!onSession(link, model, payload, who)) return;
                        break;
                    case MxP2PMessageType.Control:
                        onControl(link, model.mMsgUniqueId, payload, who);
                        break;
                    case MxP2PMessageType.Data:
                        TunnelSink sink;
                        lock (link.mSinks) link.mSinks.TryGetValue(model.mMsgUniqueId, out sink);
                        if (sink != null) sink.received(payload);
                        else Log($"{who} <- data #{model.mMsgUniqueId} {payload.Length} bytes for no stream");
                        break;
                }
            }
            lock (link.mSinks) foreach (TunnelSink sink in link.mSinks.Values) sink.Close();
        }

        private bool onSession(Link link, MxP2PTCPBaseModel model, byte[] payload, string who)
        {
            if (MxUDPCommandParser.parseDeviceSessionPayload_TCP(payload, ref model) != MxError.ERR_NONE)
            {
                Log($"{who} <- session message of {payload.Length} bytes not readable as 1+18+45+18 bytes");
                return true;
            }
            MxP2PTCPSessionModel session = (MxP2PTCPSessionModel)model;
            string stamp = MxDateTimeUtil.getStringFromDateWithFormate(session.mTimeStemp, MxDateTimeUtil.Mx_DateTime_Formate_e.yyyyMMddHHmmssfff);
            if (!validate(link, session.mP2PSessionId, stamp))
            {
                note($"{who} <- {session.mP2PSessionMsgType} #{session.mMsgUniqueId} rejected: session id does not match an admitted token");
                return true;
            }
            note($"{who} <- {session.mP2PSessionMsgType} #{session.mMsgUniqueId}");
            switch (session.mP2PSessionMsgType)
            {
                case MxP2PSessionMsgType.HANDSHAKE_REQ:
                    link.mShook = true;
                    sendSession(link, MxP2PSessionMsgType.HANDSHAKE_RESP, session.mMsgUniqueId, who);
                    break;
                case MxP2PSessionMsgType.HEARTBEAT_REQ:
                    if (AnswerHeartbeats) sendSession(link, MxP2PSessionMsgType.HEARTBEAT_RESP, session.mMsgUniqueId, who);
                    break;
                case MxP2PSessionMsgType.HOLD_REQ:
                    link.mHeld = true;
                    sendSession(link, MxP2PSessionMsgType.HOLD_RESP, session.mMsgUniqueId, who);
                    break;
                case MxP2PSessionMsgType.RESUME_REQ:
                    link.mHeld = false;
                    sendSession(link, MxP2PSessionMsgType.RESUME_RESP, session.mMsgUniqueId, who);
                    break;
                case MxP2PSessionMsgType.CLOSE:
                    return false;
            }
            return true;
        }

        private bool validate(Link link, string encrypted, string stamp)
        {
            List<Admission> candidates;
            lock (mAdmissions) candidates = link.mToken != null ? mAdmissions.Where(a => a.mToken == link.mToken).ToList() : mAdmissions.Where(a => !a.mRelay).ToList();
            foreach (Admission a in candidates)
            {
                int clientPort = link.mRelay ? RelayPort : a.mClientPort;
                string text = MxP2PDataUtils.getDecryptedP2PSessionIdFromDevice(encrypted, clientPort, link.mDevicePort, stamp, DeviceId);
                if (text == MxP2PDataUtils.getP2PSessionIDTextToEncryptForDevice(a.mToken, DeviceId, MxP2PClientType.MOBILE))
                {
                    link.mToken = a.mToken;
                    link.mClientPort = clientPort;
                    return true;
                }
            }
            return false;
        }

        private void onControl(Link link, int uniqueId, byte[] payload, string who)
        {
            string request = Encoding.UTF8.GetString(payload);
            Log($"{who} <- control #{uniqueId} {Recorder.Readable(request)}");
            if (!link.mRelay && !link.mShook)
            {
                Log($"{who} control before the handshake, ignored");
                return;
            }
            string answer;
            Action<MediaSink> handover = null;
            try { answer = mRecorder.handleMedia(link.mClientPort, request, out handover); }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException)
            {
                answer = $"{Recorder.SOM}RPL_CMD{Recorder.FSP}{Recorder.ERR_REQUEST_FAILED}{Recorder.FSP}{Recorder.EOM}";
            }
            Log($"{who} -> control #{uniqueId} {Recorder.Readable(answer)}");
            write(link, new MxP2PTCPControlModel { mExistingMsgData = Encoding.UTF8.GetBytes(answer) }, MxP2PMessageType.Control, uniqueId);
            if (handover == null) return;
            TunnelSink sink = new TunnelSink(link, uniqueId);
            lock (link.mSinks) link.mSinks[uniqueId] = sink;
            Log($"{who} media of #{uniqueId} goes out as data #{uniqueId}");
            new Thread(() =>
            {
                try { handover(sink); }
                finally
                {
                    lock (link.mSinks) if (link.mSinks.TryGetValue(uniqueId, out TunnelSink current) && current == sink) link.mSinks.Remove(uniqueId);
                }
            }) { IsBackground = true }.Start();
        }

        private void sendSession(Link link, MxP2PSessionMsgType type, int uniqueId, string who)
        {
            DateTime now = DateTime.UtcNow;
            string stamp = MxDateTimeUtil.getStringFromDateWithFormate(now, MxDateTimeUtil.Mx_DateTime_Formate_e.yyyyMMddHHmmssfff);
            write(link, new MxP2PTCPSessionModel
            {
                mP2PSessionMsgType = type,
                mP2PDeviceId = DeviceId,
                mP2PSessionId = MxP2PDataUtils.generateEncryptedP2PSessionIdForDevice(link.mToken, link.mClientPort, link.mDevicePort, stamp, DeviceId, MxP2PClientType.NVR),
                mTimeStemp = now
            }, MxP2PMessageType.P2PSession, uniqueId);
            note($"{who} -> {type} #{uniqueId}");
        }

        private static void write(Link link, MxP2PTCPBaseModel model, MxP2PMessageType type, int uniqueId)
        {
            model.mMagicCode = 0x55AA55AA;
            model.mHeaderVerison = 1;
            model.mMessageType = type;
            model.mMsgUniqueId = uniqueId;
            if (new MxUDPCommandBuilder().buildP2PCommnunicationMessage(model, out byte[] frame) != MxError.ERR_NONE) return;
            lock (link.mWriteLock) link.mStream.Write(frame, 0, frame.Length);
        }

        private void note(string line)
        {
            lock (mSessionLog) mSessionLog.Add(line);
            Log(line);
        }

        internal static bool readFully(Stream stream, byte[] buffer)
        {
            int offset = 0, n;
            while (offset < buffer.Length && (n = stream.Read(buffer, offset, buffer.Length - offset)) > 0) offset += n;
            return offset == buffer.Length;
        }

        internal static string bareMac(string mac) => (mac ?? "").Replace(":", "").Replace("-", "").ToUpperInvariant();
    }
}
