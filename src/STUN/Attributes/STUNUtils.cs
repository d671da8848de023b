using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace STUN.Attributes
{
    public static class STUNUtils
    {
        public static bool TryParseHostAndPort(string hostAndPort, out IPEndPoint endPoint)
        {
            endPoint = null;
            if (string.IsNullOrWhiteSpace(hostAndPort))
            {
                return false;
            }
            int separator = hostAndPort.LastIndexOf(':');
            int port;
            if (separator <= 0 || !int.TryParse(hostAndPort.Substring(separator + 1), out port) || port <= 0 || port > IPEndPoint.MaxPort)
            {
                return false;
            }
            string host = hostAndPort.Substring(0, separator).Trim('[', ']');
            IPAddress address;
            if (!IPAddress.TryParse(host, out address))
            {
                try
                {
                    IPAddress[] addresses = Dns.GetHostAddresses(host);
                    address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.FirstOrDefault();
                }
                catch (Exception)
                {
                    return false;
                }
            }
            if (address == null)
            {
                return false;
            }
            endPoint = new IPEndPoint(address, port);
            return true;
        }
    }
}
