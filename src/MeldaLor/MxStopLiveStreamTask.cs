/*
 * Sends a stop-live-stream command for a camera channel through MxBaseTask and reports the result
 * to a listener. Both the listener and the channel model are held only through weak references.
 * Before the base constructor runs, resolveDeviceRef fills in a missing device reference by
 * matching the channel's device UUID against the application's device list, and stopLiveStreamTask
 * repeats that lookup on every call. For P2P-connected devices the command is sent encrypted,
 * optionally with idTobeRemoved placed before this task's unique ID. taskResult reports any
 * non-empty reply as a success without parsing it.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using static MeldaLor.MxConstants;

namespace MeldaLor
{
    public class MxStopLiveStreamTask : MxBaseTask
    {
        private WeakReference mWeakRef = null;
        /// <summary>
        /// Backs the listener property, while mWeakRef backs the channel property; both getters
        /// yield null once cleared or collected.
        /// </summary>
        private WeakReference mWeakRefListr = null;
        private MxChannelDBModel mChnlDbModel
        {
            get
            {
                if (mWeakRef != null)
                {
                    return mWeakRef.Target as MxChannelDBModel;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                mWeakRef = new WeakReference(value);
            }
        }
        private IMxStopLiveStreamTaskListner mStopLiveStreamTaskListener
        {
            get
            {
                if (mWeakRefListr != null)
                {
                    return mWeakRefListr.Target as IMxStopLiveStreamTaskListner;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                mWeakRefListr = new WeakReference(value);
            }
        }

        /// <summary>
        /// Fills in mDeviceRefObj in place on the caller's channel object, so the lookup result
        /// outlives this task. List.Find leaves it null when no device has the same UUID.
        /// </summary>
        private static MxChannelDBModel resolveDeviceRef(MxChannelDBModel chnlDbModel)
        {
            if (chnlDbModel.mDeviceRefObj == null)
            {
                chnlDbModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(chnlDbModel.mDeviceUUID));
            }
            return chnlDbModel;
        }

        /// <summary>
        /// C# evaluates base-call arguments left to right, so the second argument already sees the
        /// device resolved by the first. If no device matched, the null dereference throws before
        /// the try block below and escapes the constructor.
        /// </summary>
        public MxStopLiveStreamTask(MxChannelDBModel chnlDbModel,IMxStopLiveStreamTaskListner listner) : base(resolveDeviceRef(chnlDbModel).mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            try
            {
                this.mChnlDbModel = chnlDbModel;
                this.mDeviceDBModel = this.mChnlDbModel.mDeviceRefObj;
                this.mStopLiveStreamTaskListener = listner;

                if (this.mDeviceDBModel != null)
                {
                    if ((byte)this.mDeviceDBModel.mP2PConnectionMode == (byte)MxP2PConnectionMode_e.MX_P2P_CONN_MODE_UDP)
                    {
                        // The absolute value of the hash code goes in as the last argument.
                        // Math.Abs throws OverflowException for int.MinValue, which the catch
                        // logs.
                        this.setP2PVariables(MxUDPConnMsgType.P2P_Control, -1, -1, false, Math.Abs(GetHashCode()));
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Only logs; unlike Dispose, it clears no references.
        /// </summary>
        ~MxStopLiveStreamTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MxUtils.getCallerName("Finalize"));
        }
        public override void Dispose()
        {
            try
            {
                mWeakRef = null;
                mChnlDbModel = null;
                mWeakRefListr = null;
                mStopLiveStreamTaskListener = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        public void stopLiveStreamTask(byte streamType, int idTobeRemoved = -1)
        {
            try
            {
                if (this.mChnlDbModel != null)
                {
                    // The null check only logs. The lookup below replaces the device reference on
                    // every call, and a failed lookup sets it to null just before the command is
                    // built from the channel model.
                    if (this.mChnlDbModel.mDeviceRefObj == null)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Device Ref obj found Null stopLiveStreamTask");
                    }

                    this.mChnlDbModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChnlDbModel.mDeviceUUID));

                    var customDict = new Dictionary<CMD_DICT_PARAM_e, string>();
                    // The stream type is sent as decimal text, so a streamType of 2 becomes "2".
                    customDict.Add(CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE, streamType.ToString());

                    string stopStreamCommand = MxCommandBuilder.getChannelCommand(MxCommandBuilder.MxChannelCommand.STOP_LIVE_STREAM, this.mChnlDbModel, customDict);

                    bool isEncryptionNeeded = false;
                    List<int> customID = null;
                    // mDeviceDBModel was fixed at construction and is not refreshed by the lookup
                    // above, so the encryption choice follows the device seen at that time.
                    if (mDeviceDBModel != null)
                    {
                        if (this.mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                        {
                            isEncryptionNeeded = true;
                            // With the default idTobeRemoved of -1, no custom IDs are sent even in
                            // P2P mode. With an id of 7, the list is {7, getUniqueId()}, in that
                            // order.
                            if (idTobeRemoved != -1)
                            {
                                customID = new List<int>() { idTobeRemoved, getUniqueId()};
                            }
                        }
                    }

                    this.startTaskWithCommand(stopStreamCommand, (int)MxError.MxTCPTaskResult.TASK_RESULT_STOP_LIVE_STREAM, isEncryptionNeeded, customID);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                base.taskResult(error, baseTask, recBytes);

                if (error == MxError.ERR_NONE) //Response received Successfully
                {
                    // The reply body is never parsed. Any non-empty reply counts as success with a
                    // null message, and an empty or null one keeps ERR_NONE but carries "parsing
                    // Fail".
                    if(recBytes != null  && recBytes.Length > 0)
                    {
                        if (this.mStopLiveStreamTaskListener != null)
                        {
                            this.mStopLiveStreamTaskListener.stopLiveStreamResult(this, this.mChnlDbModel, error, null);
                        }
                    }
                    else
                    {
                        if (this.mStopLiveStreamTaskListener != null)
                        {
                            this.mStopLiveStreamTaskListener.stopLiveStreamResult(this, this.mChnlDbModel, error, "parsing Fail");
                        }
                    }
                }
                else
                {
                    if (this.mStopLiveStreamTaskListener != null)
                    {
                        // A transport error is passed through unchanged with a null message.
                        this.mStopLiveStreamTaskListener.stopLiveStreamResult(this, this.mChnlDbModel, error, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
