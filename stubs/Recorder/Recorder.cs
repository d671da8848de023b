// Stand-in recorder (NVR/DVR) for DorriTor: answers the text protocol on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace RecorderStandIn
{
    public sealed class RecorderEvent
    {
        public DateTime mTime;
        public int mType, mEvent, mState;
        public string mDetails = "", mAdvanceDetail = "";
    }

    public sealed partial class Recorder : IDisposable
    {
        public const char SOM = '\x01', EOM = '\x04', SOT = '\x02', EOT = '\x03', SOI = '\x1C', EOI = '\x1D', FSP = '\x1E', FVS = '\x1F';
        public const int OK = 0, ERR_CREDENTIALS = 5, ERR_SESSION = 1, ERR_REQUEST_FAILED = 70, POLL_EVENTS = 49, MORE_EVENTS = 51, NO_EVENTS = 42, PUSH_DISABLED = 1027;
        public const int EVENT_PAGE = 10;
        public static readonly string[] EVENT_TYPES = { "ALL", "CAMERA", "SENSOR", "ALARM", "SYSTEM", "STORAGE", "NETWORK", "OTHER", "USER", "COSEC" };

        public int Port { get; set; } = 8000;
        public int HttpPort { get; set; } = -1;
        public string User { get; set; } = "admin";
        public string Password { get; set; } = "admin";
        public int Channels { get; set; } = 4;
        public string Model { get; set; }
        public string Mac { get; set; } = "00:1B:09:AA:BB:CC";
        public string HostName { get; set; } = "recorder.dnsserv.example";
        public string SwVersion { get; set; } = "V6R1";
        public string CommVersion { get; set; } = "V04R16";
        public bool LoginV2 { get; set; }
        public Action<string> Log { get; set; } = Console.WriteLine;

        private readonly object mLock = new object();
        private readonly Dictionary<string, string> mSessions = new Dictionary<string, string>();
        private readonly Dictionary<string, int> mEventCursor = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> mPushByToken = new Dictionary<string, bool>();
        private readonly List<RecorderEvent> mEvents = new List<RecorderEvent>();
        private readonly List<TcpClient> mClients = new List<TcpClient>();
        private readonly Random mRandom = new Random();
        private TcpListener mListener, mHttpListener;
        private volatile bool mRunning;
        private int mConnCount;

        public string ModelName => Model ?? "N-M3-" + Channels;
        public IReadOnlyList<RecorderEvent> Events { get { lock (mLock) return mEvents.ToList(); } }
        public IReadOnlyCollection<string> Sessions { get { lock (mLock) return mSessions.Keys.ToList(); } }

        public void Start()
        {
            lock (mLock)
            {
                if (mEvents.Count == 0)
                {
                    DateTime now = DateTime.Now;
                    addEvent(now.AddHours(-2), 1, 1, 1, "1");
                    addEvent(now.AddHours(-1), 1, 2, 1, Math.Min(2, Channels).ToString());
                    addEvent(now.AddMinutes(-30), 4, 1, 1, "1");
                }
            }
            mRunning = true;
            mListener = new TcpListener(IPAddress.Loopback, Port);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            startThread(() => acceptLoop(mListener, serveCommands));
            Log($"recorder {ModelName} ({Channels} ch, MAC {Mac}) on 127.0.0.1:{Port}, user {User}");
            if (HttpPort >= 0)
            {
                try
                {
                    mHttpListener = new TcpListener(IPAddress.Loopback, HttpPort);
                    mHttpListener.Start();
                    HttpPort = ((IPEndPoint)mHttpListener.LocalEndpoint).Port;
                    startThread(() => acceptLoop(mHttpListener, serveHttp));
                    Log($"MAC/host DNS service on http://127.0.0.1:{HttpPort}/MACService.svc/ (host name {HostName})");
                }
                catch (SocketException ex)
                {
                    mHttpListener = null;
                    Log($"MAC/host DNS service not started on port {HttpPort}: {ex.Message}");
                }
            }
        }

        public void Stop()
        {
            mRunning = false;
            mListener?.Stop();
            mHttpListener?.Stop();
            lock (mClients)
            {
                foreach (TcpClient client in mClients) client.Close();
                mClients.Clear();
            }
        }

        public void Dispose() => Stop();

        public RecorderEvent RaiseEvent(string type, int channel, int evt = 1, int state = 1)
        {
            int typeNo = Array.FindIndex(EVENT_TYPES, t => t.Equals(type, StringComparison.OrdinalIgnoreCase));
            if (typeNo < 1 && (!int.TryParse(type, out typeNo) || typeNo < 1 || typeNo >= EVENT_TYPES.Length))
                throw new ArgumentException("unknown event type " + type + " (one of " + string.Join(", ", EVENT_TYPES.Skip(1)) + " or 1-9)");
            lock (mLock)
            {
                RecorderEvent e = addEvent(DateTime.Now, typeNo, evt, state, channel.ToString());
                Log($"event raised: {e.mTime:dd-MM-yyyy HH:mm:ss} {EVENT_TYPES[typeNo]} event {evt} state {state} channel {channel}");
                return e;
            }
        }

        private RecorderEvent addEvent(DateTime time, int type, int evt, int state, string details)
        {
            RecorderEvent e = new RecorderEvent { mTime = time, mType = type, mEvent = evt, mState = state, mDetails = details };
            mEvents.Add(e);
            return e;
        }

        public string Handle(string request)
        {
            string body = request.Substring(Math.Max(0, request.IndexOf(SOM) + 1)).TrimEnd(EOM);
            string[] f = body.Split(FSP);
            lock (mLock)
            {
                if (f[0] == "REQ_LOG") return login(f);
                string user = f.Length > 1 && mSessions.TryGetValue(f[1], out string u) ? u : null;
                if (user == null) return f[0] == "REQ_POL" ? null : reply("RPL_CMD", ERR_SESSION);
                switch (f[0])
                {
                    case "REQ_POL": return reply("RSP_POL", pendingEvents(user) > 0 ? POLL_EVENTS : OK);
                    case "REQ_EVT": return receiveEvents(user);
                    case "GET_CFG": return config(body);
                    case "SET_CMD": return command(f);
                    default: return reply("RPL_CMD", ERR_REQUEST_FAILED);
                }
            }
        }

        private string login(string[] f)
        {
            string code = arg(f, 1), user = arg(f, 2), pwd = arg(f, 3);
            if (code != "28573" && code != "28575") return reply("ACK_LOG", ERR_REQUEST_FAILED);
            bool ok = user == User && (pwd == Password || pwd.Equals(sha256Hex(Password), StringComparison.OrdinalIgnoreCase));
            if (!ok) return reply("ACK_LOG", ERR_CREDENTIALS);
            string session;
            do session = mRandom.Next(100000, 1000000).ToString(); while (mSessions.ContainsKey(session));
            mSessions[session] = user;
            if (!LoginV2) return reply("ACK_LOG", OK, session, ModelName, SwVersion, CommVersion, "30", "30");
            string type = ModelName.Substring(0, 1), ch = Channels.ToString("00");
            string v2 = "000" + session + twoDigits(SwVersion) + twoDigits(CommVersion) + "3030" + ch + (type == "N" ? "00" : ch) + (type == "D" ? "00" : ch) + "00" + ch;
            return SOM + "ACK_LOG" + FSP + v2.PadRight(66, '0') + "00".PadRight(14, '0') + FSP + EOM;
        }

        private static string twoDigits(string version)
        {
            string[] vr = version.ToUpperInvariant().TrimStart('V').Split('R');
            return int.Parse(vr[0]).ToString("00") + int.Parse(vr[1]).ToString("00");
        }

        private string config(string body)
        {
            StringBuilder tables = new StringBuilder();
            int pos = 0;
            while ((pos = body.IndexOf(SOT, pos)) >= 0)
            {
                int end = body.IndexOf(EOT, pos);
                if (end < 0) break;
                int[] t = body.Substring(pos + 1, end - pos - 1).Split(FSP, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                pos = end + 1;
                if (t.Length < 5) return reply("RPL_CFG", ERR_REQUEST_FAILED);
                tables.Append(SOT).Append(t[0]).Append(FSP);
                for (int idx = Math.Max(1, t[1]); idx <= Math.Min(t[2], Channels); idx++)
                {
                    tables.Append(SOI).Append(idx).Append(FSP);
                    for (int field = t[3]; field <= t[4]; field++)
                        tables.Append(field).Append(FVS).Append(field == t[3] ? "Camera " + idx : ModelName.StartsWith("N") ? "1" : "0").Append(FSP);
                    tables.Append(EOI);
                }
                tables.Append(EOT);
            }
            return reply("RPL_CFG", OK, tables.ToString());
        }

        private string command(string[] f)
        {
            string sub = arg(f, 2);
            switch (sub)
            {
                case "LOGOUT":
                    mSessions.Remove(f[1]);
                    return reply("RPL_CMD", OK);
                case "GET_USR_RIGHTS":
                    return reply("RPL_CMD", OK, SOI + "1" + FSP + string.Concat(Enumerable.Repeat("255" + FSP, Channels)) + EOI);
                case "GET_MAC":
                    return reply("RPL_CMD", OK, SOI + "1" + FSP + Mac + FSP + EOI);
                case "GET_PUSH_STATUS":
                    return reply("RPL_CMD", mPushByToken.TryGetValue(arg(f, 3), out bool on) && on ? OK : PUSH_DISABLED);
                case "ENABLE_PUSH":
                    mPushByToken[arg(f, 4)] = arg(f, 3) == "1";
                    return reply("RPL_CMD", OK);
                case "SEARCH_STR_EVT":
                    return searchEvents(f);
                default:
                    return mediaCommand(f, sub) ?? reply("RPL_CMD", ERR_REQUEST_FAILED);
            }
        }

        private int pendingEvents(string user)
        {
            return mEvents.Count - (mEventCursor.TryGetValue(user, out int c) ? c : 0);
        }

        private string receiveEvents(string user)
        {
            int from = mEventCursor.TryGetValue(user, out int c) ? c : 0;
            List<RecorderEvent> page = mEvents.Skip(from).Take(EVENT_PAGE).ToList();
            mEventCursor[user] = from + page.Count;
            return reply("RCV_EVT", pendingEvents(user) > 0 ? MORE_EVENTS : OK, page.Select(e => eventItem(e, null)).ToArray());
        }

        private string searchEvents(string[] f)
        {
            const string FMT = "ddMMyyyyHHmm";
            if (!DateTime.TryParseExact(arg(f, 3), FMT, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime start)
                || !DateTime.TryParseExact(arg(f, 4), FMT, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime end))
                return reply("RPL_CMD", ERR_REQUEST_FAILED);
            int.TryParse(arg(f, 5), out int type);
            if (!int.TryParse(arg(f, 6), out int count) || count <= 0) count = int.MaxValue;
            if (!int.TryParse(arg(f, 7), out int mask) || mask <= 0) mask = 511;
            List<RecorderEvent> found = mEvents.Where(e => e.mTime >= start && e.mTime.AddTicks(-(e.mTime.Ticks % TimeSpan.TicksPerMinute)) <= end
                && (type == 0 || e.mType == type) && ((mask >> (e.mType - 1)) & 1) == 1).ToList();
            string[] items = found.Take(count).Select((e, i) => eventItem(e, (i + 1).ToString())).ToArray();
            return reply("RPL_CMD", found.Count == 0 ? NO_EVENTS : found.Count > count ? MORE_EVENTS : OK, items);
        }

        private static string eventItem(RecorderEvent e, string index)
        {
            string fields = string.Join(FSP, e.mTime.ToString("ddMMyyyyHHmmss"), e.mType, e.mEvent, e.mDetails, e.mState, e.mAdvanceDetail);
            return SOI + (index == null ? "" : index + FSP) + fields + EOI;
        }

        private static string reply(string main, int code, params string[] fields)
        {
            StringBuilder sb = new StringBuilder().Append(SOM).Append(main).Append(FSP).Append(code).Append(FSP);
            foreach (string field in fields) sb.Append(field).Append(FSP);
            return sb.Append(EOM).ToString();
        }

        private static string arg(string[] f, int i) => i < f.Length ? f[i] : "";

        public static string sha256Hex(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

        public static string Readable(string text)
        {
            return text.Replace(SOM.ToString(), "<SOM>").Replace(EOM.ToString(), "<EOM>").Replace(SOT.ToString(), "<SOT>").Replace(EOT.ToString(), "<EOT>")
                .Replace(SOI.ToString(), "<SOI>").Replace(EOI.ToString(), "<EOI>").Replace(FSP.ToString(), "|").Replace(FVS.ToString(), "<FVS>")
                .Replace("\r", "").Replace("\n", "\\n");
        }

        private static void startThread(ThreadStart body) => new Thread(body) { IsBackground = true }.Start();

        private void acceptLoop(TcpListener listener, Action<TcpClient, int> serve)
        {
            while (mRunning)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { break; }
                lock (mClients) mClients.Add(client);
                int id = Interlocked.Increment(ref mConnCount);
                startThread(() =>
                {
                    try { serve(client, id); }
                    catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException) { }
                    finally
                    {
                        lock (mClients) mClients.Remove(client);
                        client.Close();
                    }
                });
            }
        }

        private void serveCommands(TcpClient client, int id)
        {
            NetworkStream stream = client.GetStream();
            List<byte> pending = new List<byte>();
            byte[] chunk = new byte[4096];
            int n;
            sConnection = id;
            while (mRunning && (n = stream.Read(chunk, 0, chunk.Length)) > 0)
            {
                pending.AddRange(chunk.Take(n));
                int eom;
                while ((eom = pending.IndexOf((byte)EOM)) >= 0)
                {
                    string request = Encoding.UTF8.GetString(pending.GetRange(0, eom + 1).ToArray());
                    pending.RemoveRange(0, eom + 1);
                    Log($"#{id} <- {Readable(request)}");
                    string answer;
                    try { answer = Handle(request); }
                    catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException) { answer = reply("RPL_CMD", ERR_REQUEST_FAILED); }
                    Log($"#{id} -> {(answer == null ? "closed (poll with an unknown session)" : Readable(answer))}");
                    if (answer == null) return;
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    stream.Write(bytes, 0, bytes.Length);
                    if (takeHandover(out Action<MediaSink> handover))
                    {
                        handover(new SocketSink(stream, pending));
                        return;
                    }
                }
            }
        }

        private void serveHttp(TcpClient client, int id)
        {
            NetworkStream stream = client.GetStream();
            StringBuilder head = new StringBuilder();
            byte[] chunk = new byte[4096];
            int n;
            while (!head.ToString().Contains("\r\n\r\n") && head.Length < 16384 && (n = stream.Read(chunk, 0, chunk.Length)) > 0)
                head.Append(Encoding.ASCII.GetString(chunk, 0, n));
            string[] requestLine = head.ToString().Split("\r\n")[0].Split(' ');
            string target = requestLine.Length > 1 ? WebUtility.UrlDecode(requestLine[1]) : "";
            Log($"#{id} <- HTTP {Readable(string.Join(" ", requestLine))}");
            int q = target.IndexOf('?');
            string path = q < 0 ? target : target.Substring(0, q);
            Dictionary<string, string> query = (q < 0 ? "" : target.Substring(q + 1)).Split(';', '&')
                .Select(p => p.Split('=', 2)).Where(p => p.Length == 2).GroupBy(p => p[0].ToLowerInvariant()).ToDictionary(g => g.Key, g => g.Last()[1]);
            bool found = path.EndsWith("/MACService.svc/get_addr", StringComparison.OrdinalIgnoreCase)
                    && query.TryGetValue("address", out string mac) && bareMac(mac) == bareMac(Mac)
                || path.EndsWith("/MACService.svc/get_addr_h", StringComparison.OrdinalIgnoreCase)
                    && query.TryGetValue("host_name", out string host) && host.Equals(HostName, StringComparison.OrdinalIgnoreCase);
            string status = found ? "200 OK" : "404 Not Found";
            string body = found ? $"<ip={IPAddress.Loopback}><port={Port}>" : "not found";
            Log($"#{id} -> HTTP {status} {body}");
            byte[] bytes = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: text/plain\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}");
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string bareMac(string mac) => mac.Replace(":", "").Replace("-", "").ToUpperInvariant();
    }
}
