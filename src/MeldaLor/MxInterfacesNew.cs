/*
 * Callback and service contracts for the MeldaLor layer. Task listeners receive outcomes as an
 * error code and message rather than return values. Adapter listeners extend
 * IMxBaseAdapterListener, which adds showMessage and indicatorMsg. The audio and video player
 * interfaces bind to an MxBaseChannelManager and carry decoded media. Implementers must handle
 * both the success and failure callbacks, since results arrive only through them.
 */
using System;
using System.Collections.Generic;

using STUN;
using Newtonsoft.Json.Linq;

namespace MeldaLor
{
    /// <summary>
    /// connectionSuccess hands over the device model together with the P2P communication manager
    /// that was set up.
    /// </summary>
    public interface IMxCloudConnectionManagerListener
    {
        void connectionSuccess(MxDeviceDBModel deviceDBModel, MxP2PCommunicationManager p2PCommunicationManager);
        void connectionFailed(string errorMsg);

        /// <summary>
        /// Same signature and defaults as IMxP2PLoginManagerListener.updateProcessStatus, so one
        /// method can serve both interfaces.
        /// </summary>
        void updateProcessStatus(LOGIN_PROCESS_STATUS loginStatus, bool isSuccess = true, bool isResponse = false, bool shouldClear = false);
    }

    public interface IMxHomeAdapter
    {
        /// <summary>
        /// Maps each device to the channels selected on it for starting live view.
        /// </summary>
        void setStartLiveViewDictionary(Dictionary<MxDeviceDBModel, List<MxChannelDBModel>> userSelectedRSChannelDict);
    }

    /// <summary>
    /// Inherits showMessage and indicatorMsg from IMxBaseAdapterListener.
    /// </summary>
    public interface IMxHomeAdapterListener : IMxBaseAdapterListener
    {
        void onChannelPollFailed(string message);
        void updatePageNumber(int pageNo);
        void makeCallWith(string phoneNumber);
        void startTwoWayCommunication(MxTwoWayCommModel mCommModel);
        void onNotificationEventReceived();
    }

    public interface IMxStopLiveStreamTaskListner
    {
        void stopLiveStreamResult(MxStopLiveStreamTask task, MxChannelDBModel chnlDbModel, int errorCode, string errorMsg);
    }

    public interface IMxEventLogListAdapterListener : IMxBaseAdapterListener
    {
        void searchEventResult(bool isSuccess, string errorMsg);
        /// <summary>
        /// playStartTime defaults to an empty string when no start time is given.
        /// </summary>
        void searchPlaybackResult(bool success, string errorMsg, string playStartTime = "");
        void startLiveViewResult(bool success, string errorMsg);
    }

    public interface IMxEventLogSearchAdapterListener : IMxBaseAdapterListener
    {
        void searchEventResult(bool isSuccess, string errorMsg);
    }

    public interface IMxEventNotificationListAdapterListener : IMxBaseAdapterListener
    {
        void searchPlaybackResult(bool success, string errorMsg, string playStartTime = "");
        void startLiveViewResult(bool success, string errorMsg);
        void onNotificationEventReceived();
    }

    /// <summary>
    /// Reports clip downloads as an error code with the resulting clip models; stop and
    /// poll-failure notices take no arguments.
    /// </summary>
    public interface IMxPlayBackMainAdapter : IMxBaseAdapterListener
    {
        void onDownloadCompleted(int errorCode, List<MxClipDetailModel> filePaths);
        void onDownloadStopped();

        void onChannelPollFailed();
    }

    /// <summary>
    /// Shared by the adapter listeners, which extend it to get these message callbacks.
    /// </summary>
    public interface IMxBaseAdapterListener
    {
        /// <summary>
        /// A common method to show message which is supposed to be used by adapter class.
        /// </summary>
        /// <param name="msg">Message to be shown.</param>
        /// <param name="isErrorMsg">The message type, true if it is a error message.</param>
        void showMessage(string msg, bool isErrorMsg);

        /// <summary>
        /// Callback method to indicate the status with a message to be shown.
        /// </summary>
        /// <param name="wantToShow">To indicate whether to show or not.</param>
        /// <param name="msg">Message to be shown.</param>
        void indicatorMsg(bool wantToShow, string msg);
    }

    /// <summary>
    /// Playback selection adapters learn when the device list is ready and receive search results
    /// through searchPlaybackCallback.
    /// </summary>
    public interface IMxPlayBackSelectionAdapterListener : IMxBaseAdapterListener
    {
        /// <summary>
        /// Callback method after searching Device list.
        /// </summary>
        void deviceListAvailable();

        /// <summary>
        /// Callback method after searching playback time info.
        /// </summary>
        /// <param name="isSucess">To indicate the success or failure.</param>
        /// <param name="errMsg">Error message if the request status was false.</param>
        /// <param name="playbackinfoModel">MxPlaybackInfoListHelperModel is an model helper class which is holdin channelnumber, masterq is from and valid to times and successStatus and play back info.</param>
        void searchPlaybackCallback(bool isSucess, string errMsg, MxPlaybackInfoListHelperModel playbackinfoModel);
    }

    /// <summary>
    /// startAudioCapturing returns whether capture started; captured audio then arrives through the
    /// given IMxAudioRecorderOutput until stopAudioCapturing is called.
    /// </summary>
    public interface IMxAudioRecorder
    {
        bool startAudioCapturing(MxAudioEncoderType_e encoderType, int sampleRate, IMxAudioRecorderOutput recordOutputListener);
        void stopAudioCapturing();
        void audioDispose();
    }

    /// <summary>
    /// Exclude and include audio task results each carry the channel model, error code and message.
    /// </summary>
    public interface IMxExcAudioTaskListener
    {
        void onExcAudioTaskResult(MxExcAudioTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }

    public interface IMxIncAudioTaskListener
    {
        void onIncAudioTaskResult(MxIncAudioTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }

    public interface IMxAudioStreamUploaderListener
    {
        void streamUploaderFailed(int errorCode, MxTwoWayCommModel commModel);
    }

    public interface IMxStreamUploaderTaskListener
    {
        void streamUploaderTaskResult(int errorCode);
    }

    /// <summary>
    /// Passes back the transport communicator and a unique id along with the error code.
    /// </summary>
    public interface IMxSndAudioTaskListener
    {
        void sndAudioTaskResult(int errorCode, MxTransportLayerCommunicator tlsCommunicator, int uniqueId);
    }

    public interface IMxStpAudioTaskListener
    {
        void stpAudioTaskResult(int errorCode);
    }

    public interface IMxDNSUtilsListener
    {
        void resolvedURL(MxDNSInfo dnsInfo);
    }

    /// <summary>
    /// Channel managers report start and stop of live view with the manager itself, and progress
    /// messages as text.
    /// </summary>
    public interface IMxChannelManagerListener
    {
        void startLiveViewCallBack(MxChannelManager channelManager);
        void stopLiveViewCallBack(MxChannelManager channelManager);

        void showProgressDialog(String msg);

        /// <summary>
        /// The first-frame buffer, height and width are optional and default to null, 0 and 0 for
        /// callers without a preview frame.
        /// </summary>
        void onClipDownloadCompletion(int errorCode, List<MxClipDetailModel> filePaths, byte[] firstFrameBufferForClip = null, int height = 0, int width = 0);
    }

    public interface IMxClipDownloadManagerListener
    {
        void onClipDownloadCompletion(int errorCode, List<MxClipDetailModel> filePaths);
    }

    /// <summary>
    /// Same three members and signatures as IMxDevicePoolListener, so one class can satisfy both
    /// with one set of methods.
    /// </summary>
    public interface IMxDeviceLoginListener
    {
        void onDeviceLoginResult(bool isLoginSuccess, MxDeviceManager deviceMgr, int errorCode, String errorMsg);

        void onDevicePollfail(MxDeviceManager deviceMgr, int errorCode);
        void onDeviceLogout(MxDeviceManager deviceMgr, int errorCode);

    }

    /// <summary>
    /// Device config, polling login, polling failure and logout results each pass the
    /// MxDeviceManager with an error code and message; the login and logout results also pass a
    /// success flag.
    /// </summary>
    public interface IMxDeviceManagerListener
    {
        void onDeviceConfigResult(bool isSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg);
        void onDevicePollingLogin(bool isLoginSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg);
        void onDevicePollingFail(MxDeviceManager deviceMgr, int errorCode, string errorMsg);
        void onDeviceLogoutResult(bool isLogoutSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg);
    }

    public interface IMxSettingAdapterListener
    {
        /// <summary>
        /// The NAT result carries separate TCP and UDP NAT types and an sbyte error.
        /// </summary>
        void onNATTypeResult(bool success, sbyte error, STUNNATType tcpNATType, STUNNATType udpNATType);
    }

    public interface IMxDevicePoolListener
    {
        void onDeviceLoginResult(bool isLoginSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg);
        void onDevicePollfail(MxDeviceManager deviceMgr, int errorCode);
        void onDeviceLogout(MxDeviceManager deviceMgr, int errorCode);
    }

    /// <summary>
    /// Search success passes the found playback info models; failure and login failure pass an
    /// error code, and the message defaults to null.
    /// </summary>
    public interface IMxRPBSearchTaskListner
    {
        void onRPBSearchSuccess(MxRPBSearchTask task, MxDeviceDBModel deviceDbModel, List<MxPlayBackInfoModel> rpbInfoModel);
        void onRPBSearchFail(MxRPBSearchTask task, int errorCode, MxDeviceDBModel deviceDbModel, string errorMsg = null);
        void onRPBSearchLoginFail(MxRPBSearchTask task, int errorCode, MxDeviceDBModel deviceDbModel, string errorMsg = null);
    }

    public interface IMxLogQueueCallback
    {
        void onDequeueMessage(MxLogQueueDetail logDetails);
    }

    public interface IMxLogger
    {
        void onPrintLine(string message);
    }

    public interface IMxDatabaseProtocol
    {
        void onDatabaseUpgrade(string oldVersion, string newVersion);
    }

    /// <summary>
    /// processAudio receives short samples with their length, sample rate, channel count and an
    /// aacSBR value; the player is tied to a channel manager through set and get.
    /// </summary>
    public interface IMxAudioPlayer
    {
        void processAudio(short[] shBuffer, int shBufferLen, int sampleRate, int channels, int aacSBR);
        void setAudioChannel(MxBaseChannelManager chnlMgr);
        MxBaseChannelManager getChannelManager();
        void uninitAudioPlayer();
    }

    /// <summary>
    /// Video player contract: status get/set, binding to a channel manager, and frame display.
    /// </summary>
    public interface IMxVideoPlayer
    {
        MxVideoPlayerStatus_e getPlayerStatus();
        void setPlayerStatus(MxVideoPlayerStatus_e status);
        void bindChannelManager(MxBaseChannelManager manager);
        void unBindChannelManager();
        MxBaseChannelManager getChannelManager();
        void updateAudioRecordBtn();
        /// <summary>
        /// The frame comes as a jagged byte array with a matching lineSize array plus width,
        /// height, frame time and status; decoder defaults to null.
        /// </summary>
        void displayFrame(byte[][] pixelsForWin, int[] lineSize, int width, int height, int frmTime, int status, MxDecoder decoder = null);
        void setChnlMobNo(string phoneNo, int errorCode);
        void unInitGL();
        bool isVideoPlayerSelected();
    }

    public interface IMxAudioRecorderOutput
    {
        /// <summary>
        /// Delivers captured audio as both short and byte buffers, with the encoder type and an
        /// isEncoded flag.
        /// </summary>
        void receivedCapturedAudio(short[] audioShortBuffer, byte[] audioByteBuffer, int sampleRate, MxAudioEncoderType_e encoderType, bool isEncoded);
    }

    public interface IMxAudioDialogFragmentDataSource
    {
        List<MxDialogCellModel> getDialogCell();
    }

    public interface IMxAudioDialogFragmentDelegate
    {
        void onSelectedItem(int position, MxDialogCellModel selectedModel);
    }

    public interface IMxModalListAdapter
    {
        void onDataPrepare(List<string> list);
    }

    /// <summary>
    /// Poll success, poll failure and poll login result each pass the originating task and device
    /// model; onDeviceHasEventReceived takes no arguments.
    /// </summary>
    public interface IMxDevicePollTaskListner
    {
        void onPollAttemptSuccess(MxDevicePollTask task, MxDeviceDBModel deviceDbModel);
        void onDevicePollFail(MxDevicePollTask task, int errorCode, MxDeviceDBModel deviceDbModel);
        void onPollLoginResult(bool isloginSuccess, MxDevicePollTask task, int errorCode, MxDeviceDBModel deviceDbModel);
        void onDeviceHasEventReceived();
    }

    /// <summary>
    /// Login success passes the device model; failure passes an error code and message.
    /// </summary>
    public interface IMxLoginTaskListener
    {
        void onLoginSuccess(MxLoginTask task, MxDeviceDBModel deviceDbModel);
        void onLoginFail(MxLoginTask task,int errorCode, string errorMsg);
    }

    public interface IMxConfigTaskListner
    {
        void onConfigSuccess(MxConfigTask task, MxDeviceDBModel deviceDbModel);
        void onConfigFail(MxConfigTask task, int errorCode, string errorMsg);
    }

    public interface IMxNotificationConfigAdapterListener : IMxBaseAdapterListener
    {
        void onNotificationStatusResult(bool isSuccess, string errorMsg);
        void onEnableDisableNotificationResult(bool isSuccess, string errorMsg);
    }

    public interface IMxLoginProcessStausListener
    {
        void onLoginProcessStatusUpdate(MxLoginProcessStaus loginProcessStatus);
    }

    /// <summary>
    /// The configuration page reports each save, edit, delete, connect and disconnect result as a
    /// message plus a success flag, and exposes its current page mode through getCurrentMode.
    /// </summary>
    public interface IMxDeviceConfigurationAdapterListener : IMxBaseAdapterListener
    {
        void saveConfigurationCallBack(String msg, Boolean isSuccessFullyDone);
        void editConfigurationCallBack(String msg, Boolean isSuccessFullyDone);
        void deleteConfigurationCallBack(String msg, Boolean isSuccessFullyDone);
        void connectionCallback(String msg, Boolean isDoneSuccessfully);
        void disconnectionCallback(String msg, Boolean isDoneSuccessfully);
        void onP2PConnectivityStatus(Boolean isConnnected);
        MxDeviceConfigurationPageMode getCurrentMode();
    }

    public interface IMxGetMACTaskListener
    {
        void onGetMACTaskResult(int errorCode, String errorMsg, string mac);
    }

    public interface IMxDeviceListAdpter : IMxBaseAdapterListener
    {
        void updateSelectionCount(int selectionCount);
        void startLiveViewFinished();
        void startLiveViewFailed(string errorMsg);
    }

    /// <summary>
    /// Socket callbacks pass the socket itself with the bytes involved and an error code;
    /// onReceiveLENResult also passes a receive sub-type byte.
    /// </summary>
    public interface IMxSocket
    {
        void onConnectResult(MxSocket sockObj, int errorCode);
        void onDisconnect(MxSocket sockObj, int errorCode);
        void onSendResult(MxSocket sockObj, byte[] sendBytes, int errorCode);
        void onReceiveEOMResult(MxSocket sockObj, byte[] recvBytes, int errorCode);
        void onReceiveLENResult(MxSocket sockObj, byte[] recvBytes, int errorCode, byte receiveSubType);
    }

}
