/*
 * Tracks one device manager per device UUID and relays their connection events to a single pool
 * listener. Adding an unknown device creates a manager and starts its configuration. Adding a
 * known device updates its model and reports its current status at once. The P2P and non-P2P entry
 * points instead restart a connection each time. Device managers call back through the
 * IMxDeviceManagerListener methods at the end, which forward to the listener; that listener is
 * held weakly and skipped once it is gone. Most methods catch and log their own exceptions instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MeldaLor
{
    public class MxDevicePool : IMxDeviceManagerListener
    {


        /// <summary>
        /// Weak, so the pool does not keep its listener alive.
        /// </summary>
        private WeakReference mWeakPoolListner;
        /// <summary>
        /// Keyed by mDeviceUUID. Every add path checks with TryGetValue before calling Add, so Add
        /// never meets a duplicate key.
        /// </summary>
        public Dictionary<String, MxDeviceManager> mDeviceMgrs { get; private set; }
        /// <summary>
        /// Null while unset or once the listener has been collected. The private setter ignores
        /// null, so after the first assignment the reference can only be replaced by another
        /// listener.
        /// </summary>
        public IMxDevicePoolListener mDevicePoolListener 
        {
            get
            {
                if (mWeakPoolListner != null)
                {
                    return mWeakPoolListner.Target as IMxDevicePoolListener;
                }
                return null;
            }
            private set
            {
                if(value != null)
                {
                    mWeakPoolListner = new WeakReference(value);
                }
            }
        }

        public MxDevicePool(IMxDevicePoolListener _devicePoolListener)
        {
            mDevicePoolListener = _devicePoolListener;
            mDeviceMgrs = new Dictionary<String, MxDeviceManager>();
        }

        /// <summary>
        /// The finalizer runs dispose too, so an explicitly disposed pool goes through it again.
        /// </summary>
        ~MxDevicePool()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", new object[]
            {
                GetType().Name,
                MxUtils.getCallerName("Finalize")
            });
            dispose();
        }

        /// <summary>
        /// Removes managers through removeFromDeviceManagers, which drops only non-P2P devices, so
        /// P2P managers are still in the dictionary after dispose.
        /// </summary>
        public void dispose()
        {
            try
            {
                if (mDeviceMgrs != null && mDeviceMgrs.Count > 0) {
                    // ToList takes a copy because removeFromDeviceManagers removes entries from
                    // mDeviceMgrs, and changing a Dictionary while enumerating its Values would
                    // throw.
                    foreach (MxDeviceManager deviceManager in mDeviceMgrs.Values.ToList())
                    {
                        removeFromDeviceManagers(deviceManager);
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// addDeviceToPool catches its own exceptions, so one failing device does not stop the
        /// rest; this catch covers a null list.
        /// </summary>
        public void addDeviceListToPool(List<MxDeviceDBModel> deviceDBModelList, IMxDeviceLoginListener loginListener)
        {
            try
            {
                foreach (MxDeviceDBModel deviceDBModel in deviceDBModelList)
                {
                    addDeviceToPool(deviceDBModel, loginListener);
                }

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// An unknown UUID gets a new manager, built with the login listener, which is stored and
        /// asked for its configuration. A known UUID keeps its manager, which receives the new
        /// model and has its present status reported straight away.
        /// </summary>
        public void addDeviceToPool(MxDeviceDBModel deviceDBModel, IMxDeviceLoginListener loginListener)
        {
            try
            {
                MxDeviceManager deviceMgr = null;

                if (mDeviceMgrs.TryGetValue(deviceDBModel.mDeviceUUID, out deviceMgr)){

                    deviceMgr.updateDeviceModel(deviceDBModel);

                    // The connecting states and HOLD report nothing here.
                    switch (deviceMgr.mDeviceStatus)
                    {
                        case MxDeviceManager.DEVICE_STATUS.CONNECTING_CLOUD:
                            break;
                        case MxDeviceManager.DEVICE_STATUS.CONNECTING_DEVICE:
                            break;
                        case MxDeviceManager.DEVICE_STATUS.CONNECTING_RELAY:
                            break;
                        case MxDeviceManager.DEVICE_STATUS.HOLD:
                            break;
                        case MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE:
                            // Both branches send the same DEVICE_DISCONNECTED result to the pool
                            // listener's onDeviceLoginResult. They differ only in which callback
                            // carries it, chosen by the incoming model's connection mode.
                            if (deviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                            {
                                onDevicePollingLogin(false, deviceMgr, (int)MxError.DEVICE_DISCONNECTED, MxErrorCodeHelper.getSharedInstance().getErrorMsg(MxError.DEVICE_DISCONNECTED.ToString()));
                            }
                            else
                            {
                                onDeviceConfigResult(false, deviceMgr, (int)MxError.DEVICE_DISCONNECTED, MxErrorCodeHelper.getSharedInstance().getErrorMsg(MxError.DEVICE_DISCONNECTED.ToString()));
                            }
                            if(loginListener != null)
                            {
                                loginListener.onDeviceLoginResult(false, deviceMgr, (int)MxError.DEVICE_DISCONNECTED, MxErrorCodeHelper.getSharedInstance().getErrorMsg((MxError.DEVICE_DISCONNECTED.ToString())));
                            }
                            break;
                        // A connected device is reported as a success, with ERR_NONE and no
                        // message, to both listeners.
                        case MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE:
                            if (mDevicePoolListener != null)
                            {
                                mDevicePoolListener.onDeviceLoginResult(true, deviceMgr, (int)MxError.ERR_NONE, null);
                            }
                            if (loginListener != null)
                            {
                                loginListener.onDeviceLoginResult(true, deviceMgr, (int)MxError.ERR_NONE, null);
                            }
                            break;
                        // Any other status is reported like a disconnection and also logged.
                        default:
                            onDevicePollingLogin(false, deviceMgr, (int)MxError.DEVICE_DISCONNECTED, MxErrorCodeHelper.getSharedInstance().getErrorMsg(MxError.DEVICE_DISCONNECTED.ToString()));
                            if (loginListener != null)
                            {
                                loginListener.onDeviceLoginResult(false, deviceMgr, (int)MxError.DEVICE_DISCONNECTED, MxErrorCodeHelper.getSharedInstance().getErrorMsg((MxError.DEVICE_DISCONNECTED.ToString())));
                            }
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Default not define {0} - {1}", new object[]
                           {
                                GetType().Name,
                                MxUtils.getCallerName("addDeviceToPool")
                           });
                            break;

                    }

                }
                else
                {
                    deviceMgr = new MxDeviceManager(this, deviceDBModel, loginListener);
                    mDeviceMgrs.Add(deviceDBModel.mDeviceUUID, deviceMgr);
                    deviceMgr.getConfiguration();
                }
                
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Unlike addDeviceToPool, a known manager receives the new listener and is always
        /// restarted with startNonP2PDeviceConnection, whatever its status.
        /// </summary>
        public void addNonP2PDeviceToPool(MxDeviceDBModel deviceDBModel, IMxDeviceLoginListener listener)
        {
            try
            {
                MxDeviceManager deviceMgr = null;
                if (mDeviceMgrs.TryGetValue(deviceDBModel.mDeviceUUID, out deviceMgr))
                {
                    deviceMgr.mDeviceLoginListener = listener;
                    deviceMgr.updateDeviceModel(deviceDBModel);
                    deviceMgr.startNonP2PDeviceConnection();
                }
                else
                {
                    deviceMgr = new MxDeviceManager(this, deviceDBModel, listener);
                    mDeviceMgrs.Add(deviceDBModel.mDeviceUUID, deviceMgr);
                    deviceMgr.getConfiguration();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Starts a P2P connection for both new and known managers; unlike the other add paths, a
        /// new manager is not asked for its configuration here.
        /// </summary>
        public void addP2PDeviceToPool(MxDeviceDBModel deviceDBModel, IMxDeviceLoginListener listener)
        {
            try
            {
                MxDeviceManager deviceMgr = null;
                if (mDeviceMgrs.TryGetValue(deviceDBModel.mDeviceUUID, out deviceMgr))
                {
                    deviceMgr.mDeviceLoginListener = listener;
                    deviceMgr.updateDeviceModel(deviceDBModel);
                    deviceMgr.startP2PDeviceConnection(deviceDBModel, null);
                }
                else
                {
                    deviceMgr = new MxDeviceManager(this, deviceDBModel, listener);
                    mDeviceMgrs.Add(deviceDBModel.mDeviceUUID, deviceMgr);
                    deviceMgr.startP2PDeviceConnection(deviceDBModel, null);
                }               
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public MxDeviceManager getDeviceManager()
        {
            return null;
        }

        /// <summary>
        /// Removes the entry before disposing, so the manager leaves the dictionary even if Dispose
        /// throws. Unlike removeFromDeviceManagers, this applies to P2P devices too.
        /// </summary>
        public void removeDeviceFromDeviceMngr(MxDeviceManager deviceMgr)
        {
            try
            {
                mDeviceMgrs.Remove(deviceMgr.mDeviceUUID);
                if (deviceMgr != null)
                {
                    deviceMgr.Dispose();
                }
                deviceMgr = null;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Acts only on non-P2P devices and leaves P2P managers in place; dispose relies on this.
        /// </summary>
        private void removeFromDeviceManagers(MxDeviceManager deviceMgr)
        {
            try
            {
                if (deviceMgr.mDeviceDBModel.mConnectionMode != MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {

                    mDeviceMgrs.Remove(deviceMgr.mDeviceUUID);
                    if (deviceMgr != null)
                    {
                        deviceMgr.Dispose();
                    }
                    deviceMgr = null;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Passes the configuration result to the listener's onDeviceLoginResult, which is the same
        /// call onDevicePollingLogin makes.
        /// </summary>
        public void onDeviceConfigResult(bool isSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg)
        {
            try
            {
                if(mDevicePoolListener != null)
                {
                    mDevicePoolListener.onDeviceLoginResult(isSuccess, deviceMgr, errorCode, errorMsg);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void onDevicePollingLogin(bool isLoginSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg)
        {
            try
            {
                if (mDevicePoolListener != null)
                {
                    mDevicePoolListener.onDeviceLoginResult(isLoginSuccess, deviceMgr, errorCode, errorMsg);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }

        /// <summary>
        /// Forwards the failure without the message, then logs the UUID and code whether or not a
        /// listener is present.
        /// </summary>
        public void onDevicePollingFail(MxDeviceManager deviceMgr, int errorCode, string errorMsg)
        {
            try
            {
                if (mDevicePoolListener != null)
                {
                    mDevicePoolListener.onDevicePollfail(deviceMgr, errorCode);
                }
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "onPollingFailResult Device Id : {0} With Status : {1}", new object[]
                           {
                                deviceMgr.mDeviceUUID,
                                errorCode
                           });
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }

        /// <summary>
        /// Only the manager and the error code reach onDeviceLogout; the success flag and the
        /// message are not passed on.
        /// </summary>
        public void onDeviceLogoutResult(bool isLogoutSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg)
        {
            try
            {
                if (mDevicePoolListener != null)
                {
                     mDevicePoolListener.onDeviceLogout(deviceMgr, errorCode);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }

    }
}
