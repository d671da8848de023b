/*
 * Resolves a host name to a single IP address on a worker thread and hands the result to a weakly
 * held listener. A literal address is used as is; otherwise DNS is queried and an IPv4 address is
 * preferred.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

namespace MeldaLor
{
    public class MxDNSInfo
    {
        public IPAddress mResolvedIPAddress;
    }

    public class MxDNSUtils
    {
        /// <summary>
        /// Held weakly, so a pending lookup never keeps its listener alive.
        /// </summary>
        private WeakReference mWeakRef;
        private IMxDNSUtilsListener mListener
        {
            get { return mWeakRef?.Target as IMxDNSUtilsListener; }
            set { mWeakRef = new WeakReference(value); }
        }

        public MxDNSUtils(IMxDNSUtilsListener listener)
        {
            mListener = listener;
        }

        /// <summary>
        /// The listener, if still alive, is called once on the worker thread with an MxDNSInfo. Its
        /// address stays null for a null or empty name, a failed lookup or an empty result, so
        /// callers must check it.
        /// </summary>
        public void resolveIP(string hostName)
        {
            Task.Run(() =>
            {
                MxDNSInfo dnsInfo = new MxDNSInfo();
                try
                {
                    IPAddress address;
                    if (IPAddress.TryParse(hostName, out address))
                    {
                        dnsInfo.mResolvedIPAddress = address;
                    }
                    else if (!string.IsNullOrEmpty(hostName))
                    {
                        IPAddress[] addresses = Dns.GetHostAddresses(hostName);
                        dnsInfo.mResolvedIPAddress = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.FirstOrDefault();
                    }
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
                }
                mListener?.resolvedURL(dnsInfo);
            });
        }
    }
}
