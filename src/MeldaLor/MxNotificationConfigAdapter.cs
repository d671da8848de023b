/*
 * Connects a notification settings screen to two device tasks: one reads whether push
 * notifications are on, the other switches them on or off. getPushNotificationStatus and
 * enableDisablePushNotification first check firmware support and that the device manager reports a
 * connected device. If either check fails they answer the listener at once on the calling thread;
 * otherwise they start a task with this adapter as its listener. The task callbacks
 * onGetPushStatusResult and onEnablePushResult post their answers to the main UI thread and then
 * save the resulting flag through updatePushStatusInDB. mEnablePushFlagValue is shared state: it
 * is set from the device, from a status reply or by the caller, and it is both the value sent by
 * an enable request and the value saved after that request succeeds.
 */
using System;
namespace MeldaLor
{
    public class MxNotificationConfigAdapter : MxBaseAdapter, IMxEnablePushTaskListener, IMxGetPushStatusTaskListener
    {
        private WeakReference _listener;
        /// <summary>
        /// The listener is held weakly so that the adapter does not keep the screen alive;
        /// callbacks are skipped once it has been collected.
        /// </summary>
        private IMxNotificationConfigAdapterListener mListener { get { return _listener != null ? _listener.Target as IMxNotificationConfigAdapterListener : null; } set { _listener = new WeakReference(value); } }

        public MxDeviceDBModel mDevice;
        private MxGetPushStatusTask mGetPushStatusTask;
        private MxEnablePushTask mEnablePushTask;
        public readonly string mTitle = "Configuration";
        /// <summary>
        /// Starts as the device's stored push setting and is overwritten by every status reply.
        /// Callers set it to the wanted state before calling enableDisablePushNotification.
        /// </summary>
        public bool mEnablePushFlagValue;
        public MxNotificationConfigAdapter(IMxNotificationConfigAdapterListener listner, MxDeviceDBModel deviceDbModel, MxApplication app) : base(app)
        {
            try
            {
                mListener = listner;
                // With a null device model, mDevice stays null and the flag keeps its default of
                // false.
                if (deviceDbModel != null)
                {
                    mDevice = deviceDbModel;
                    mEnablePushFlagValue = mDevice.mIsPushNotificationEnable;
                }
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        ~MxNotificationConfigAdapter()
        {
            dispose();
        }
        #region private methods
        /// <summary>
        /// Writes the new value to this adapter's copy of the device, then to the entry with the
        /// same UUID in the application's device list. That entry is then saved to the database and
        /// passed to the application's device list update.
        /// </summary>
        private void updatePushStatusInDB(bool value)
        {
            try
            {
                mDevice.mIsPushNotificationEnable = value;
                MxDeviceDBModel deviceObj = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDevice.mDeviceUUID));
                deviceObj.mIsPushNotificationEnable = mDevice.mIsPushNotificationEnable;
                MxSightDBHelper.sharedInstance.updateData(deviceObj);
                mApplication.updateDeviceList(deviceObj);
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        #endregion private methods

        #region public methods
        public void enableDisablePushNotification()
        {
            try
            {
                // The command and the checks below use the refreshed entry, not the copy this
                // adapter was created with.
                mDevice = mApplication.mDeviceList.Find(device => device.mDeviceUUID.Equals(mDevice.mDeviceUUID)); //get the updated device details..
                if (MxUtils.isCommVrsnCompatibleForPushNotificationSupport(mDevice.mCommVersion))
                {
                    MxDeviceManager deviceMgr = null;
                    MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mDevice.mDeviceUUID, out deviceMgr);
                    // The device manager is looked up by UUID in the shared pool, and a request is
                    // only sent when it reports a connected device.
                    if (deviceMgr.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                    {
                        // Any earlier enable task is disposed and a new one is always built, so
                        // each request runs on a fresh task bound to the refreshed device model.
                        if (mEnablePushTask != null)
                            mEnablePushTask.Dispose();
                        mEnablePushTask = null;
                        if (mEnablePushTask == null)
                            mEnablePushTask = new MxEnablePushTask(mDevice, this);
                        // The reply comes back through onEnablePushResult.
                        mEnablePushTask.startEnablePushTask(mEnablePushFlagValue);
                    }
                    else
                    {
                        // A device that is not connected gets an immediate failure, and the device
                        // is never contacted.
                        if (mListener != null)
                            mListener.onEnableDisableNotificationResult(false, "Unable to reach the Device");
                    }
                }
                else
                {
                    if (mListener != null)
                        mListener.onEnableDisableNotificationResult(false, "Firmware mismatch detected");
                }                
            } catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }

        public void getPushNotificationStatus()
        {
            try
            {
                // Unlike the enable path, this uses mDevice as held, without refreshing it from
                // the application list.
                if (MxUtils.isCommVrsnCompatibleForPushNotificationSupport(mDevice.mCommVersion))
                {
                    MxDeviceManager deviceMgr = null;
                    MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mDevice.mDeviceUUID, out deviceMgr);
                    if (deviceMgr.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                    {
                        // The status task is created once and reused for later status requests.
                        if (mGetPushStatusTask == null)
                            mGetPushStatusTask = new MxGetPushStatusTask(mDevice, this);
                        mGetPushStatusTask.startGetPushStatusTask();
                    }
                    else
                    {
                        // When the device is offline, the stored setting is reported with no error
                        // text in place of a live answer.
                        if (mListener != null)
                            mListener.onNotificationStatusResult(mDevice.mIsPushNotificationEnable, string.Empty);
                    }
                }
                else
                {
                    // On firmware that lacks support, push is reported as off with an empty
                    // message, so no error is shown.
                    if (mListener != null)
                        mListener.onNotificationStatusResult(false, string.Empty);
                }                
            } catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        /// <summary>
        /// Also called from the finalizer. It disposes both tasks and drops the listener and device
        /// before the base cleanup; later calls that need mDevice will fail inside their own catch
        /// blocks.
        /// </summary>
        public override void dispose()
        {
            try
            {
                if (mGetPushStatusTask != null)
                    mGetPushStatusTask.Dispose();
                mGetPushStatusTask = null;
                if (mEnablePushTask != null)
                    mEnablePushTask.Dispose();
                mEnablePushTask = null;
                _listener = null;
                mListener = null;
                mDevice = null;                
                base.dispose();
            } catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        #endregion public methods

        #region IMxGetPushStatusTaskListener
        /// <summary>
        /// Maps the device's reply to on or off for the screen. ERR_NONE means on. The
        /// notifications-disabled code means off, with error text only when the stored setting said
        /// on. Any other code means off with its error text. For example, stored true plus a
        /// disabled reply sends false with a message and saves false.
        /// </summary>
        public void onGetPushStatusResult(int errorCode)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "GET PUSH NOTIFICATION RESPONSE :: {0} ", errorCode);
                if (errorCode == MxError.ERR_NONE)
                {
                    mEnablePushFlagValue = true;
                    if (mListener != null)
                        MxUtils.runOnMainUIThread(
                            () => { mListener.onNotificationStatusResult(true, string.Empty); }
                        );
                }
                else if (errorCode == MxConstants.ERROR_NOTIFICATION_DISABLED)
                {
                    mEnablePushFlagValue = false;
                    if (!mDevice.mIsPushNotificationEnable)
                    {
                        if (mListener != null)
                            MxUtils.runOnMainUIThread(
                                () => { mListener.onNotificationStatusResult(false, string.Empty); }
                            );
                    }
                    else
                    {
                        if (mListener != null)
                            MxUtils.runOnMainUIThread(
                                () => { mListener.onNotificationStatusResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString())); }
                            );
                    }

                }
                else
                {
                    mEnablePushFlagValue = false;
                    if (mListener != null)
                        MxUtils.runOnMainUIThread(
                            () => { mListener.onNotificationStatusResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString())); }
                        );
                }
                // Only ERR_NONE saves true; every other reply code saves false.
                updatePushStatusInDB(errorCode == MxError.ERR_NONE);
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        #endregion IMxGetPushStatusTaskListener

        #region IMxEnablePushTaskListener
        /// <summary>
        /// A failure reports the error text and changes the stored setting only for the not-allowed
        /// code, which forces it to false. Success reports true and saves mEnablePushFlagValue, the
        /// value the request sent.
        /// </summary>
        public void onEnablePushResult(int errorCode)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "ENABLE/DISABLE PUSH NOTIFICATION RESPONSE :: {0} ", errorCode);
                if (errorCode != MxConstants.ERROR_NONE)
                {
                    if (mListener != null)
                        MxUtils.runOnMainUIThread(
                            () => { mListener.onEnableDisableNotificationResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString())); }
                        );
                    if (errorCode == MxConstants.ERROR_NOTIFICATION_NOT_ALLOWED)
                        updatePushStatusInDB(false);
                }
                else
                {
                    if (mListener != null)
                        MxUtils.runOnMainUIThread(
                            () => { mListener.onEnableDisableNotificationResult(true, string.Empty); }
                        );
                    // The stored setting changes only after the device confirms the request.
                    updatePushStatusInDB(mEnablePushFlagValue);
                }
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        #endregion IMxEnablePushTaskListener
    }
}
