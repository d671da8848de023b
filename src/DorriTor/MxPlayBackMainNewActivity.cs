/*
 * Plays back a recording for a single channel. OnCreate reads the playback info as JSON from the
 * intent, creates an MxPlayBackMainAdapter, builds one RPB player with its toolbar, two seek bars
 * and a one-day calendar, then starts the stream. Toolbar and seek-bar callbacks are forwarded to
 * the adapter, with times formatted as CMD_TIME_FORMAT strings. A clip is marked by recording
 * start and end offsets in seconds on the adapter; a download dialog then opens, and the adapter
 * reports back to it. The adapter is torn down only when the activity pauses while finishing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeldaLor;
using Newtonsoft.Json;

namespace DorriTor
{
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MxPlayBackMainNewActivity : MxBaseActivity, IMxPlayBackMainAdapter, IMxRPBPlayerDelegate, IMxRPBToolBarDelegate,
        IMxPlayBackSeekBarSingle, IMxPlayBackSeekBar, View.IOnClickListener
    {
        /// <summary>
        /// Format shared by every command time string: day, month, four-digit year, then 24-hour
        /// time, with no separators.
        /// </summary>
        private const string CMD_TIME_FORMAT = "ddMMyyyyHHmmss";
        private const string TAG_DIALOG_CLIP = "CLIP DOWNLOAD";

        public int widthComparator;
        public int heightComparator;

        private MxPlayBackMainAdapter mAdapter;
        private MxPlayBackInfoModel mPlaybackInfoModel;
        private MxRPBPlayer mRPBPlayer;
        private GridView mGridView;
        private MxGridRPBAdapter mGridAdapter;
        private MxRPBToolBar mRPBToolBar;
        private MxRPBSeekBarViewSingle mRPBSeekBarSingle;
        private MxRPBSeekbarView mRPBSeekbarView;
        private GridView mCalendarView;
        private MxRPBCalendarAdpater mCalendarAdapter;
        /// <summary>
        /// The clip dialog that is open, if any; it is null when no download is in progress.
        /// </summary>
        private MxDownloadClipDialog mDownloadClipDialog;
        private TextView tvActionTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            updateComparators();
            try
            {
                string[] pbModel = Intent.GetStringArrayExtra(MxPlayBackListNewActivity.KEY_PB_MODEL);
                // Only the first element of the string-array extra is read, and it must hold the
                // JSON for an MxPlayBackInfoModel.
                mPlaybackInfoModel = JsonConvert.DeserializeObject<MxPlayBackInfoModel>(pbModel[0]);
                mAdapter = new MxPlayBackMainAdapter(this, mPlaybackInfoModel, SightApplication.mApplicationNew);
                mAdapter.updateCurrentAdapter();
                if (Intent.HasExtra("KeyPBStartTime"))
                {
                    // An optional start time from the intent is passed to the adapter before the
                    // stream starts.
                    mAdapter.playStartTime = Intent.GetStringExtra("KeyPBStartTime");
                }
                // prepareUI adds the player to the adapter's player array, so it must run before
                // startRPBStream is given that array.
                prepareUI();
                mAdapter.startRPBStream(mAdapter.getArrayOfPlayers());
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        private void prepareUI()
        {
            SetContentView(Resource.Layout.activity_playback_main);

            ActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
            View actionBarView = LayoutInflater.Inflate(Resource.Layout.actionbar_header_playback, null);
            tvActionTitle = actionBarView.FindViewById<TextView>(Resource.Id.tvViewTitlePlayback);
            // The title shows the channel name and the day of the start command time.
            tvActionTitle.Text = mPlaybackInfoModel.mchannelModel.mChannelName + "  " + getDateTime(mPlaybackInfoModel.mStartTimeCmd).ToString("dd MMM, yyyy");
            // Tapping the title area acts as the back button.
            actionBarView.FindViewById<LinearLayout>(Resource.Id.llActionTitlePlayback).SetOnClickListener(this);
            ActionBar.CustomView = actionBarView;

            mRPBPlayer = new MxRPBPlayer(this);
            mRPBPlayer.mChannelDbModel = mPlaybackInfoModel.mchannelModel;
            mRPBPlayer.setScreenMode(mAdapter.getCurrentDisplayViewMode());
            // The player is appended to the adapter's own array, which the grid adapter and
            // startRPBStream also use.
            mAdapter.getArrayOfPlayers().Add(mRPBPlayer);

            mGridView = FindViewById<GridView>(Resource.Id.gvRPB);
            // The grid has a single column for the one playback player.
            mGridAdapter = new MxGridRPBAdapter(this, mAdapter.getArrayOfPlayers(), this, 1);
            mGridView.Adapter = mGridAdapter;

            mRPBToolBar = FindViewById<MxRPBToolBar>(Resource.Id.rpbToolbar);
            mRPBToolBar.mDelegate = this;
            mRPBToolBar.setVideoPlayer(mRPBPlayer);
            mRPBToolBar.setToolbarStatePlay();

            mRPBSeekBarSingle = FindViewById<MxRPBSeekBarViewSingle>(Resource.Id.rpbSeekbarSingle);
            mRPBSeekBarSingle.setDelegate(this);
            mRPBSeekBarSingle.setTimes(mPlaybackInfoModel.mStartTime, mPlaybackInfoModel.mEndTime, mPlaybackInfoModel.mStartTimeCmd, mPlaybackInfoModel.mEndTimeCmd);
            mRPBPlayer.bindRPBSeekbarSingle(mRPBSeekBarSingle);

            // The multi-scale seek bar and the player work in seconds since the Unix epoch,
            // derived from the command start and end times.
            double start = getTimeStamp(getDateTime(mPlaybackInfoModel.mStartTimeCmd));
            double end = getTimeStamp(getDateTime(mPlaybackInfoModel.mEndTimeCmd));
            mRPBSeekbarView = FindViewById<MxRPBSeekbarView>(Resource.Id.rpbSeekbarView);
            mRPBSeekbarView.mDelegate = this;
            mRPBSeekbarView.setRPBPlayer(mRPBPlayer);
            mRPBSeekbarView.setSeekBarData(Seekbar_Hour_Formate_e.Hour_Formate_24, new List<double> { start, end });
            mRPBPlayer.bindRPBSeekbar(mRPBSeekbarView);
            mRPBPlayer.setPlayerData(new List<double> { start, end }, null, null, null);

            DateTime day = getDateTime(mPlaybackInfoModel.mStartTimeCmd);
            mCalendarView = FindViewById<GridView>(Resource.Id.gvCalendar);
            // Java calendars count months from 0, hence day.Month - 1.
            mCalendarAdapter = new MxRPBCalendarAdpater(this, new Java.Util.GregorianCalendar(day.Year, day.Month - 1, day.Day));
            // The calendar marks only the playback day, as both the current day and the single
            // recorded day.
            mCalendarAdapter.mCurrentDay.Add(day.ToString("dd/MM/yyyy"));
            mCalendarAdapter.mRecordDates.Add(day.ToString("dd/MM/yyyy"));
            mCalendarView.Adapter = mCalendarAdapter;
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            updateComparators();
            // The grid is redrawn after rotation because the activity is not recreated.
            mGridAdapter?.NotifyDataSetChanged();
        }

        private void updateComparators()
        {
            DisplayMetrics metrics = Resources.DisplayMetrics;
            widthComparator = metrics.WidthPixels;
            heightComparator = metrics.HeightPixels;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Playback is torn down only when the activity is finishing, so a pause for any other
            // reason keeps the stream's state.
            if (IsFinishing)
            {
                terminatePlayback();
            }
        }

        private void terminatePlayback()
        {
            try
            {
                // mAdapter is nulled at the end, so a repeated call returns here.
                if (mAdapter == null)
                {
                    return;
                }
                // The channel manager is fetched before terminatePlayback, so unInitRPB still
                // receives it.
                MxRPBChannelManager manager = mAdapter.getRpbChnlManager();
                mAdapter.terminatePlayback();
                mAdapter.unInitRPB(manager);
                mAdapter.dispose();
                mAdapter = null;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.llActionTitlePlayback)
            {
                OnBackPressed();
            }
        }

        private static DateTime getDateTime(string cmdTime)
        {
            // Throws FormatException unless the string matches CMD_TIME_FORMAT exactly.
            return DateTime.ParseExact(cmdTime, CMD_TIME_FORMAT, CultureInfo.InvariantCulture);
        }

        private static double getTimeStamp(DateTime time)
        {
            // The DateTime is used as given, with no time-zone conversion.
            return (time - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Returns the offset of a command time from the playback start. For example, a time 90
        /// seconds after the start command time gives 90, and a null or empty time gives 0.
        /// </summary>
        private float getSecondsFromStart(string cmdTime)
        {
            if (string.IsNullOrEmpty(cmdTime))
            {
                return 0;
            }
            return (float)(getDateTime(cmdTime) - getDateTime(mPlaybackInfoModel.mStartTimeCmd)).TotalSeconds;
        }

        #region IMxPlayBackMainAdapter
        public void onDownloadCompleted(int errorCode, List<MxClipDetailModel> filePaths)
        {
            // Results that arrive after the dialog has been released are dropped.
            if (mDownloadClipDialog == null)
            {
                return;
            }
            if (errorCode == MxError.ERR_NONE)
            {
                mDownloadClipDialog.downloadCompleted(filePaths);
            }
            else
            {
                // The error text is looked up by the error code rendered as a string.
                mDownloadClipDialog.downloadFailed(MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()), true);
            }
        }

        public void onDownloadStopped()
        {
            // Releasing the dialog makes later download results be ignored.
            mDownloadClipDialog = null;
        }

        public void onChannelPollFailed()
        {
            showMessage("Device disconnected", true);
        }
        #endregion

        #region IMxRPBToolBarDelegate
        public void onPlay(MxRPBChannelManager channelMgr, string time)
        {
            mAdapter.onPlay(channelMgr, time);
        }

        public void onReversePlay(MxRPBChannelManager channelMgr, string time)
        {
            mAdapter.onReversePlay(channelMgr, time);
        }

        public void onPause(MxRPBChannelManager channelMgr)
        {
            mAdapter.onPause(channelMgr);
        }

        public void onResume(MxRPBChannelManager channelMgr)
        {
            mAdapter.onResume(channelMgr);
        }

        public void onStop(MxRPBChannelManager channelMgr, string time)
        {
            mAdapter.onStop(channelMgr, time);
        }

        public void onSpeedChange(MxRPBChannelManager channelMgr, int speed, string time)
        {
            mAdapter.onSpeedChange(channelMgr, speed, time);
        }

        public void onAudioOn(MxRPBChannelManager channelMgr, string time)
        {
            mAdapter.onAudioOn(channelMgr, time);
        }

        public void onAudioOff(MxRPBChannelManager channelMgr, string time)
        {
            mAdapter.onAudioOff(channelMgr, time);
        }

        public void onClipDownloadOn(MxRPBChannelManager channel, string time)
        {
            // Marks the clip's start offset from the toolbar's time and switches the clip icon on.
            mAdapter.mLowerValue = getSecondsFromStart(time);
            mRPBToolBar.updateClipImage(true);
        }

        public void onClipDownloadOff(MxRPBChannelManager channel)
        {
            // The clip's end is the player's current time, not a time passed in. The dialog is
            // created after both offsets are set on the adapter.
            mAdapter.mUpperValue = getSecondsFromStart(mRPBPlayer.getCurrentTime());
            mRPBToolBar.updateClipImage(false);
            mDownloadClipDialog = new MxDownloadClipDialog(mAdapter);
            mDownloadClipDialog.Show(SupportFragmentManager, TAG_DIALOG_CLIP);
        }
        #endregion

        #region Seek bars
        public void reloadTimer_MxSeek()
        {
        }

        public void seekAndPlaySeekBar_MxSeek(DateTime dt)
        {
            // Seeks to an absolute time, converted to the command format.
            mAdapter.seekAndPlay(mRPBPlayer.getRPBChnlManager(), dt.ToString(CMD_TIME_FORMAT));
        }

        public void hourScaleChanged(Seekbar_Hour_Formate_e hourFormate)
        {
        }

        public void seekAndPlaySeekBar(double seconds)
        {
            // Seconds count from midnight of the start command's day. For example, 3600 seeks to
            // 01:00:00 on that day.
            DateTime dt = getDateTime(mPlaybackInfoModel.mStartTimeCmd).Date.AddSeconds(seconds);
            mAdapter.seekAndPlay(mRPBPlayer.getRPBChnlManager(), dt.ToString(CMD_TIME_FORMAT));
        }

        public void reloadTimerRPB()
        {
        }
        #endregion

        #region IMxRPBPlayerDelegate
        public void onRPBDoubleTap(MxRPBPlayer rpbPlayer)
        {
        }

        public void onRPBSingleTap(MxRPBPlayer rpbPlayer)
        {
        }

        public void onCameraError(string errorMsg)
        {
            // Playback errors go to showErrorMsg rather than showMessage.
            showErrorMsg(errorMsg);
        }

        public void onSwipeLeftDetect(object sender, EventArgs e)
        {
        }

        public void onSwipeRightDetect(object sender, EventArgs e)
        {
        }

        public void onSwipeUpDetect(object sender, EventArgs e)
        {
        }

        public void onSwipeDownDetect(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
