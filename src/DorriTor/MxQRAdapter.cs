/*
 * Parses scanned QR text as JSON and reports either a MAC address or an error message to a
 * listener. parseQRData checks a version property first and then the MAC property. It then calls
 * the listener with exactly one of the two values set and the other null. The listener is held
 * only weakly, so nothing is reported once it has been collected.
 */
using System;
using System.Linq;
using System.Reflection;
using MeldaLor;
using MeldaLor.Adapter;
using Newtonsoft.Json.Linq;

namespace DorriTor
{
    public class MxQRAdapter : MxBaseAdapter
    {
        /// <summary>
        /// The listener is held through a WeakReference, so this adapter never keeps it alive.
        /// </summary>
        private WeakReference _listener;
        private IMxQRAdapterListener mQRListener
        {
            get { return _listener?.Target as IMxQRAdapterListener; }
            set { _listener = new WeakReference(value); }
        }

        public MxQRAdapter(IMxQRAdapterListener listener, MxApplication app) : base(listener, app)
        {
            mQRListener = listener;
        }

        public void parseQRData(string qrData)
        {
            string macAddress = null;
            string errorMsg = null;
            try
            {
                JObject qrObject = JObject.Parse(qrData);
                // Any property whose name contains "version", in any case, is taken as the
                // version, so a key like "appVersion" also matches. The MAC key must equal the
                // constant, ignoring case.
                JProperty version = qrObject.Properties().FirstOrDefault(prop => prop.Name.IndexOf("version", StringComparison.OrdinalIgnoreCase) >= 0);
                JProperty mac = qrObject.Properties().FirstOrDefault(prop => string.Equals(prop.Name, MxConstants.QR_MAC_ADDRESS, StringComparison.OrdinalIgnoreCase));
                // The version is checked first, so a QR code with a wrong version reports
                // INVALID_QR_DATA even when its MAC is valid.
                if (version == null || version.Value.ToString() != MxConstants.QR_VERSION)
                {
                    errorMsg = MxConstants.INVALID_QR_DATA;
                }
                else if (mac == null || !MxValidation.isValidMacAddress(mac.Value.ToString()))
                {
                    errorMsg = MxConstants.INVALID_MAC_ADDRESS;
                }
                else
                {
                    macAddress = mac.Value.ToString();
                }
            }
            catch (Exception ex)
            {
                // Text that is not a JSON object ends up here and is reported as invalid QR data,
                // with macAddress left null.
                errorMsg = MxConstants.INVALID_QR_DATA;
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            mQRListener?.onQRScannedData(macAddress, errorMsg);
        }
    }
}
