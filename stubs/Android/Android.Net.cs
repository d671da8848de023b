// Stand-in for Mono.Android's Android.Net and Android.Telephony namespaces (Uri, connectivity, telephony).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Net
{
    public partial class Uri : Java.Lang.Object, IParcelable, IComparable
    {
        readonly string mText;

        Uri(string text, string scheme, string path, string host)
        {
            mText = text; Scheme = scheme; Path = path; Host = host;
        }

        public string Scheme { get; }
        public string Path { get; }
        public string Host { get; }
        public string LastPathSegment => PathSegments.LastOrDefault();
        public IList<string> PathSegments => (Path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        public bool IsAbsolute => Scheme != null;

        public static Uri Parse(string uriString)
        {
            if (global::System.Uri.TryCreate(uriString, UriKind.Absolute, out var u) && !string.IsNullOrEmpty(u.Scheme))
                return new Uri(uriString, u.Scheme, global::System.Uri.UnescapeDataString(u.AbsolutePath), u.Host);
            int colon = uriString.IndexOf(':');
            return new Uri(uriString, colon > 0 ? uriString.Substring(0, colon) : null, colon > 0 ? null : uriString, null);
        }

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath, "file", file.AbsolutePath, "");
        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment), scheme, null, null);

        public int CompareTo(object obj) => string.CompareOrdinal(mText, obj?.ToString());
        public override bool Equals(object obj) => obj is Uri u && u.mText == mText;
        public override int GetHashCode() => mText.GetHashCode();
        public override string ToString() => mText;
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1, Bluetooth = 7, Ethernet = 9, Vpn = 17 }

    public enum TransportType { Cellular = 0, Wifi = 1, Bluetooth = 2, Ethernet = 3, Vpn = 4 }

    public partial class Network : Java.Lang.Object, IParcelable
    {
        internal Network() { }
    }

    public partial class NetworkCapabilities : Java.Lang.Object, IParcelable
    {
        readonly TransportType mTransport;
        internal NetworkCapabilities(TransportType transport) { mTransport = transport; }
        public bool HasTransport(TransportType transportType) => transportType == mTransport;
    }

    public partial class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo() { }
        public bool IsConnected { get; set; } = true;
        public bool IsAvailable => IsConnected;
        public ConnectivityType Type { get; set; } = ConnectivityType.Wifi;
        public string TypeName => Type == ConnectivityType.Wifi ? "WIFI" : Type.ToString().ToUpperInvariant();
        public string SubtypeName { get; set; } = "";
    }

    public partial class ConnectivityManager : Java.Lang.Object
    {
        readonly Network mNetwork = new Network();
        internal ConnectivityManager() { }

        /// <summary>
        /// This reports connected Wi-Fi unless changed, whatever the host's network.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo { get; } = new NetworkInfo();
        public Network ActiveNetwork => ActiveNetworkInfo.IsConnected ? mNetwork : null;

        /// <summary>
        /// Vpn falls to the Wifi transport and only one transport is ever reported, while Android
        /// lists every transport the network uses.
        /// </summary>
        public NetworkCapabilities GetNetworkCapabilities(Network network) =>
            network == null ? null : new NetworkCapabilities(ActiveNetworkInfo.Type switch
            {
                ConnectivityType.Mobile => TransportType.Cellular,
                ConnectivityType.Ethernet => TransportType.Ethernet,
                ConnectivityType.Bluetooth => TransportType.Bluetooth,
                _ => TransportType.Wifi
            });
    }
}

namespace Android.Telephony
{
    public enum CallState { Idle = 0, Ringing = 1, Offhook = 2 }

    [Flags]
    public enum PhoneStateListenerFlags { None = 0, CallState = 32 }

    public partial class PhoneStateListener : Java.Lang.Object
    {
        public PhoneStateListener() { }
        protected PhoneStateListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnCallStateChanged(CallState state, string phoneNumber) { }
    }

    public partial class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }
        public string NetworkOperatorName { get; set; } = "";
        public CallState CallState { get; private set; } = CallState.Idle;
        /// <summary>
        /// Registers nothing, so listeners are never called, while Android calls them at once with
        /// the current state and again on each change.
        /// </summary>
        public void Listen(PhoneStateListener listener, PhoneStateListenerFlags events) { }
    }
}

namespace Android.Net.Rtp
{
    public partial class AudioGroup : Java.Lang.Object { }
}
