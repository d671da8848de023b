/*
 * Keeps a single current two-way audio session and drives it through three tasks: MxSndAudioTask
 * starts the session, MxAudioStreamUploader sends recorded audio once the start succeeds, and
 * MxStpAudioTask tears a session down. Each task reports back through a listener method on this
 * class, and mCurrentCommModel decides what happens next. When a stop completes,
 * stpAudioTaskResult starts a new session only if a model is still current, which is how switching
 * to a different channel works. Alongside this it mutes or unmutes the application's audio player,
 * marks mTwoWayMode on the selected channels and refreshes the live player view.
 */
using System;
using System.Reflection;
using MatrixExtensions_New;

namespace MeldaLor
{
    public class MxTwoWayCommManager:IMxSndAudioTaskListener, IMxStpAudioTaskListener, IMxAudioStreamUploaderListener
    {
        /// <summary>
        /// The session that is requested or running, or null if there is none; callbacks read it to
        /// decide whether to start, mark channels or restart.
        /// </summary>
        private MxTwoWayCommModel mCurrentCommModel;
        private MxSndAudioTask mSndAudioTask;
        private MxStpAudioTask mStpAudioTask;
        private MxAudioStreamUploader mAudioStreamUploader;

        /// <summary>
        /// Held weakly so this manager does not keep the application alive; the getter returns null
        /// once the application has been collected.
        /// </summary>
        WeakReference _application;
        public MxApplication mApplication
        {
            get
            {
                return (null != _application) ? _application.Target as MxApplication : null;
            }

            set
            {
                _application = new WeakReference(value);
            }
        }
        public MxTwoWayCommManager(MxApplication app)
        {
            mApplication = app;
        }
        ~MxTwoWayCommManager()
        {
            dispose();
        }
        /// <summary>
        /// Releases the model and every task directly, without starting a stop task the way
        /// stopTwoWayCommPvt does. The application reference is dropped first.
        /// </summary>
        public void dispose()
        {
            try
            {
                mApplication = null;
                _application = null;

                if (null != mCurrentCommModel)
                {
                    mCurrentCommModel.dispose();
                    mCurrentCommModel = null;
                }

                if (null != mSndAudioTask)
                {
                    mSndAudioTask.Dispose();
                    mSndAudioTask = null;
                }
                if (null != mStpAudioTask)
                {
                    mStpAudioTask.Dispose();
                    mStpAudioTask = null;
                }
                if (null != mAudioStreamUploader)
                {
                    mAudioStreamUploader.dispose();
                    mAudioStreamUploader = null;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name,
                    ex.Message);
            }

        }

        /// <summary>
        /// Returns true unless an exception was logged. With no current model it shows Connecting
        /// and starts MxSndAudioTask. With a current model that compareObject finds equal, it does
        /// nothing. With a different model, the new one becomes current and the old one is stopped.
        /// </summary>
        public bool startTwoWayComm(MxTwoWayCommModel commModel)
        {
            bool status = false;
            try
            {
                if (null != mCurrentCommModel)
                {
                    //One is streaming. Check if streaming channel is the same as the new request.
                    if (!mCurrentCommModel.compareObject(commModel))
                    {
                        //Channel is different. Stream for this channel is also different
                        //New stream teardown and setup should be made.
                        //Stop existing stream
                        MxTwoWayCommModel oldModel = mCurrentCommModel;
                        // This must be assigned before stopTwoWayCommPvt runs: when the stop task
                        // reports back, stpAudioTaskResult sees this model and starts the send
                        // task for it.
                        mCurrentCommModel = commModel;

                        stopTwoWayCommPvt(oldModel);
                    }
                    //else both channels are same. No need to Start new stream.
                    //As on date only one stream will play. Eventhough, request for multiple streaming comes in.
                }
                else
                {
                    mCurrentCommModel = commModel;
                    //Fresh/first request
                    if ((null != mApplication) && (null != mApplication.mCurrentAdapter))
                    {
                        mApplication.mCurrentAdapter.indicatorMsg(true, "Connecting...");
                    }

                    mSndAudioTask = new MxSndAudioTask(mCurrentCommModel, this);
                    mSndAudioTask.startSndAudioTask();
                }
                status = true;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name,
                    ex.Message);
            }
            return status;
        }

        /// <summary>
        /// Unmutes the player before anything else, even when no session exists. Clearing
        /// mCurrentCommModel before the stop means the stop callback finds no model and does not
        /// start a new session.
        /// </summary>
        public void stopTwoWayComm()
        {
            try
            {
                MxTwoWayCommModel commModel = mCurrentCommModel;
                mApplication.mAudioPlayer.unMuteAudio();

                if (null != commModel)
                {
                    mCurrentCommModel = null;
                    stopTwoWayCommPvt(commModel);
                    if ((null != mApplication) && (null != mApplication.mCurrentAdapter))
                    {
                        mApplication.mCurrentAdapter.showMessage("Disconnected", false);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    "{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name,
                    ex.Message);
            }

        }

        public MxTwoWayCommModel getCurrentModel()
        {
            MxTwoWayCommModel currentModel = null;
            try
            {
                currentModel = mCurrentCommModel;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name,
                    ex.Message);
            }
            return currentModel;
        }

        /// <summary>
        /// Disposes the uploader, the send task and any earlier stop task, then starts a new stop
        /// task for commModel. It then resets the two-way mode of the selected channels, refreshes
        /// the live player and disposes commModel.
        /// </summary>
        private void stopTwoWayCommPvt(MxTwoWayCommModel commModel)
        {
            try
            {
                if (null != mAudioStreamUploader)
                {
                    mAudioStreamUploader.dispose();
                    mAudioStreamUploader = null;
                }
                if (null != mSndAudioTask)
                {
                    mSndAudioTask.Dispose();
                    mSndAudioTask = null;
                }
                if (null != mStpAudioTask)
                {
                    mStpAudioTask.Dispose();
                    mStpAudioTask = null;
                }

                mStpAudioTask = new MxStpAudioTask(commModel, this);
                if (null != mStpAudioTask)
                {
                    mStpAudioTask.startStpAudioTask();
                }
                // FindAll is used only to visit every item: the predicate always returns true and
                // the returned list is discarded. The exact-type check leaves out null entries and
                // subclasses of MxChannelDBModel.
                mApplication.mSelectedChannelList.FindAll(ch =>
                {
                    if ((ch != null) && (ch.GetType() == typeof(MxChannelDBModel)))
                    {
                        ch.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                    }
                    return true;
                });
                mApplication.mCurrentAdapter.updateCurrentLivePlayer();
                if (null != commModel)
                {
                    commModel.dispose();
                    commModel = null;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                        MethodBase.GetCurrentMethod().DeclaringType,
                                        MethodBase.GetCurrentMethod().Name,
                                        ex.Message);
            }
        }

        /// <summary>
        /// Hides the Connecting indicator in both cases. On success it mutes the player, starts an
        /// uploader for the current model with the given communicator and uniqueId, marks the
        /// matching channels and shows Connected. On failure it unmutes, discards the send task,
        /// clears the current model, resets every channel's mode and shows the message for the
        /// error code. Either way the live player is refreshed at the end.
        /// </summary>
        public void sndAudioTaskResult(int errorCode, MxTransportLayerCommunicator tlsCommunicator, int uniqueId)
        {
            try
            {
                if ((mApplication != null) && (mApplication.mCurrentAdapter != null))
                {
                    mApplication.mCurrentAdapter.indicatorMsg(false, "Connecting...");
                }

                if (errorCode == MxError.ERR_NONE)
                {
                    mApplication.mAudioPlayer.muteAudio();

                    mAudioStreamUploader = new MxAudioStreamUploader(mCurrentCommModel, tlsCommunicator, mApplication.mAudioRecorder, this, uniqueId);
                    mAudioStreamUploader.startTask();

                    mApplication.mSelectedChannelList.FindAll(ch =>
                    {
                        if ((ch != null) && (ch.GetType() == typeof(MxChannelDBModel)))
                        {
                            // In device mode every channel whose device UUID matches is marked; in
                            // channel mode the channel ID must match as well. With channels 1 and
                            // 2 on device A and channel 1 on device B, device mode for A marks A/1
                            // and A/2, while channel mode for A/2 marks only A/2. Every other
                            // channel is set to none, and for any other mode the channels are left
                            // unchanged.
                            if (mCurrentCommModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE)
                            {
                                if (ch.mDeviceUUID == mCurrentCommModel.mDeviceModel.mDeviceUUID)
                                {
                                    ch.mTwoWayMode = mCurrentCommModel.mCommMode;
                                }
                                else
                                {
                                    ch.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                                }
                            }
                            else if (mCurrentCommModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE)
                            {
                                if ((ch.mDeviceUUID == mCurrentCommModel.mDeviceModel.mDeviceUUID) && (ch.mChannelID == mCurrentCommModel.mChannelModel.mChannelID))
                                {
                                    ch.mTwoWayMode = mCurrentCommModel.mCommMode;
                                }
                                else
                                {
                                    ch.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                                }
                            }
                        }
                        return true;
                    });
                    if ((mApplication != null) && (mApplication.mCurrentAdapter != null))
                    {
                        mApplication.mCurrentAdapter.showMessage("Connected", false);
                    }
                }
                else
                {
                    mApplication.mAudioPlayer.unMuteAudio();
                    if (null != mSndAudioTask)
                    {
                        mSndAudioTask.Dispose();
                        mSndAudioTask = null;
                    }
                    // Clearing the model means a later stop callback will not try to restart this
                    // failed session.
                    mCurrentCommModel = null;
                    mApplication.mSelectedChannelList.FindAll(ch =>
                    {
                        if ((ch != null) && (ch.GetType() == typeof(MxChannelDBModel)))
                        {
                            ch.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                        }
                        return true;
                    });
                    if ((mApplication != null) && (mApplication.mCurrentAdapter != null))
                    {
                        // The error code is looked up as a string through MxErrorCodeHelper and
                        // the message is shown with the flag set to true.
                        mApplication.mCurrentAdapter.showMessage(MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()), true);
                    }
                }
                mApplication.mCurrentAdapter.updateCurrentLivePlayer();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    "{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name,
                    ex.Message);
            }
        }

        /// <summary>
        /// errorCode is not used: whatever the stop outcome, a new send task starts only if a model
        /// is still current, as after a channel switch in startTwoWayComm.
        /// </summary>
        public void stpAudioTaskResult(int errorCode)
        {
            try
            {
                if (null != mCurrentCommModel)
                {
                    if ((mApplication != null) && (mApplication.mCurrentAdapter != null))
                    {
                        mApplication.mCurrentAdapter.indicatorMsg(true, "Connecting...");
                    }

                    mSndAudioTask = new MxSndAudioTask(mCurrentCommModel, this);
                    mSndAudioTask.startSndAudioTask();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    "{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name,
                    ex.Message);
            }

        }


        /// <summary>
        /// Clears the current model before stopping, so the stop callback will not start the
        /// session again. The commModel passed in is the one that is stopped and disposed, not the
        /// field.
        /// </summary>
        public void streamUploaderFailed(int errorCode, MxTwoWayCommModel commModel)
        {
            try
            {
                mCurrentCommModel = null;
                if ((mApplication != null) && (mApplication.mAudioPlayer != null))
                {
                    mApplication.mAudioPlayer.unMuteAudio();
                }

                stopTwoWayCommPvt(commModel);

                if ((mApplication != null) && (mApplication.mCurrentAdapter != null))
                {
                    mApplication.mCurrentAdapter.showMessage("Disconnected", false);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    "{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name,
                    ex.Message);
            }
        }
    }

}
