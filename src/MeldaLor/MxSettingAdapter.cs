/*
 * Drives the top-level settings menu: it builds the list of entries, hands out the app settings
 * model and runs a NAT type check. The check runs on a background task, tests UDP first and TCP
 * only if UDP succeeded, and reports to a weakly held listener. For each protocol the RFC 5780
 * method is tried first, with RFC 3489 used only when the server reports that method as
 * unsupported. The lowest-level query parses the STUN server endpoint, runs the exact-NAT query
 * and turns a missing or failed result into an error code.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeldaLor;
using MatrixExtensions_New;

namespace MeldaLor
{
    public class MxSettingAdapter : MxBaseAdapter
    {
        #region Fields
        /// <summary>
        /// Held weakly so that the adapter does not keep its listener alive.
        /// </summary>
        private WeakReference _listener;
        #endregion

        #region Constant
        /// <summary>
        /// The same STUN endpoint, in host:port form, is used for both UDP and TCP queries.
        /// </summary>
        private const String STUN_SERVER_UDP = "stun.stunprotocol.org:3478";
        private const String STUN_SERVER_TCP = "stun.stunprotocol.org:3478";
        public readonly String TITLE = "Settings";
        #endregion

        #region Properties

        /// <summary>
        /// Returns null when no listener was set or when it has been collected.
        /// </summary>
        public IMxSettingAdapterListener mSettingsListener
        {
            get
            {
                if (this._listener.IsNotNull())
                    return this._listener.Target as IMxSettingAdapterListener;
                return null;
            }
            set
            {
                this._listener = new WeakReference(value);
            }
        }

        #endregion

        #region Constructors

        public MxSettingAdapter(MxApplication _app, IMxSettingAdapterListener listener) : base(_app)
        {
            this.mSettingsListener = listener;
        }

        ~MxSettingAdapter()
        {
            this.dispose();
        }

        #endregion

        public List<String> getListOfSettings()
        {
            List<String> tList = new List<String>()
            {
                "Display",
                "General"
            };

            // On TV the two log entries are left out, so "Check NAT Type" is third in the list
            // there and fifth elsewhere; any code matching entries by position has to allow for
            // this.
            if (!MxApplication.mIsRunningOnTV)
            {
                tList.Add("Enable Detailed Logs");
                tList.Add("Send Logs");
            }
            tList.Add("Check NAT Type");
            return tList;
        }

        public MxDBAppSettingsModel getAppSettings()
        {
            return this.mApplication.getAppSettingsInfoModel();
        }

        #region NAT check

        /// <summary>
        /// Returns as soon as the task is queued; the try only covers queuing, and the listener is
        /// called later on a thread-pool thread.
        /// </summary>
        public void checkNATType()
        {
            try
            {
                Task.Run(() =>
                {
                    bool tIsUdpSuccess = false;
                    // tStatus becomes 0 only when both UDP and TCP succeed. If UDP fails, the
                    // listener gets false, the error status and two Unspecified types. If UDP
                    // succeeds but TCP fails, it gets true, the error status, the UDP type and an
                    // Unspecified TCP type.
                    sbyte tStatus = MxError.SOCKET_NAT_CHECK_ERROR;
                    STUN.STUNNATType tUdpResult = STUN.STUNNATType.Unspecified;
                    STUN.STUNNATType tTcpResult = STUN.STUNNATType.Unspecified;
                    if (this.checkNATType(STUN.STUNQueryProtocol.UDP, out tUdpResult) == STUN.STUNQueryError.Success)
                    {
                        tIsUdpSuccess = true;
                        if (this.checkNATType(STUN.STUNQueryProtocol.TCP, out tTcpResult) == STUN.STUNQueryError.Success)
                        {
                            tStatus = 0;
                        }
                    }
                    // The listener is looked up only after both queries finish; if it was
                    // collected during the wait, no result is delivered.
                    if (this.mSettingsListener.IsNotNull())
                    {
                        this.mSettingsListener.onNATTypeResult(tIsUdpSuccess, tStatus, tUdpResult, tTcpResult);
                    }
                });
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Returns the error from the last RFC tried, and natType stays Unspecified unless that
        /// query succeeded.
        /// </summary>
        private STUN.STUNQueryError checkNATType(STUN.STUNQueryProtocol queryProtocol, out STUN.STUNNATType natType)
        {
            STUN.STUNQueryError tQueryError = STUN.STUNQueryError.Failed;
            natType = STUN.STUNNATType.Unspecified;
            try
            {
                STUN.STUNQueryResult tQueryResult;
                tQueryError = this.checkNATType(STUN.NATTypeDetectionRFC.Rfc5780, queryProtocol, out tQueryResult);
                if (tQueryError == STUN.STUNQueryError.Success)
                {
                    natType = tQueryResult.NATType;
                }
                else if (tQueryError == STUN.STUNQueryError.NotSupported)
                {
                    // Only NotSupported triggers the RFC 3489 retry; every other failure from the
                    // RFC 5780 attempt is returned as is.
                    tQueryError = this.checkNATType(STUN.NATTypeDetectionRFC.Rfc3489, queryProtocol, out tQueryResult);
                    if (tQueryError == STUN.STUNQueryError.Success)
                    {
                        natType = tQueryResult.NATType;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return tQueryError;
        }

        private STUN.STUNQueryError checkNATType(STUN.NATTypeDetectionRFC natTypeDetectionRFC, STUN.STUNQueryProtocol queryProtocol, out STUN.STUNQueryResult queryResult)
        {
            STUN.STUNQueryError tQueryError = STUN.STUNQueryError.Failed;
            queryResult = null;

            try
            {
                // ReceiveTimeout is set on the STUNClient type itself, so the 5000 value applies
                // to every query made through it, not only this one.
                STUN.STUNClient.ReceiveTimeout = 5000;
                System.Net.IPEndPoint server;
                if (queryProtocol == STUN.STUNQueryProtocol.TCP)
                {
                    // If the endpoint string cannot be parsed, the method returns Failed without
                    // sending a query.
                    if (STUN.Attributes.STUNUtils.TryParseHostAndPort(MxSettingAdapter.STUN_SERVER_TCP, out server) == false)
                        return STUN.STUNQueryError.Failed;
                    queryResult = STUN.STUNClient.Query_TCP(server, STUN.STUNQueryType.ExactNAT, true, natTypeDetectionRFC);
                }
                else
                {
                    if (STUN.Attributes.STUNUtils.TryParseHostAndPort(MxSettingAdapter.STUN_SERVER_UDP, out server) == false)
                        return STUN.STUNQueryError.Failed;
                    queryResult = STUN.STUNClient.Query(server, STUN.STUNQueryType.ExactNAT, true, natTypeDetectionRFC);
                }
                // A null result keeps the initial Failed; otherwise the result's own error code is
                // returned, and details are logged only on success.
                if (queryResult.IsNotNull())
                {
                    tQueryError = queryResult.QueryError;
                    if (queryResult.QueryError == STUN.STUNQueryError.Success)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, $"{queryProtocol} - NAT TEST RESULT :: STUN Server Ip : {server}, PublicEP : {queryResult.PublicEndPoint}, LocalEP : {queryResult.LocalEndPoint}, NAT Type : {queryResult.NATType}, NAT Type RFC : {natTypeDetectionRFC}, MappingBehaviour : {queryResult.MappingBehavior}, FilteringBehaviour : {queryResult.FilteringBehavior}");
                        tQueryError = STUN.STUNQueryError.Success;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return tQueryError;
        }

        private void onResult(STUN.STUNQueryResult result)
        {
        }
        #endregion

        public override void dispose()
        {
            try
            {
                base.dispose();

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
