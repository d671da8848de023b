// Stand-in for Mono.Android's Java.Net namespace (network interfaces and addresses from .NET's).
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Java.Util;

namespace Java.Net
{
    public class InetAddress : Java.Lang.Object
    {
        internal readonly IPAddress mAddress;
        internal InetAddress(IPAddress address) { mAddress = address; }

        internal static InetAddress From(IPAddress address) =>
            address.AddressFamily == AddressFamily.InterNetwork ? new Inet4Address(address) : new Inet6Address(address);

        public string HostAddress => mAddress.ToString();
        public bool IsLoopbackAddress => IPAddress.IsLoopback(mAddress);

        public bool IsSiteLocalAddress
        {
            get
            {
                if (mAddress.AddressFamily == AddressFamily.InterNetworkV6)
                    return mAddress.IsIPv6SiteLocal;
                byte[] b = mAddress.GetAddressBytes();
                return b[0] == 10 || (b[0] == 172 && (b[1] & 0xF0) == 16) || (b[0] == 192 && b[1] == 168);
            }
        }

        /// <summary>
        /// This stub always gives "/" and the address; Java's InetAddress puts the host name before
        /// the slash when the address carries one, and leaves it empty only when it does not.
        /// </summary>
        public override string ToString() => "/" + HostAddress;
    }

    public sealed class Inet4Address : InetAddress
    {
        internal Inet4Address(IPAddress address) : base(address) { }
    }

    public sealed class Inet6Address : InetAddress
    {
        internal Inet6Address(IPAddress address) : base(address) { }
    }

    public sealed class NetworkInterface : Java.Lang.Object
    {
        readonly System.Net.NetworkInformation.NetworkInterface mInterface;
        NetworkInterface(System.Net.NetworkInformation.NetworkInterface nic) { mInterface = nic; }

        public string Name => mInterface.Name;

        public static IEnumeration NetworkInterfaces =>
            new Enumeration(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .Select(n => (Java.Lang.Object)new NetworkInterface(n)));

        public IEnumeration InetAddresses =>
            new Enumeration(mInterface.GetIPProperties().UnicastAddresses
                .Select(a => (Java.Lang.Object)InetAddress.From(a.Address)));
    }
}
