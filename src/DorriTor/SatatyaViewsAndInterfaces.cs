/*
 * Declares the callback contracts between views and their owners: players, toolbars, seek bars,
 * dialogs, lists and gesture surfaces. Implementers receive taps, swipes, selections and playback
 * commands through these methods instead of return values. Most live-view callbacks pass the
 * MxLivePlayer involved, while playback toolbar callbacks pass the MxRPBChannelManager along with
 * a time string. Two small enums name playback event points.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using MeldaLor;
using System.Collections.Generic;

namespace DorriTor
{
    /// <summary>
    /// Live-grid callbacks. Tap and remove callbacks pass the affected MxLivePlayer, and each swipe
    /// callback also passes the gesture sender and args.
    /// </summary>
    public interface IMxVideoPlayerDelegate
    {
        void onAddCamera();
        void onRemoveCamera(MxLivePlayer livePlayer);
        void onCameraError(string errorMsg);
        void onCameraDoubleTap(MxLivePlayer livePlayer);
        void onCameraSingleTap(MxLivePlayer livePlayer);
        void onCallThisPhoneNum(string phoneNum, MxLivePlayer livePlayer);
        void onSwipeLeftDetect(object sender, EventArgs e, MxLivePlayer ptzPlayer);
        void onSwipeRightDetect(object sender, EventArgs e, MxLivePlayer ptzPlayer );
        void onSwipeUpDetect(object sender, EventArgs e, MxLivePlayer ptzPlayer);
        void onSwipeDownDetect(object sender, EventArgs e, MxLivePlayer ptzPlayer);

    }
    /// <summary>
    /// Playback counterpart of the live delegate. Its swipe callbacks carry only sender and args,
    /// with no player.
    /// </summary>
    public interface IMxRPBPlayerDelegate
    {

        void onRPBDoubleTap(MxRPBPlayer rpbPlayer);
        void onRPBSingleTap(MxRPBPlayer rpbPlayer);
        void onCameraError(string errorMsg);

        void onSwipeLeftDetect(object sender, EventArgs e);
        void onSwipeRightDetect(object sender, EventArgs e);
        void onSwipeUpDetect(object sender, EventArgs e);
        void onSwipeDownDetect(object sender, EventArgs e);
    }

    public interface IMxDeviceModelFragment
    {
        void onDeviceSelectionChange(int index, string valueAtIndex);
    }

    /// <summary>
    /// receiveObject defaults to null, so callers with nothing extra to hand back may omit it.
    /// </summary>
    public interface IMxDialogModelFragment
    {
        void onDialogSelectionChange(int index, string valueAtIndex, string dailogTag, object receiveObject = null);
    }
   
    /// <summary>
    /// Each playback control passes the channel manager it acts on. Most also pass a time or play
    /// string, but pause, resume and clip-download-off do not.
    /// </summary>
    public interface IMxRPBToolBarDelegate
    {
        void onPlay(MxRPBChannelManager channelMgr, string time);
        void onReversePlay(MxRPBChannelManager channelMgr, string play);
        void onPause(MxRPBChannelManager channelMgr);
        void onResume(MxRPBChannelManager channelMgr);
        void onStop(MxRPBChannelManager channelMgr, string time);
        void onSpeedChange(MxRPBChannelManager channelMgr, int speed, string time);
        void onAudioOn(MxRPBChannelManager channelMgr, string time);
        void onAudioOff(MxRPBChannelManager channelMgr, string time);
        void onClipDownloadOn(MxRPBChannelManager channel, string time);
        void onClipDownloadOff(MxRPBChannelManager channel);
    }

    public interface IMxLiveToolBarDelegate
    {
        void onLiveToolBarItemClicked(MxLiveToolBarType_e mToolBarType, MxChannelManager channel);
    }

    public interface IMxPTZToolBarDelegate
    {
        void onPTZToolBarItemClicked(MxPTZToolBarType_e mToolBarType, MxChannelManager mChannel);
    }

    /// <summary>
    /// Seek position arrives either as a formatted time string or as total seconds, each with the
    /// current hour scale of the seek bar.
    /// </summary>
    public interface IMxSeekScrollView
    {
        void onSeekTimeChanged(string timeString, Seekbar_Hour_Formate_e curHour);
        void RulerSeekAndPlay(double totalSeconds, Seekbar_Hour_Formate_e curHour);
        void reloadTimerRuler();
    }

    /// <summary>
    /// seekAndPlaySeekBar takes seconds as a Double, whereas the single-bar variant below seeks to
    /// a DateTime.
    /// </summary>
    public interface IMxPlayBackSeekBar
    {
        void hourScaleChanged(Seekbar_Hour_Formate_e hourFormate);
        void seekAndPlaySeekBar(Double seconds);
        void reloadTimerRPB();
    }

    public interface IMxPlayBackSeekBarSingle
    {
        void reloadTimer_MxSeek();
        void seekAndPlaySeekBar_MxSeek(DateTime dt);
    }

    /// <summary>
    /// Each setter takes an untyped object list and returns an int.
    /// </summary>
    public interface info
    {
        int SetDays(List<Object> days);
        int SetCuurentDate(List<Object> currentdate);
        int SetRecordedDate(List<Object> recorddate);
    }

    public interface IMxLayoutChangeListener
    {
        /// <summary>
        /// The mode type is written fully qualified through MeldaLor.MxConstants.
        /// </summary>
        void onLayoutChange(MeldaLor.MxConstants.LayoutMode_e mode);
    }

    public interface IMxCameraSearchListener
    {
        void searchBarCancelClicked();
        void searchRowClick(MxChannelDBModel chnnl);
    }

    public interface IMxGroupOveralayView
    {
        void onOverlaySelected(int pos);
    }

   public interface IMxFilterViewListener
    {
        void onFilterSelectionChange(List<int> selectedList, string dailogTag);
    }


    public interface IMyViewPageListener
    {
        void showAddMyViewNotificationMessage(string message);
    }

    public interface INewAddViewDialog
    {
        void onOKClick(string newViewName);
    }
    public interface IScrollManager
    {
        void onScroll(int scrollerValue);
        void onScrollStop();
        void onPageStop();
    }

    public interface IMxAndroidGesture
    {
        void onPinchTouch(View v, MotionEvent e, ScaleGestureDetector scaleGesture);
    }

    public interface IMxRecyclerViewDelegate
    {
        void onPageChange(int pageNumber);
    }

    public interface IMxRecyclerViewItemClickListner
    {
        void onItemClick(int position);
    }

    /// <summary>
    /// Six gesture callbacks: taps pass only the sender, while swipes also pass EventArgs.
    /// </summary>
    public interface IMxSurfaceBehavior
    {
        void onSingleTapDetect(object sender);

        void onDoubleTapDetect(object sender);

        void onSwipeLeftDetect(object sender, EventArgs arg);

        void onSwipeRightDetect(object sender, EventArgs arg);

        void onSwipeDownDetect(object sender, EventArgs arg);

        void onSwipeUpDetect(object sender, EventArgs arg);
    }

    public interface IMxPermissionInfoDialog
    {
        void onDialogDismiss();

        void userDeniedPermission(int requestCode);
    }

    /// <summary>
    /// Its method name and signature match IMxPopupControl, so a class implementing both satisfies
    /// them with one method.
    /// </summary>
    public interface IMxAlertViewControl
    {
        void mxAlertButtonPressedWithIndex(int tag);
    }

    /// <summary>
    /// Explicit values 0, 1 and 2 mark start, stop and continue points.
    /// </summary>
    public enum RPB_EVENT_STATUS
    {
        RPB_EVENT_START_POINT = 0,
        RPB_EVENT_STOP_POINT = 1,
        PTB_EVENT_CONTINUE = 2
    }

    /// <summary>
    /// Reports device and event selections as separate index lists, plus the dialog tag.
    /// </summary>
    public interface IMxReceiveEventFilterViewListener
    {
        void onReceiveEventFilterSelectionChange(List<int> deviceSelectedList, List<int> eventSelectedList, string dailogTag);
    }

    public interface IMxPopupControl
    {
        void mxAlertButtonPressedWithIndex(int index);
    }

    /// <summary>
    /// Group positions identify device rows. onDeleteCamera also gets the child position and the
    /// channel model of the camera row.
    /// </summary>
    public interface IMxFavouriteExpListListner
    {
        void onDeviceSelect(int groupPosition, MxFavouriteDBModel favDBModel);
        void onDeleteDevice(int groupPosition, MxFavouriteDBModel favDBModel);
        void onDeleteCamera(int groupPosition, int childPosition, MxFavouriteDBModel favDBModel, MxChannelDBModel chnDBModel);
        void onFavouriteSelect(int groupPosition, MxFavouriteDBModel favDBModel);
        void onIndicatorClick(int groupPosition, bool isExpanded);
    }

    public interface IMxFavouriteList
    {
        void editAction();
        void deleteAction(MxFavouriteDBModel myView);
        void onSelectedMyView(MxFavouriteDBModel favouriteView);
        void onLoadMyViewListFailer(string errorMsg);
        void stopRefreshing();
    }

    /// <summary>
    /// Coordinates are passed as floats together with the face and image identifiers.
    /// </summary>
    public interface IMxImageView
    {
        void displayName(float cordX, float cordY, string faceId, string mImageId, string userName);
        void displayListOfUser(float cordX, float CordY, string faceId, string imageId);
        void removeAdditionalViews();
    }
 }
