/*
 * Logs in to a device described by an MxDeviceDBModel. It can use a public route, where the device
 * identifier is resolved according to the connection mode, or a private route, which uses the
 * stored private IP and port. startLoginTask picks the first route. Each route sets
 * mLastLoginAttemptOnPublicNetwork and mResolvedPort, then hands an address to
 * resolveDeviceURLCallBack, which builds the login command from the model and starts it through
 * the base task. taskResult parses the reply and either reports success or passes the error to
 * checkAndRetryLoginOnDeviceIfNeeded. That method retries on the other route, reports failure, or
 * starts a repeating 10-second timer whose handler retries. The listener is held weakly, and
 * Dispose drops it and stops the timer.
 */
using System;
using System.Linq;
using System.Net;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;

namespace MeldaLor
{
    public class MxLoginTask : MxBaseTask
    {
        /// <summary>
        /// Holds the listener only weakly, so this task does not keep it alive; once it is
        /// collected, every callback below is skipped.
        /// </summary>
        WeakReference mWeakRefListr = null;
        /// <summary>
        /// Returns null when no listener was set, or when its target has been collected or is not
        /// an IMxLoginTaskListener; the setter wraps any value, null included, in a new
        /// WeakReference.
        /// </summary>
        IMxLoginTaskListener mLoginTaskListener
        {
            get
            {
                if (mWeakRefListr != null)
                    return mWeakRefListr.Target as IMxLoginTaskListener;
                return null;
            }
            set
            {
                mWeakRefListr = new WeakReference(value);
            }
        }

        /// <summary>
        /// Records which route the most recent attempt used. The retry path and the timer read it
        /// to pick the other route or the same one, and a successful reply copies it into
        /// mLastConnectedNetwork.
        /// </summary>
        bool mLastLoginAttemptOnPublicNetwork = false;
        /// <summary>
        /// Selects the failure policy in checkAndRetryLoginOnDeviceIfNeeded: true gives a bounded
        /// switch between routes and then a reported failure, while false reports at once and falls
        /// back to the repeating timer.
        /// </summary>
        bool mIsFromDeviceConfigPage = false;

        /// <summary>
        /// Null whenever no retry timer is running; checkAndRetryLoginOnDeviceIfNeeded relies on
        /// that to avoid starting a second one.
        /// </summary>
        Timer mLoginTimer = null;
        /// <summary>
        /// Counts login commands actually sent since the auto-switch branch of startLoginTask reset
        /// it; an empty resolved address does not add to it.
        /// </summary>
        int mAutoAttemptCount = 0;
        /// <summary>
        /// Milliseconds, used both as the retry timer interval and as the last argument to
        /// startTaskWithCommand for each login command.
        /// </summary>
        private const int Login_TIMER_TIME = 10000;

        /// <summary>
        /// Only stores the listener, the mode flag and the model; no network work happens until
        /// startLoginTask is called.
        /// </summary>
        public MxLoginTask(MxDeviceDBModel deviceDbModel, IMxLoginTaskListener listner, bool isFromDeviceConfigPage)
            : base(deviceDbModel.mLocalIP, deviceDbModel.mLocalPort)
        {
            mLoginTaskListener = listner;

            mIsFromDeviceConfigPage = isFromDeviceConfigPage;

            if (deviceDbModel != null)
                mDeviceDBModel = deviceDbModel;

            // Cleared so that a flag left on the model by earlier use cannot enable route
            // switching before startLoginTask decides again.
            mDeviceDBModel.mDeviceHasAutoSwitchNetworkDetails = false;

            startLoginConnectionTimer(false);
        }

        /// <summary>
        /// Finalizer on the GC finalizer thread; it logs and then runs the same cleanup as Dispose.
        /// </summary>
        ~MxLoginTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MxUtils.getCallerName("Finalize"));
            Dispose();
        }

        /// <summary>
        /// Clears the listener first so no success or failure callback can reach it afterwards,
        /// then stops and releases the retry timer before the base cleanup; exceptions are logged,
        /// not rethrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRefListr = null;
                mLoginTaskListener = null;

                //Switching Timer Closed Here
                startLoginConnectionTimer(false);

                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Picks the first route and starts it; the result arrives later through taskResult.
        /// Suppose the preferred mode is neither PUBLIC nor PRIVATE, there is an identifier, a
        /// private IP and both ports are non-zero, and mLastConnectedNetwork is PRIVATE. It flags
        /// auto switching, resets the count and tries the private route first.
        /// </summary>
        public void startLoginTask()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Start Login Task Called");
                mDeviceDBModel.mDeviceHasAutoSwitchNetworkDetails = false;

                // P2P skips route selection and address resolution, building the command from the
                // model as it stands.
                if (mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    String loginCmd = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.LOGIN, mDeviceDBModel);

                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG ,"Start Login Command with Usernm : "+ this.mDeviceDBModel.mUsrNm);
                    
                    startTaskWithCommand(loginCmd, 0, false, null, Login_TIMER_TIME );
                }
                else
                {
                    if (mDeviceDBModel.mPreferredNetworkMode == MxPreferredNetworkMode.PUBLIC)
                    {
                        loginToPublicNetwork();
                    }
                    else if (mDeviceDBModel.mPreferredNetworkMode == MxPreferredNetworkMode.PRIVATE)
                    {
                        loginToPrivateNetwork();
                    }
                    else if (!String.IsNullOrEmpty(mDeviceDBModel.mDeviceIdentifier)
                           && !String.IsNullOrEmpty(mDeviceDBModel.mPrivateIP)
                           && mDeviceDBModel.mLocalPort != 0
                           && mDeviceDBModel.mPrivatePort != 0)
                    {
                        //Flag the device for auto switch login timer
                        mDeviceDBModel.mDeviceHasAutoSwitchNetworkDetails = true;

                        // Reached when the preferred mode is neither PUBLIC nor PRIVATE and both
                        // routes have an address and a non-zero port. The count restarts so that
                        // the config-page retry logic allows two sent commands across the two
                        // routes.
                        mAutoAttemptCount = 0;

                        //Try with last connected network first.
                        if (mDeviceDBModel.mLastConnectedNetwork == MxPreferredNetworkMode.PRIVATE)
                        {
                            loginToPrivateNetwork();
                        }
                        else
                        {
                            loginToPublicNetwork();
                        }
                    }
                    else if (!String.IsNullOrEmpty(mDeviceDBModel.mDeviceIdentifier))
                    {
                        // With only an identifier the public route is used; otherwise the private
                        // IP is tried, and an empty one ends in ERR_FAILED through
                        // resolveDeviceURLCallBack.
                        loginToPublicNetwork();
                    }
                    else
                    {
                        loginToPrivateNetwork();
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Decides what follows a failed attempt. If the listener is gone it only logs and stops
        /// retrying, and P2P simply reports the failure. From the config page in auto-switch mode
        /// it alternates routes while fewer than two commands have been sent: a public attempt
        /// (count 1) fails, a private one (count 2) fails, then onLoginFail. Otherwise it reports
        /// every error except ERR_POLL_FAILED and, when mIsRPBManager is false, starts the
        /// 10-second timer if none is running.
        /// </summary>
        public void checkAndRetryLoginOnDeviceIfNeeded (int errorCode, String errorMsg = null)
        {
            try
            {
                if (mLoginTaskListener != null)
                {
                    if (mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                    {
                        if (mLoginTaskListener != null)
                            mLoginTaskListener.onLoginFail(this, errorCode, errorMsg);
                    }
                    else
                    {
                        //Auto Mode
                        if (mIsFromDeviceConfigPage == true)
                        {
                            if (mDeviceDBModel.mPreferredNetworkMode == MxPreferredNetworkMode.AUTO && mDeviceDBModel.mDeviceHasAutoSwitchNetworkDetails == true
                                && mAutoAttemptCount < 2)
                            {
                                //Switch from Public to Private and Private to Public...
                                if (mLastLoginAttemptOnPublicNetwork == true)
                                {
                                    loginToPrivateNetwork();
                                }
                                else
                                {
                                    loginToPublicNetwork();
                                }
                            }
                            else
                            {
                                if (mLoginTaskListener != null)
                                    mLoginTaskListener.onLoginFail(this, errorCode, errorMsg);
                            }
                        }
                        else
                        {
                            // ERR_POLL_FAILED is kept from the listener, but it still reaches the
                            // timer start below.
                            if (errorCode != MxError.ERR_POLL_FAILED)
                            {
                                if (mLoginTaskListener != null)
                                    mLoginTaskListener.onLoginFail(this, errorCode, errorMsg);
                            }

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Login Failed At : " + DateTime.Now.ToString()));

                            // The null check keeps a running timer from being replaced, so
                            // repeated failures do not restart its period.
                            if (MxApplication.mIsRPBManager == false && mLoginTimer == null)
                            {
                                startLoginConnectionTimer(true);
                            }
                        }
                    }
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Login Task Listener Null");
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// With true, it first stops any existing timer so at most one runs, then creates one that
        /// raises loginTimer_Elapsed every Login_TIMER_TIME ms, since System.Timers.Timer repeats
        /// by default. With false and no timer, it does nothing.
        /// </summary>
        public void startLoginConnectionTimer(bool start)
        {
            try
            {
                if (start == true)
                {
                    startLoginConnectionTimer(false);

                    mLoginTimer = new Timer(Login_TIMER_TIME);

                    mLoginTimer.Enabled = true;
                    mLoginTimer.Elapsed += loginTimer_Elapsed;
                    mLoginTimer.Start();
                }
                else
                {
                    // Unhooks the handler before disposing, then nulls the field, which lets
                    // checkAndRetryLoginOnDeviceIfNeeded start a new timer after a later failure.
                    if (mLoginTimer != null)
                    {
                        mLoginTimer.Stop();
                        mLoginTimer.Enabled = false;
                        mLoginTimer.Elapsed -= loginTimer_Elapsed;
                        mLoginTimer.Close();
                        mLoginTimer.Dispose();
                        mLoginTimer = null;
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Login Timer Stopped");
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread at each interval until a successful login or Dispose stops
        /// the timer. In auto-switch mode it tries the route not used last time; otherwise it
        /// repeats the route used last time.
        /// </summary>
        void loginTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (mDeviceDBModel.mPreferredNetworkMode == MxPreferredNetworkMode.AUTO && mDeviceDBModel.mDeviceHasAutoSwitchNetworkDetails == true)
                {
                    //we Should Start Auto Recconnect...
                    if (mLastLoginAttemptOnPublicNetwork == true)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Switch Timer Attempt At : " + DateTime.Now.ToString()) + " on Private Network  From Auto Mode ");
                        loginToPrivateNetwork();
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Switch Timer Attempt At : " + DateTime.Now.ToString()) + " on Public Network From Auto Mode ");
                        loginToPublicNetwork();
                    }
                }
                else
                {
                    if (mLastLoginAttemptOnPublicNetwork == true)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Switch Timer Attempt At : " + DateTime.Now.ToString()) + " on Public Network From Public Mode");
                        loginToPublicNetwork();
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Switch Timer Attempt At : " + DateTime.Now.ToString()) + " on Private Network From Private Mode");
                        loginToPrivateNetwork();
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Public route: mResolvedPort takes mLocalPort and the address comes from resolving
        /// mDeviceIdentifier. The flag is set before resolution because resolveDeviceURL may reach
        /// the callback and the retry logic later, from another thread.
        /// </summary>
        void loginToPublicNetwork()
        {
            try
            {
                mLastLoginAttemptOnPublicNetwork = true;
                mDeviceDBModel.mResolvedPort = mDeviceDBModel.mLocalPort;

                resolveDeviceURL(mDeviceDBModel.mDeviceIdentifier);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Private route: no lookup is done, and mPrivateIP goes straight to the callback with
        /// mPrivatePort as the resolved port.
        /// </summary>
        void loginToPrivateNetwork()
        {
            try
            {
                mLastLoginAttemptOnPublicNetwork = false;
                mDeviceDBModel.mResolvedPort = mDeviceDBModel.mPrivatePort;

                resolveDeviceURLCallBack(mDeviceDBModel.mPrivateIP);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Common end of both routes, called either synchronously or from a lookup continuation. A
        /// non-empty address is stored in mResolvedIpAddr before the command is built from the
        /// model, then the command is started and the sent count increased. A null or empty address
        /// is treated as ERR_FAILED and goes through the retry logic.
        /// </summary>
        void resolveDeviceURLCallBack(String resolvedIpAddress)
        {
            try
            {
                if (!string.IsNullOrEmpty(resolvedIpAddress))
                {
                    mDeviceDBModel.mResolvedIpAddr = resolvedIpAddress;
                    String loginCmd = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.LOGIN, mDeviceDBModel);

                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Start Login Command with Usernm : " + this.mDeviceDBModel.mUsrNm);
                    startTaskWithCommand(loginCmd, 0, false, null, Login_TIMER_TIME );
                    mAutoAttemptCount++;
                }
                else
                {
                    checkAndRetryLoginOnDeviceIfNeeded(MxError.ERR_FAILED, null);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Turns the identifier into an address according to mConnectionMode, then calls
        /// resolveDeviceURLCallBack. It does so directly for IP and P2P, and from an async
        /// continuation for DDNS, MAC and host lookups.
        /// </summary>
        void resolveDeviceURL(String url)
        {
            try
            {
                String resolvedDeviceUrl = null;

                switch (mDeviceDBModel.mConnectionMode)
                {
                    case MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_IP:
                    case MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P:
                        {
                            resolvedDeviceUrl = url;
                            resolveDeviceURLCallBack(resolvedDeviceUrl);
                            break;
                        }
                    case MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_DDNS:
                        {
                            // Uses the first address returned; a faulted lookup or an empty list
                            // leaves resolvedDeviceUrl null, so the callback reports ERR_FAILED.
                            System.Net.Dns.GetHostAddressesAsync(url).ContinueWith(t =>
                            {
                                if (t.Status != TaskStatus.Faulted)
                                {
                                    System.Net.IPAddress[] addr = t.Result;
                                    if (addr != null && addr.Length > 0)
                                    {
                                        resolvedDeviceUrl = (addr[0]).ToString();
                                    }
                                    else
                                    {
                                        resolvedDeviceUrl = null;
                                    }

                                }
                                resolveDeviceURLCallBack(resolvedDeviceUrl);
                            });
                        }
                        break;
                    case MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_MAC_DNS:
                    case MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_HOST_DNS:
                        {
                            String requestStr = null;
                            // The MAC form drops ':' and '-' separators before the value is
                            // appended to the query; for example, "00:1A-2B" becomes "001A2B".
                            if (mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_MAC_DNS)
                            {
                                url = url.Replace(":", "");
                                url = url.Replace("-", "");
                                requestStr = "http://www.dnsserv.example/MACService.svc/get_addr?smart_code=SMART_CODE_PLACEHOLDER;action=get;address=" + url;
                            }
                            else
                            {
                                requestStr = "http://www.dnsserv.example/MACService.svc/get_addr_h?smart_code=SMART_CODE_PLACEHOLDER;action=get;host_name=" + url;
                            }

                            try
                            {
                                // The response is read in a continuation. Any exception there,
                                // including a failed request surfaced by t.Result, leaves
                                // resolvedDeviceUrl null, and the callback still runs.
                                var request = System.Net.WebRequest.Create(requestStr);
                                request.Method = "GET";
                                request.GetResponseAsync().ContinueWith(t =>
                                {
                                    try
                                    {
                                        var sr = new StreamReader(t.Result.GetResponseStream());
                                        String responseStr = sr.ReadToEnd();

                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Request - {0}", requestStr);

                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "RES - {0}", responseStr);

                                        responseStr = splitString("=", ">", responseStr);

                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "RES - {0}", responseStr);

                                        if (MxValidation.checkIPAddress(responseStr))
                                            resolvedDeviceUrl = responseStr;
                                    }
                                    catch (Exception ex)
                                    {
                                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                                    }

                                    resolveDeviceURLCallBack(resolvedDeviceUrl);
                                });
                            }
                            catch (Exception exw)
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exw.Message));
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Returns the part of strField after the first strSepFirst and before the next
        /// strSepSecond. If strSepFirst is absent, or strField is null, the exception is caught and
        /// null is returned; if strSepSecond is absent, the whole remainder is returned. With
        /// "a=b=c&gt;", the result is "b", because the second "=" ends the piece.
        /// </summary>
        String splitString(String strSepFirst, String strSepSecond, String strField)
        {
            String result = null;
            try
            {
                result = strField.Split(new string[1] { strSepFirst }, StringSplitOptions.None)[1].Split(new string[1] { strSepSecond }, StringSplitOptions.None)[0];
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return result;
        }

        void switchNetworkTimerAttempt()
        {
            try
            {
                if (mDeviceDBModel.mPreferredNetworkMode == MxPreferredNetworkMode.AUTO && mDeviceDBModel.mDeviceHasAutoSwitchNetworkDetails == true)
                {
                    //we Should Start Auto Recconnect...
                    if (mLastLoginAttemptOnPublicNetwork == true)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Switch Timer Attempt At : " + DateTime.Now.ToString()) + " on Private Network  From Auto Mode ");
                        loginToPrivateNetwork();
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Switch Timer Attempt At : " + DateTime.Now.ToString()) + " on Public Network From Auto Mode ");
                        loginToPublicNetwork();
                    }
                }
                else
                {
                    if (mLastLoginAttemptOnPublicNetwork == true)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Switch Timer Attempt At : " + DateTime.Now.ToString()) + " on Public Network From Public Mode");
                        loginToPublicNetwork();
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Switch Timer Attempt At : " + DateTime.Now.ToString()) + " on Private Network From Private Mode");
                        loginToPrivateNetwork();
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Releases the timer and nulls the field so checkAndRetryLoginOnDeviceIfNeeded may start a
        /// new one after a later failure; it also logs the stop time.
        /// </summary>
        public void stopLoginTimer()
        {
            try
            {
                if (mLoginTimer != null)
                {
                    mLoginTimer.Dispose();
                    mLoginTimer = null;

                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Switching Timer Stopped At : " + DateTime.Now.ToString()));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Lets the base handle the result first. A clean reply with bytes is parsed into the
        /// model. On success it records which route worked, so the next auto-switch start tries
        /// that route first, then notifies the listener and stops the retry timer. Every failure,
        /// including a parse error, goes to checkAndRetryLoginOnDeviceIfNeeded.
        /// </summary>
        protected override void  taskResult(int error, MxBaseTask baseTask, Byte[] recBytes)
        {
            try
            {
                base.taskResult(error, baseTask, recBytes);

                if (error == MxError.ERR_NONE)
                {
                    if (recBytes != null && recBytes.Length > 0)
                    {
                        error = MxResponseParser.parseLoginResponse(recBytes, mDeviceDBModel);

                        if (error == MxError.ERR_NONE)
                        {
                            if (mLastLoginAttemptOnPublicNetwork == false)
                            {
                                mDeviceDBModel.mLastConnectedNetwork = MxPreferredNetworkMode.PRIVATE;
                            }
                            else
                            {
                                mDeviceDBModel.mLastConnectedNetwork = MxPreferredNetworkMode.PUBLIC;
                            }

                            if (mLoginTaskListener != null)
                                mLoginTaskListener.onLoginSuccess(this, mDeviceDBModel);

                            //Switching Timer Closed Here
                            startLoginConnectionTimer(false);
                        }
                        else
                        {
                            checkAndRetryLoginOnDeviceIfNeeded(error, "Parsing fail");
                        }
                    }
                    else
                    {
                        // The error code here is still ERR_NONE, so only the message marks this
                        // case for the listener.
                        checkAndRetryLoginOnDeviceIfNeeded(error, "Receive byte is Zero");
                    }
                }
                else
                {
                    checkAndRetryLoginOnDeviceIfNeeded(error, null);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
