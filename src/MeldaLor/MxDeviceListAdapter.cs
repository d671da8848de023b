/*
 * Loads the application's monitoring-enabled devices, turns them into header/child data for a
 * grouped device-and-channel list, records the user's channel picks, and on "start live view"
 * copies those picks into the application's shared selection slots. getDeviceConfigList fills
 * mDeviceList, which preparedData later reads; channelDidSelect stores the selection that
 * startLiveViewBtnAction consumes and then clears. Two-way audio state from
 * mApplication.mTwoWayAudioMgr decides which selected channels are tagged with a two-way mode. The
 * listener is held through a WeakReference, and most methods catch and log exceptions instead of
 * passing them on.
 */
#region NameSpaces

using Newtonsoft.Json;
using DorriTor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static MeldaLor.MxConstants;

#endregion NameSpaces

namespace MeldaLor
{
    public class MxDeviceListAdapter : MxBaseAdapter
    {
        #region Fields

        /// <summary>
        /// Set by getDeviceConfigList; null until that call succeeds, in which case preparedData
        /// returns null.
        /// </summary>
        private List<MxDeviceDBModel> mDeviceList;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Holds the dictionary passed to the dictionary overload of channelDidSelect by reference,
        /// so dispose clearing it also empties the caller's dictionary.
        /// </summary>
        public Dictionary<MxDeviceDBModel, List<MxChannelDBModel>> mUserSelectedDeviceChannelDict { get; set; }

        private WeakReference _listener;

        /// <summary>
        /// Returns null once the listener has been garbage-collected or set to null, because only a
        /// weak reference is kept.
        /// </summary>
        public IMxDeviceListAdpter mListener
        {
            get
            {
                if (this._listener != null)
                {
                    return this._listener.Target as IMxDeviceListAdpter;
                }

                return null;
            }
            // A null value still produces a WeakReference, whose Target is then null, so the
            // getter returns null; dispose relies on this.
            set { this._listener = new WeakReference((IMxDeviceListAdpter)value); }
        }

        #endregion Properties

        #region Variables

        public readonly string mTitle = "Devices";

        #endregion Variables

        #region Constructor

        public MxDeviceListAdapter(IMxDeviceListAdpter deviceListAdapter, MxApplication _app, WeakReference homeAdapterListerner) : base(deviceListAdapter, _app)
        {
            try
            {
                this.mListener = deviceListAdapter;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        #endregion Constructor

        #region IDLL_DeviceList_SDKListener_Methods

        /// <summary>
        /// Any exception is logged and mDeviceList keeps its previous value.
        /// </summary>
        public void getDeviceConfigList()
        {
            try
            {
                // Blocks the calling thread for 200 ms before the list is fetched.
                Task.Delay(200).Wait();
                mDeviceList = mApplication.getMonitoringEnabledDeviceList();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Returns the stored selection list itself, not a copy, and returns null if
        /// channelDidSelect was never called or dispose has run.
        /// </summary>
        public List<MxChannelDBModel> addMyViewChannelList()
        {
            List<MxChannelDBModel> listChannelDBModel = new List<MxChannelDBModel>();
            try
            {
                listChannelDBModel = mSelectedChannelList;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
            return listChannelDBModel;
        }

        /// <summary>
        /// Makes this adapter the application's current adapter.
        /// </summary>
        public void updateCurrentAdapter()
        {
            mApplication.mCurrentAdapter = this;
        }

        #endregion IDLL_DeviceList_SDKListener_Methods

        #region Public_Methods

        /// <summary>
        /// Returns null when there are no devices; otherwise a dictionary with "Header" (the
        /// devices in order) and "Child" (each device mapped to its channels with monitoring
        /// rights). Example: devices A and B, where A has three channels and two have rights, give
        /// Header [A, B] and Child {A: those two channels, B: B's channels with rights}.
        /// </summary>
        public Dictionary<object, object> preparedData()
        {
            Dictionary<object, object> listPreData = null;
            List<MxDeviceDBModel> tempDeviceList = new List<MxDeviceDBModel>();
            try
            {
                if (mDeviceList != null)
                {
                    // Copies into a local list so that replacing mDeviceList during the loop does
                    // not affect this pass.
                    tempDeviceList.AddRange(mDeviceList);
                }

                if (tempDeviceList == null || tempDeviceList.Count == 0)
                {
                    return listPreData;
                }

                // Created before the loop, so if a device appears twice (Add throws) or has a null
                // channel list, the caught exception leaves an empty dictionary to be returned
                // rather than null.
                listPreData = new Dictionary<object, object>();
                List<MxDeviceDBModel> listHeader = new List<MxDeviceDBModel>();
                Dictionary<object, object> dictChild = new Dictionary<object, object>();
                foreach (MxDeviceDBModel deviceDBModel in tempDeviceList)
                {
                    listHeader.Add(deviceDBModel);
                    dictChild.Add(deviceDBModel, deviceDBModel.mChannelList.FindAll(arg => arg.mHasMonitoringRights).ToList());
                }
                listPreData.Add("Header", listHeader);
                listPreData.Add("Child", dictChild);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return listPreData;
        }

        public void callGetConfiguration()
        {
        }

        public void channelDidSelect(Dictionary<MxDeviceDBModel, List<MxChannelDBModel>> deviceANDChannel, int selectionCount)
        {
            try
            {
                // Keeps a reference to the caller's dictionary; the count is passed on to the
                // listener unchanged on the UI thread.
                mUserSelectedDeviceChannelDict = deviceANDChannel;
                MxUtils.runOnMainUIThread(() =>
                {
                    mListener.updateSelectionCount(selectionCount);
                }, false);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// The latest list from channelDidSelect; startLiveViewBtnAction empties it after use, and
        /// dispose sets it to null.
        /// </summary>
        private List<MxChannelDBModel> mSelectedChannelList { get; set; }

        public void channelDidSelect(List<MxChannelDBModel> selectedChannels, int selectionCount)
        {
            try
            {
                mSelectedChannelList = selectedChannels;
                MxUtils.runOnMainUIThread(() =>
                {
                    mListener.updateSelectionCount(selectionCount);
                }, false);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        public void stopDevicePolling()
        {
        }

        /// <summary>
        /// Only refreshes the application's selection; the local mSelectedChannelList is left as it
        /// is.
        /// </summary>
        public void undoSelection()
        {
            try
            {
                mApplication.updateSelectedChannelList();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// With a local selection and a non-empty device list, it rebuilds
        /// mApplication.mSelectedChannelList from the selection. Otherwise, if live mode is already
        /// active, it resets that list to empty slots. In both cases it then clears favourite info,
        /// notifies the listener, marks the camera started and sets every live player to the
        /// watermark status.
        /// </summary>
        public void startLiveViewBtnAction()
        {
            try
            {
                if (mSelectedChannelList != null && mSelectedChannelList.Count > 0 && mApplication.mDeviceList != null && mApplication.mDeviceList.Count > 0)
                {
                    mApplication.setCurrentViewMode(ViewMode_e.ViewMode_LIVE);
                    List<MxChannelDBModel> listSelectedChannelModel = new List<MxChannelDBModel>(mApplication.mSelectedChannelList.Count);
                    MxTwoWayCommModel mCurrentModel = null;
                    if (mApplication != null && mApplication.mTwoWayAudioMgr != null)
                    {
                        mCurrentModel = mApplication.mTwoWayAudioMgr.getCurrentModel();
                    }

                    // When a two-way session exists, every channel of every device is first reset
                    // to no two-way mode, so only matching selected channels are tagged below.
                    // FindAll is used only for its side effect; its result is discarded.
                    if (mCurrentModel != null && mApplication.mDeviceList != null && mApplication.mDeviceList.Count > 0)
                    {
                        foreach (MxDeviceDBModel deviceDBModel in mApplication.mDeviceList)
                        {
                            if (deviceDBModel.mChannelList != null && deviceDBModel.mChannelList.Count > 0)
                            {
                                deviceDBModel.mChannelList.FindAll(channelDBLocalModel =>
                                {
                                    if (channelDBLocalModel != null)
                                    {
                                        channelDBLocalModel.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                                    }

                                    return true;
                                });
                            }
                        }
                    }

                    // Loops over the application's slot count, not the local list. Example: 4
                    // slots and 2 local picks give [c0, c1, null, null]. Picks beyond the slot
                    // count are dropped.
                    for (int index = 0; index < mApplication.mSelectedChannelList.Count; index++)
                    {
                        if (mSelectedChannelList.Count <= index)
                        {
                            listSelectedChannelModel.Add(null);
                            continue;
                        }

                        MxChannelDBModel channelDBModel = mSelectedChannelList[index];
                        if (channelDBModel != null)
                        {
                            channelDBModel.mIsAudioOn = false;
                            if (mCurrentModel != null)
                            {
                                // Device mode tags every selected channel of the session's device;
                                // channel mode needs both the device UUID and the channel ID to
                                // match.
                                if (mCurrentModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE)
                                {
                                    if (channelDBModel.mDeviceUUID.Equals(mCurrentModel.mDeviceModel.mDeviceUUID))
                                    {
                                        channelDBModel.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE;
                                    }
                                }
                                else if (mCurrentModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE)
                                {
                                    if (channelDBModel.mDeviceUUID.Equals(mCurrentModel.mDeviceModel.mDeviceUUID) && channelDBModel.mChannelID.Equals(mCurrentModel.mChannelModel.mChannelID))
                                    {
                                        channelDBModel.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE;
                                    }
                                }
                            }
                        }

                        // A channel without an ID becomes an empty slot, though its audio and
                        // two-way flags were already changed above.
                        if (channelDBModel != null && channelDBModel.mChannelID != null)
                        {
                            listSelectedChannelModel.Add(channelDBModel);
                        }
                        else
                        {
                            listSelectedChannelModel.Add(null);
                        }
                    }
                    // Empties the list object passed to channelDidSelect, since it is held by
                    // reference; the count reported below is therefore 0 after this branch.
                    mSelectedChannelList.Clear();
                    mApplication.mSelectedChannelList = listSelectedChannelModel;
                    
                }
                else
                {
                    // With no usable selection, live mode is reset to MAX_CHANNEL_SUPPORTED empty
                    // slots after clearing two-way mode. The exact type check skips subclasses of
                    // MxChannelDBModel.
                    if (mApplication.mCurrViewMode == ViewMode_e.ViewMode_LIVE)
                    {
                        mApplication.mSelectedChannelList.FindAll(channelModel =>
                        {
                            if (channelModel != null && channelModel.GetType() == typeof(MxChannelDBModel))
                            {
                                channelModel.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                            }

                            return true;
                        });

                        mApplication.mSelectedChannelList.Clear();
                        mApplication.mSelectedChannelList.AddRange(Enumerable.Repeat<MxChannelDBModel>(null, MxConstants.MAX_CHANNEL_SUPPORTED));
                    }
                }

                // Live mode here means either the branch above just set it or it was already on;
                // either way the favourite view is no longer current.
                if (mApplication.mCurrViewMode == ViewMode_e.ViewMode_LIVE)
                {
                    mApplication.mFavouriteViewId = string.Empty;
                    mApplication.mFavouriteViewName = string.Empty;
                }
                MxUtils.runOnMainUIThread(() =>
                {
                    mListener.updateSelectionCount(mSelectedChannelList.Count);
                }, false);
                // These steps run even when neither branch above changed the selection.
                startLiveViewOperation();
                mApplication.mHasCameraStarted = true;
                foreach (DorriTor.MxLivePlayer player in mApplication.mListLivePlayer)
                {
                    ((IMxVideoPlayer)player).setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK);
                }
                if (mListener != null)
                {
                    mListener.startLiveViewFinished();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Clears the shared dictionary before dropping it, so holders of the same dictionary also
        /// see it empty.
        /// </summary>
        public override void dispose()
        {
            try
            {
                this.mListener = null;
                this.mDeviceList = null;
                mSelectedChannelList = null;
                if (mUserSelectedDeviceChannelDict != null)
                {
                    mUserSelectedDeviceChannelDict.Clear();
                }
                mUserSelectedDeviceChannelDict = null;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        #endregion Public_Methods

        #region Private_methods

        /// <summary>
        /// Only logs how many slots the application's selection list holds; it starts nothing
        /// itself.
        /// </summary>
        private void startLiveViewOperation()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1} : {2}", this.GetType(), MxUtils.getCallerName("startLiveViewOperation"), " User selected Channel count : " + mApplication.mSelectedChannelList.Count);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        #endregion Private_methods
    }


}
