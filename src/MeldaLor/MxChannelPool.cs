/*
 * Keeps a fixed bank of channel managers (sixteen live ones built with indexes 0 to 15, and one
 * RPB one) and maps a list of requested channel views onto them slot by slot. Every method reads
 * MxApplication.mIsRPBManager to decide which bank it works on, so a manager is only reached
 * through the bank chosen by the flag at the time of the call. getDeviceFromassignChannelList
 * reorders the active bank so that a manager already bound to a requested channel moves into the
 * requested slot instead of a fresh manager being bound, and it returns the distinct devices
 * behind those channels. The other methods react to device events: they find the managers whose
 * channel model carries the device's UUID and then start, fail or unbind them. The owning device
 * pool is held only weakly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MeldaLor
{
    public class MxChannelPool
    {
        /// <summary>
        /// Weak, so the channel pool does not keep its device pool alive.
        /// </summary>
        private WeakReference _devicePool;
        /// <summary>
        /// Reads through the weak reference and yields null when nothing was set or the target has
        /// been collected. The setter always wraps the value, so assigning null stores a
        /// WeakReference whose Target is null rather than clearing the field.
        /// </summary>
        public MxDevicePool mDevicePool
        {
            get
            {
                if (_devicePool != null)
                {
                    return _devicePool.Target as MxDevicePool;
                }
                return null;
            }
            set
            {
                _devicePool = new WeakReference(value);
            }
        }

        /// <summary>
        /// Live managers. Their list order is the slot order used by
        /// getDeviceFromassignChannelList, where position i serves the i-th requested view. That
        /// method rearranges the list, so a manager's position need not match the byte index it was
        /// built with.
        /// </summary>
        public List<MxBaseChannelManager> mChannelManagerList;
        /// <summary>
        /// Used in place of mChannelManagerList whenever MxApplication.mIsRPBManager is set; it is
        /// built with a single entry.
        /// </summary>
        public List<MxBaseChannelManager> mRPBChannelManagerList;

        /// <summary>
        /// Builds both banks before storing the device pool. The store sits outside the try, so the
        /// pool link is set even when building a manager throws; in that case the lists may be only
        /// partly filled and the error is only logged.
        /// </summary>
        public MxChannelPool( MxDevicePool devicePool)
        {
            try
            {
                mChannelManagerList = new List<MxBaseChannelManager>();
                for (int i = 0; i < 16; i++)
                {
                    // Each live manager receives this pool and its index as a byte.
                    MxChannelManager channelManager = new MxChannelManager(this, (byte)i);
                    mChannelManagerList.Add(channelManager);
                }

                mRPBChannelManagerList = new List<MxBaseChannelManager>();
                for (int i = 0; i < 1; i++)
                {
                    MxRPBChannelManager channelManager = new MxRPBChannelManager(this);
                    mRPBChannelManagerList.Add(channelManager);
                }
                
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            this.mDevicePool = devicePool;
        }

        /// <summary>
        /// The finalizer runs dispose too, so a pool that was already disposed explicitly goes
        /// through dispose a second time.
        /// </summary>
        ~MxChannelPool()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", new object[]
            {
                GetType().Name,
                MxUtils.getCallerName("Finalize")
            });
            dispose();
        }

        /// <summary>
        /// Disposes and drops the live managers and releases the device pool link. Once
        /// mChannelManagerList is null, a later call throws at the foreach, and the exception is
        /// only logged.
        /// </summary>
        public void dispose()
        {
            try
            {
                foreach (MxBaseChannelManager channelManager in mChannelManagerList)
                {
                    channelManager.dispose();
                }
                mChannelManagerList.Clear();
                mChannelManagerList = null;
                _devicePool = null;
                // Assigning through the property after nulling the field leaves a WeakReference
                // with a null target, which the getter also reports as null.
                mDevicePool = null;
                
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Walks the requested views in order and gives view i to the manager at position i of the
        /// active bank. It returns each distinct device, by UUID, behind the views that carry a
        /// channel model. Position i indexes the bank directly, so the request list cannot be
        /// longer than the bank (16 live, 1 RPB). Any exception ends the walk, and the devices
        /// gathered up to that point are returned.
        /// </summary>
        public List<MxDeviceDBModel> getDeviceFromassignChannelList(List<MxChannelVideoPlayerModel> channelVideoPlayerModelList)
        {
            List<MxDeviceDBModel> tempMxDeviceList = new List<MxDeviceDBModel>();

            try
            {
                {

                for (int i = 0; i < channelVideoPlayerModelList.Count; i++)
                {
                    MxChannelVideoPlayerModel currentChannelVideoModel = channelVideoPlayerModelList[i];
                    // Fills in a missing device reference from the application's device list by
                    // UUID; it stays null when no device matches.
                    if (currentChannelVideoModel.mChannelDBModel != null && currentChannelVideoModel.mChannelDBModel.mDeviceRefObj == null)
                    {
                        currentChannelVideoModel.mChannelDBModel.mDeviceRefObj = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(currentChannelVideoModel.mChannelDBModel.mDeviceUUID));
                    }
                    MxBaseChannelManager channelManager = null;
                    // The manager currently at slot i is the default target for this view.
                    if (MxApplication.mIsRPBManager)
                    {
                        channelManager = mRPBChannelManagerList[i];
                    }
                    else
                    {
                        channelManager = mChannelManagerList[i];
                    }

                    if (currentChannelVideoModel.mChannelDBModel != null)
                    {
                        // The first device is added without a lookup. Later ones are added only
                        // when no device with the same UUID is in the result yet, so a device
                        // appears once however many of its channels are requested.
                        if (!tempMxDeviceList.Any())
                        {
                            tempMxDeviceList.Add(currentChannelVideoModel.mChannelDBModel.mDeviceRefObj);
                        }
                        else
                        {
                            if (tempMxDeviceList.Find(obj => obj.mDeviceUUID.Equals(currentChannelVideoModel.mChannelDBModel.mDeviceUUID)) == null)
                            {
                                tempMxDeviceList.Add(currentChannelVideoModel.mChannelDBModel.mDeviceRefObj);
                            }
                        }
                    }
                    else
                    {
                        // A view without a channel model goes straight to the slot manager and
                        // skips the search for a reusable manager.
                        channelManager.assignChannelVideoPlayer(currentChannelVideoModel, true);
                        continue;
                    }

                    // Looks for a manager already bound to the same channel ID on the same device
                    // UUID; the first match wins.
                    int sourceIndex = -1;
                    for (int j = 0; j < (MxApplication.mIsRPBManager ? mRPBChannelManagerList.Count : mChannelManagerList.Count); j++)
                    {
                        MxBaseChannelManager channelMgr = null;
                        if (MxApplication.mIsRPBManager)
                        {
                            channelMgr = mRPBChannelManagerList[j];
                        }
                        else
                        {
                            channelMgr = mChannelManagerList[j];
                        }
                        MxChannelDBModel channelModel = channelMgr.mChannelModel;
                        if (channelModel != null && channelModel.mChannelID == currentChannelVideoModel.mChannelDBModel.mChannelID
                            && channelModel.mDeviceUUID == currentChannelVideoModel.mChannelDBModel.mDeviceUUID)
                        {
                            sourceIndex = j;
                            break;
                        }
                    }
                    // When a match is found, that existing manager is moved into slot i instead of
                    // binding the view to the manager currently sitting there.
                    if (sourceIndex != -1)
                    {
                        // Both the slot's current manager and the matched one lose their player
                        // before the move.
                        channelManager.mVideoPlayer = null;

                        if (MxApplication.mIsRPBManager)
                        {
                            channelManager = mRPBChannelManagerList[sourceIndex];
                        }
                        else
                        {
                            channelManager = mChannelManagerList[sourceIndex];
                        }
                            
                        channelManager.mVideoPlayer = null;
                        // RemoveAt followed by Insert shifts the managers in between by one. For
                        // example, with [A,B,C,D], i = 1 and the match at 3, the bank becomes
                        // [A,D,B,C]; with i = 2 and the match at 0, it becomes [B,C,A,D].
                        if (MxApplication.mIsRPBManager)
                        {
                            mRPBChannelManagerList.RemoveAt(sourceIndex);
                            mRPBChannelManagerList.Insert(i, channelManager);
                        }
                        else
                        {
                            mChannelManagerList.RemoveAt(sourceIndex);
                            mChannelManagerList.Insert(i, channelManager);
                        }
                            
                        // The reused manager is assigned with false, whereas a slot manager taking
                        // a new view is assigned with true.
                        channelManager.assignChannelVideoPlayer(currentChannelVideoModel, false);
                        if (channelManager != null && channelManager.mVideoPlayer != null && !MxApplication.mIsRPBManager)
                        {
                            channelManager.mVideoPlayer.updateAudioRecordBtn();
                        }
                        // For the selected view, paused audio is resumed and the application's
                        // audio player is pointed at this manager. That path goes through the
                        // device pool's listener cast to MxPoolManager, so it needs the device
                        // pool to still be alive.
                        if (currentChannelVideoModel.mVideoPlayer != null && currentChannelVideoModel.mVideoPlayer.isVideoPlayerSelected())
                        {
                            if (channelManager.getAudioState() == MxConstants.Audio_state_e.PAUSE)
                            {
                                channelManager.setAudioState(MxConstants.Audio_state_e.PLAY);
                            }
                            // GetType() matches only the exact MxChannelManager type, which picks
                            // the setAudioChannel overload for that type; any other manager type
                            // uses the base-typed overload.
                            if (channelManager.GetType() == typeof(MxChannelManager))
                            {
                                ((MxPoolManager)mDevicePool.mDevicePoolListener).mApplication.mAudioPlayer.setAudioChannel((MxChannelManager)channelManager);
                            }
                            else
                            {
                                ((MxPoolManager)mDevicePool.mDevicePoolListener).mApplication.mAudioPlayer.setAudioChannel(channelManager);
                            }
                        }
                    }
                    else
                    {
                        channelManager.assignChannelVideoPlayer(currentChannelVideoModel, true);
                    }
                }

                // Positions past the request count get an empty view model. For example, 4
                // requests in live mode release slots 4 to 15.
                List<MxBaseChannelManager> _channelManagerList = null;
                if (MxApplication.mIsRPBManager)
                {
                    _channelManagerList = mRPBChannelManagerList;
                }
                else
                {
                    _channelManagerList = mChannelManagerList;
                }

                if (_channelManagerList != null && _channelManagerList.Count > 0)
                {
                    for (int i = channelVideoPlayerModelList.Count; i < _channelManagerList.Count; i++)
                    {
                        MxBaseChannelManager baseChannelManager = _channelManagerList[i];
                        MxChannelVideoPlayerModel channelVideoPlayerModel = new MxChannelVideoPlayerModel(null, null);
                        baseChannelManager.assignChannelVideoPlayer(channelVideoPlayerModel, true);
                    }
                }

                // In RPB mode the live bank is released as well, except managers whose player
                // reports SURFACE_STATUS_VIDEO_STOP; a manager with no player is always reset.
                if (MxApplication.mIsRPBManager)
                {
                    for (int i = 0; i < mChannelManagerList.Count; i++)
                    {
                        MxBaseChannelManager baseChannelManager = mChannelManagerList[i];
                        if (baseChannelManager.mVideoPlayer == null || baseChannelManager.mVideoPlayer.getPlayerStatus() != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_STOP)
                        {
                            MxChannelVideoPlayerModel channelVideoPlayerModel = new MxChannelVideoPlayerModel(null, null);
                            baseChannelManager.assignChannelVideoPlayer(channelVideoPlayerModel, true);
                        }
                    }
                }

                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return tempMxDeviceList;
        }

        /// <summary>
        /// For each non-null channel model, stops and unbinds the first manager in the active bank
        /// with the same channel ID. The device UUID is not compared, and a model with no bound
        /// manager is skipped. The managers stay in their bank for later reuse.
        /// </summary>
        public void removeChannelList(List<MxChannelDBModel> channelModelList)
        {            
            try
            {
                foreach (MxChannelDBModel channelModel in channelModelList)
                {
                    if (channelModel != null)
                    {
                        // RPB managers stop their stream task, while live managers call
                        // stopLiveStream with false; both then drop their channel model and
                        // player.
                        if (MxApplication.mIsRPBManager)
                        {
                            MxRPBChannelManager channelManager = (MxRPBChannelManager)mRPBChannelManagerList.Find(l => l.mChannelModel != null && l.mChannelModel.mChannelID == channelModel.mChannelID);
                            if (channelManager != null)
                            {
                                channelManager.stopStreamTask();
                                channelManager.mChannelModel = null;
                                channelManager.mVideoPlayer = null;
                            }
                        }
                        else
                        {
                            MxChannelManager channelManager = (MxChannelManager)mChannelManagerList.Find(l => l.mChannelModel != null && l.mChannelModel.mChannelID == channelModel.mChannelID);
                            if (channelManager != null)
                            {
                                channelManager.stopLiveStream(false);
                                channelManager.mChannelModel = null;
                                channelManager.mVideoPlayer = null;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Attaches the device's model to every manager in the active bank whose channel carries
        /// this device's UUID. RPB managers then request a play stream ID. Live managers start the
        /// sub stream only when they have a player that is not stopped.
        /// </summary>
        public void startChannelForDevice(MxDeviceManager deviceMgr)
        {
            try
            {
                // Loads the device model from the application's list by UUID when the device
                // manager has none, so that the channel models below receive a device reference.
                if (deviceMgr.mDeviceDBModel == null)
                {
                    MxDeviceDBModel deviceDBModel = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(deviceMgr.mDeviceUUID));
                    deviceMgr.updateDeviceModel(deviceDBModel);
                }
                List<MxBaseChannelManager> _channelManagerList = null;
                if (MxApplication.mIsRPBManager)
                {
                    _channelManagerList = mRPBChannelManagerList;
                }
                else
                {
                    _channelManagerList = mChannelManagerList;
                }
                List<MxBaseChannelManager> channelManagerList = _channelManagerList.FindAll(rpbChannelManager => rpbChannelManager.mChannelModel != null && rpbChannelManager.mChannelModel.mDeviceUUID == deviceMgr.mDeviceUUID);
                foreach (MxBaseChannelManager channelManager in channelManagerList)
                {
                    if(MxApplication.mIsRPBManager)
                    {
                        MxRPBChannelManager rpbChannelManager = (MxRPBChannelManager)channelManager;
                        rpbChannelManager.mChannelModel.mDeviceRefObj = deviceMgr.mDeviceDBModel;
                        rpbChannelManager.getPlayStreamID();
                    }
                    else
                    {
                        MxChannelManager _channelManager = (MxChannelManager)channelManager;
                        _channelManager.mChannelModel.mDeviceRefObj = deviceMgr.mDeviceDBModel;
                        if (_channelManager.mVideoPlayer != null && _channelManager.mVideoPlayer.getPlayerStatus() != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_STOP)
                        {
                            _channelManager.startLiveStream(ChannelStream.SUB_STREAM);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Puts the error code on every manager in the active bank that is bound to the failed
        /// device.
        /// </summary>
        public void deviceLoginFailed(MxDeviceManager deviceMgr, int errorCode, bool shouldCloseP2PTask = false)
        {
            try
            {
                if (deviceMgr.mDeviceDBModel == null)
                {
                    MxDeviceDBModel deviceDBModel = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(deviceMgr.mDeviceUUID));
                    deviceMgr.updateDeviceModel(deviceDBModel);
                }

                if (MxApplication.mIsRPBManager)
                {
                    List<MxBaseChannelManager> channelManagerList = mRPBChannelManagerList.FindAll(channelManager => channelManager.mChannelModel != null && channelManager.mChannelModel.mDeviceUUID == deviceMgr.mDeviceUUID);
                    foreach (MxBaseChannelManager channelManager in channelManagerList)
                    {
                        MxRPBChannelManager rpbChannelManager = (MxRPBChannelManager)channelManager;
                        rpbChannelManager.stopStreamTask();
                        rpbChannelManager.mChannelModel.mDeviceRefObj = deviceMgr.mDeviceDBModel;
                        rpbChannelManager.setError((int)errorCode, false);
                    }
                }
                else
                {
                    List<MxBaseChannelManager> channelManagerList = mChannelManagerList.FindAll(channelManager => channelManager.mChannelModel != null && channelManager.mChannelModel.mDeviceUUID == deviceMgr.mDeviceUUID);
                    foreach (MxBaseChannelManager _channelManager in channelManagerList)
                    {
                        MxChannelManager channelManager = (MxChannelManager)_channelManager;
                        // Every matched live manager is flagged as poll-failed, in both branches
                        // below.
                        channelManager.mIsPollFailed = true;
                        // For a P2P device already in DISCONNECTED_DEVICE state, only the error is
                        // set. Otherwise the live stream is stopped with shouldCloseP2PTask, and
                        // the device reference is refreshed before the error is set.
                        if (deviceMgr.mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P
                            && deviceMgr.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE)
                        {
                            channelManager.setError((int)errorCode, false);
                        }
                        else
                        {
                            channelManager.stopLiveStream(shouldCloseP2PTask);
                            channelManager.mChannelModel.mDeviceRefObj = deviceMgr.mDeviceDBModel;
                            channelManager.setError((int)errorCode, false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Unbinds live-bank managers tied to the device's UUID by clearing their channel model and
        /// player. It does not stop any stream and ignores the RPB flag.
        /// </summary>
        public void removeChannelsForChannelManager(MxDeviceManager deviceMgr)
        {
            try
            {
                    List<MxBaseChannelManager> channelManagerList = mChannelManagerList.FindAll(channelManager => channelManager.mChannelModel != null && channelManager.mChannelModel.mDeviceUUID == deviceMgr.mDeviceUUID);
                    foreach (MxBaseChannelManager channelManager in channelManagerList)
                    {
                        if (channelManager != null)
                        {
                            channelManager.mChannelModel = null;
                            channelManager.mVideoPlayer = null;
                        }
                    }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
