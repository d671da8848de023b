/*
 * Requests the mobile number stored for a camera channel's device and hands the parsed number to a
 * listener. The channel model and listener are held only through weak references. The constructor
 * also sets the P2P variables when the device's P2P mode is UDP. startGetMobileNoTask builds the
 * command, and for P2P-connected devices it asks for encryption with this task's unique ID. When
 * taskResult is invoked with the reply, it decodes the reply, checks its header and takes the
 * number from the fourth token between field separators. Dispose clears both references before the
 * base cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using static MeldaLor.MxConstants;

namespace MeldaLor
{
    public class MxGetMobileNoTask : MxBaseTask
    {
        private WeakReference mWeakRef = null;
        /// <summary>
        /// Backs the listener property below, while mWeakRef backs the channel property; both
        /// getters yield null once cleared or collected.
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
        private IMxGetMobileNoTaskListner mMobileNoTaskListener
        {
            get
            {
                if (mWeakRefListr != null)
                {
                    return mWeakRefListr.Target as IMxGetMobileNoTaskListner;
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
        public MxGetMobileNoTask(MxChannelDBModel chnlDbModel,IMxGetMobileNoTaskListner listner) : base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            // The base-call arguments dereference chnlDbModel.mDeviceRefObj before this try block,
            // so a null there escapes the constructor rather than being logged.
            try
            {
                this.mChnlDbModel = chnlDbModel;
                this.mDeviceDBModel = this.mChnlDbModel.mDeviceRefObj;
                this.mMobileNoTaskListener = listner;
                if (this.mDeviceDBModel != null)
                {
                    // Both sides are cast to byte, so the device's mode value and the enum member
                    // compare as raw numbers.
                    if ((byte)this.mDeviceDBModel.mP2PConnectionMode == (byte)MxP2PConnectionMode_e.MX_P2P_CONN_MODE_UDP)
                    {
                        // The absolute value of the hash code goes in as the last argument. For a
                        // hash of int.MinValue, Math.Abs throws OverflowException, which the catch
                        // below logs, leaving the P2P variables unset.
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
        /// The finalizer does no cleanup; references are dropped only by an explicit Dispose.
        /// </summary>
        ~MxGetMobileNoTask()
        {
             
        }

        public override void Dispose()
        {
            try
            {
                mWeakRef = null;
                mChnlDbModel = null;
                mWeakRefListr = null;
                mMobileNoTaskListener = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        public void startGetMobileNoTask()
        {
            try
            {
                if (this.mChnlDbModel != null)
                {
                    // The GET_MOBILE_NO command is built with no custom parameter dictionary.
                    string getMobileNoCmd = MxCommandBuilder.getChannelCommand(MxCommandBuilder.MxChannelCommand.GET_MOBILE_NO, this.mChnlDbModel);
                    bool isEncryptionNeeded = false;
                    List<int> customID = null;
                    if (mDeviceDBModel != null)
                    {
                        // Only P2P-connected devices get encryption and a one-element custom ID
                        // list holding getUniqueId(). Every other mode passes false and null.
                        if (this.mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                        {
                            isEncryptionNeeded = true;
                            customID = new List<int>() { getUniqueId() };
                        }
                    }
                    this.startTaskWithCommand(getMobileNoCmd, (int)MxError.MxTCPTaskResult.TASK_RESULT_GET_MOBILE_NO, isEncryptionNeeded, customID);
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
                    // An empty or null reply keeps the error at ERR_NONE and reports a null number
                    // with the message "Receive null".
                    if (recBytes != null && recBytes.Length > 0)
                    { 
                        string cmdResponse = System.Text.Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);

                        error = MxResponseParser.parseHeaderErrorMsg(cmdResponse);
                        if (error == MxError.ERR_NONE)
                        {
                            // The reply is split on MxConstants.FSP and the number is the token at
                            // index 3. For example, a split that yields five tokens takes the
                            // fourth one, while a split that yields three leaves the number null.
                            string[] arrMobileNoLine = cmdResponse.Split(MxConstants.FSP);
                            string strMobileNo = null;
                            if(arrMobileNoLine.Length >= 4)
                            {
                                // An empty fourth token is reported as null rather than as an
                                // empty string, so the listener sees the same value as when the
                                // token is absent.
                                strMobileNo = string.IsNullOrEmpty(arrMobileNoLine[3]) ? (null) : arrMobileNoLine[3];

                            }

                            if (this.mMobileNoTaskListener != null)
                            {
                                // Success is reported with error ERR_NONE and a null message, even
                                // when the number is null.
                                this.mMobileNoTaskListener.mobileNoTaskResult(this, this.mChnlDbModel, strMobileNo, error, null);
                            }
                        }
                        else
                        {
                            if (this.mMobileNoTaskListener != null)
                            {
                                // A header error from the parser replaces the transport code and
                                // is reported with no number.
                                this.mMobileNoTaskListener.mobileNoTaskResult(this, this.mChnlDbModel, null, error, "parsing Fail");
                            }
                        }
                    }
                    else
                    {
                        if (this.mMobileNoTaskListener != null)
                        {
                            this.mMobileNoTaskListener.mobileNoTaskResult(this, this.mChnlDbModel, null, error, "Receive null");
                        }
                    }
                }
                else
                {
                    if (this.mMobileNoTaskListener != null)
                    {
                        // A transport error passes through unchanged, with no number and no
                        // message.
                        this.mMobileNoTaskListener.mobileNoTaskResult(this, this.mChnlDbModel, null, error, null);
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
