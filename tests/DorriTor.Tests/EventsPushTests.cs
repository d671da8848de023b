using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Firebase.Messaging;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    [Collection("AppData")]
    public class EventsPushTests : IMxSearchEventsTaskListener, IMxReceiveEventsTaskListner, IMxEnablePushTaskListener, IMxLoginTaskListener,
        IMxHomeAdapterListener, IMxNotificationConfigAdapterListener, IDisposable
    {
        /// <summary>
        /// This value goes to OnNewToken and must come back as the stored FCM token.
        /// </summary>
        private const string TOKEN = "fcm-token-events-push";
        private readonly Recorder mRecorder = new Recorder { Port = 0, Log = _ => { } };
        private readonly TaskCompletionSource<(int, List<MxEventsDBModel>)> mSearch = new TaskCompletionSource<(int, List<MxEventsDBModel>)>();
        private readonly TaskCompletionSource<int> mEnable = new TaskCompletionSource<int>();
        private readonly TaskCompletionSource<MxDeviceDBModel> mLogin = new TaskCompletionSource<MxDeviceDBModel>();
        /// <summary>
        /// Not readonly, because the push test replaces it before each further status query, since
        /// a completed TaskCompletionSource can't be set again.
        /// </summary>
        private TaskCompletionSource<(bool, string)> mStatus = new TaskCompletionSource<(bool, string)>();
        /// <summary>
        /// Incremented with Interlocked so calls from any thread are each counted. The paging test
        /// expects one per received page.
        /// </summary>
        private int mNotified;
        // The tasks under way: the app's screens hold theirs, and a task nothing holds may be collected before it answers.
        private readonly List<object> mTasks = new List<object>();

        public EventsPushTests(AppDataFixture fixture)
        {
            fixture.freshDatabase();
            SightApplication.mApplicationNew = new MxApplication();
            SightApplication.mSystemNotification = new MxSystemNotification(Application.Context);
            mRecorder.Start();
        }

        public void Dispose() => mRecorder.Stop();

        void IMxSearchEventsTaskListener.onEventsSearchResult(int errorCode, List<MxEventsDBModel> eventsList) => mSearch.TrySetResult((errorCode, eventsList));
        void IMxReceiveEventsTaskListner.onReceiveEvents(int errorCode, List<MxEventsDBModel> eventsList) { }
        void IMxEnablePushTaskListener.onEnablePushResult(int errorCode) => mEnable.TrySetResult(errorCode);
        void IMxLoginTaskListener.onLoginSuccess(MxLoginTask task, MxDeviceDBModel deviceDbModel) => mLogin.TrySetResult(deviceDbModel);
        /// <summary>
        /// A failed login faults the task, so awaiting it throws with the code and message and the
        /// test fails at once instead of at the timeout.
        /// </summary>
        void IMxLoginTaskListener.onLoginFail(MxLoginTask task, int errorCode, string errorMsg) => mLogin.TrySetException(new Exception("login failed " + errorCode + " " + errorMsg));
        void IMxHomeAdapterListener.onNotificationEventReceived() => Interlocked.Increment(ref mNotified);
        void IMxHomeAdapterListener.onChannelPollFailed(string message) { }
        void IMxHomeAdapterListener.updatePageNumber(int pageNo) { }
        void IMxHomeAdapterListener.makeCallWith(string phoneNumber) { }
        void IMxHomeAdapterListener.startTwoWayCommunication(MxTwoWayCommModel mCommModel) { }
        void IMxBaseAdapterListener.showMessage(string msg, bool isErrorMsg) { }
        void IMxBaseAdapterListener.indicatorMsg(bool wantToShow, string msg) { }
        void IMxNotificationConfigAdapterListener.onNotificationStatusResult(bool isSuccess, string errorMsg) => mStatus.TrySetResult((isSuccess, errorMsg));
        void IMxNotificationConfigAdapterListener.onEnableDisableNotificationResult(bool isSuccess, string errorMsg) { }

        private T keep<T>(T task)
        {
            mTasks.Add(task);
            return task;
        }

        /// <summary>
        /// If the 10 s delay wins, the assertion fails and names what was awaited. Otherwise the
        /// finished task is awaited again to yield its value or rethrow its exception.
        /// </summary>
        private static async Task<T> within<T>(Task<T> task, string what)
        {
            Assert.True(await Task.WhenAny(task, Task.Delay(10000)) == task, "no answer within 10 s: " + what);
            return await task;
        }

        /// <summary>
        /// Each call gives a new UUID with the recorder's user, password and MAC, so the device
        /// stored for disabling in the push test is a separate record from the logged-in one.
        /// </summary>
        private MxDeviceDBModel device()
        {
            return new MxDeviceDBModel
            {
                mDeviceUUID = Guid.NewGuid().ToString(), mDeviceName = "Recorder " + mRecorder.Port, mDeviceIdentifier = "127.0.0.1",
                mLocalIP = "127.0.0.1", mLocalPort = mRecorder.Port, mUsrNm = mRecorder.User, mPswd = mRecorder.Password, mDeviceMAC = mRecorder.Mac,
                mConnectionMode = MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_IP, mChannelList = new List<MxChannelDBModel>()
            };
        }

        /// <summary>
        /// Starts a login and requires a non-empty session. Because mLogin completes once, a test
        /// can use this only once.
        /// </summary>
        private async Task<MxDeviceDBModel> loggedIn()
        {
            keep(new MxLoginTask(device(), this, true)).startLoginTask();
            MxDeviceDBModel logged = await within(mLogin.Task, "login");
            Assert.False(string.IsNullOrEmpty(logged.mSession));
            return logged;
        }

        private static MxSearchEventsRequestModel request(DateTime start, DateTime end, string typeDecimal)
        {
            return new MxSearchEventsRequestModel { mDate = start.Date, mStartTime = start, mEndTime = end, mEventTypeDecimal = typeDecimal };
        }

        [Fact]
        public async Task SearchOverADayWithTypeFilterMergesLocalRecordingEvents()
        {
            MxDeviceDBModel dev = await loggedIn();
            DateTime now = DateTime.Now;
            // A local recording event ten minutes back is marked with event code 99, which sets it
            // apart from the recorder's events in the checks below.
            MxSightDBHelper.sharedInstance.insertLocalRecordingEventList(new List<MxEventsLRCDBModel> { new MxEventsLRCDBModel {
                mStartDateTime = now.AddMinutes(-10), mNvrName = dev.mDeviceName, mDeviceName = dev.mDeviceName, mDetails = "2", mAdvanceDetail = "Camera 2",
                mDeviceUUID = dev.mDeviceUUID, mEventType = MxEventType.CAMERA, mEvent = 99, isNewEvent = "0" } });

            // Searches from one day back to one minute ahead with type filter "1". The result must
            // hold three CAMERA events: two from the recorder for this device and the merged local
            // one, named "Camera - Local Recording".
            keep(new MxSearchEventsTask(dev, this)).startSearchEventsTask(dev, request(now.AddDays(-1), now.AddMinutes(1), "1"));
            (int error, List<MxEventsDBModel> events) = await within(mSearch.Task, "search");

            Assert.Equal(MxError.ERR_NONE, error);
            Assert.Equal(3, events.Count);
            Assert.All(events, e => Assert.Equal(MxEventType.CAMERA, e.mEventType));
            Assert.Equal(2, events.Count(e => e.mDeviceUUID == dev.mDeviceUUID && e.mEvent != 99));
            Assert.Equal("Camera - Local Recording", Assert.Single(events, e => e.mEvent == 99).mEventName);
        }

        [Theory]
        [InlineData("1", 0, 1)]
        [InlineData("8", 42, 0)]
        public async Task SearchWithoutRecorderEventsAnswers42UnlessLocalEventsFound(string typeDecimal, int expectedError, int expectedCount)
        {
            MxDeviceDBModel dev = await loggedIn();
            DateTime start = DateTime.Now.AddDays(-3);
            // The window is one hour, three days back, and only a local CAMERA event sits 30
            // minutes into it. With filter "1" that event is merged, giving code 0 and one event.
            // With "8" it is left out, giving code 42, "No Events found." and an empty list.
            MxSightDBHelper.sharedInstance.insertLocalRecordingEventList(new List<MxEventsLRCDBModel> { new MxEventsLRCDBModel {
                mStartDateTime = start.AddMinutes(30), mNvrName = dev.mDeviceName, mDeviceName = dev.mDeviceName, mDetails = "1",
                mDeviceUUID = dev.mDeviceUUID, mEventType = MxEventType.CAMERA, mEvent = 99, isNewEvent = "0" } });

            keep(new MxSearchEventsTask(dev, this)).startSearchEventsTask(dev, request(start, start.AddHours(1), typeDecimal));
            (int error, List<MxEventsDBModel> events) = await within(mSearch.Task, "search");

            Assert.Equal(expectedError, error);
            Assert.Equal(expectedCount, events.Count);
            if (error != 0)
            {
                Assert.Equal("No Events found.", MxErrorCodeHelper.getSharedInstance().getErrorMsg(error.ToString()));
            }
        }

        [Fact]
        public async Task ReceivedEventsArePagedWith51StoredAndAnnounced()
        {
            MxDeviceDBModel dev = await loggedIn();
            for (int i = 0; i < 9; i++)
            {
                // Nine CAMERA events on cameras 1 to 4 in turn, since 1 + i % 4 gives
                // 1,2,3,4,1,2,3,4,1.
                mRecorder.RaiseEvent("CAMERA", 1 + i % 4);
            }
            // A manager built with only the model receives the events. Setting a home adapter on
            // this listener as the current adapter routes the announcements to
            // onNotificationEventReceived.
            MxDeviceManager manager = new MxDeviceManager(null, dev, null);
            SightApplication.mApplicationNew.mCurrentAdapter = new MxHomeAdapter(this, SightApplication.mApplicationNew);
            List<int> codes = new List<int>();
            // Two receive tasks run one after the other, and each result is handed to the manager
            // before the wait completes. The first answers ERROR_MORE_EVENT_AVAILABLE and the
            // second ERR_NONE.
            foreach (int page in new[] { 1, 2 })
            {
                TaskCompletionSource<int> received = new TaskCompletionSource<int>();
                MxReceiveEventsTask task = new MxReceiveEventsTask(dev, new ReceiveRelay((code, list) => { manager.onReceiveEvents(code, list); received.TrySetResult(code); }));
                task.startReceiveEventTask(dev);
                codes.Add(await within(received.Task, "receive page " + page));
            }

            Assert.Equal(new[] { MxConstants.ERROR_MORE_EVENT_AVAILABLE, MxError.ERR_NONE }, codes);
            Assert.Equal(2, mNotified);
            // Both pages together leave 12 live events stored, all for this device, and give two
            // announcements.
            Assert.Equal(12, MxSightDBHelper.sharedInstance.getLiveEventCount());
            List<MxEventsDBModel> stored = MxSightDBHelper.sharedInstance.getLiveEventList();
            Assert.Equal(12, stored.Count);
            Assert.All(stored, e => Assert.Equal(dev.mDeviceUUID, e.mDeviceUUID));

            // Waits up to 5 s for the live event count to reach 0 and ignores the outcome. After
            // that, deleteReadLiveEvent must leave the list empty.
            SpinWait.SpinUntil(() => MxSightDBHelper.sharedInstance.getLiveEventCount() == 0, 5000);
            MxSightDBHelper.sharedInstance.deleteReadLiveEvent();
            Assert.Empty(MxSightDBHelper.sharedInstance.getLiveEventList());
        }

        /// <summary>
        /// Adapts a lambda to the receive listener so each page can get its own completion.
        /// </summary>
        private sealed class ReceiveRelay : IMxReceiveEventsTaskListner
        {
            private readonly Action<int, List<MxEventsDBModel>> mOnReceive;
            public ReceiveRelay(Action<int, List<MxEventsDBModel>> onReceive) { mOnReceive = onReceive; }
            public void onReceiveEvents(int errorCode, List<MxEventsDBModel> eventsList) => mOnReceive(errorCode, eventsList);
        }

        [Fact]
        public async Task PushEnabledWithTheTokenReadsBackAndStoredDeviceIsDisabled()
        {
            // The app is initialized first, then the new token is stored by the messaging service.
            SightApplication.mApplicationNew.init();
            new MxFirebaseMessagingService().OnNewToken(TOKEN);
            Assert.Equal(TOKEN, MxSightDBHelper.sharedInstance.getFCMToken());
            MxDeviceDBModel dev = await loggedIn();
            dev.mIsPushNotificationEnable = true;
            // The model's push flag is set before the adapter is built around it.
            MxNotificationConfigAdapter adapter = new MxNotificationConfigAdapter(this, dev, SightApplication.mApplicationNew);

            keep(new MxGetPushStatusTask(dev, adapter)).startGetPushStatusTask();
            // Before enabling, the status query must answer false with the "not enabled" message.
            Assert.Equal((false, "Push Notifications are not enabled"), await within(mStatus.Task, "status before enabling"));

            // Enabling must answer ERR_NONE, after which a fresh status query must report true
            // with an empty message.
            keep(new MxEnablePushTask(dev, this)).startEnablePushTask(true);
            Assert.Equal(MxError.ERR_NONE, await within(mEnable.Task, "enable"));
            mStatus = new TaskCompletionSource<(bool, string)>();
            keep(new MxGetPushStatusTask(dev, adapter)).startGetPushStatusTask();
            Assert.Equal((true, string.Empty), await within(mStatus.Task, "status after enabling"));

            // A second record for the same recorder is queued for disabling.
            // startDisablePushProcess must empty the queue within 10 s, and the status for dev
            // then reads false.
            MxSightDBHelper.sharedInstance.insertDisablePushDevice(device());
            SightApplication.mApplicationNew.startDisablePushProcess();
            Assert.True(SpinWait.SpinUntil(() => MxSightDBHelper.sharedInstance.getDisablePushDeviceList().Count == 0, 10000), "device still stored for disabling");
            mStatus = new TaskCompletionSource<(bool, string)>();
            keep(new MxGetPushStatusTask(dev, adapter)).startGetPushStatusTask();
            Assert.False((await within(mStatus.Task, "status after disabling")).Item1);
        }

        [Fact]
        public void PushMessageGivesNotificationWhoseIntentIsParsedIntoTheNotificationModel()
        {
            // The bundle mirrors a push for the recorder's MAC with its time as dd-MM-yyyy
            // HH:mm:ss.
            Bundle data = new Bundle();
            data.PutString("title", "Motion Detection");
            data.PutString("body", "Camera 1 motion");
            data.PutString("nvr_mac", mRecorder.Mac);
            data.PutString("date_time", "05-03-2025 10:15:30");
            data.PutString("category", "1");
            data.PutString("click_action", "notification_search");
            NotificationManager manager = (NotificationManager)Application.Context.GetSystemService(Android.Content.Context.NotificationService);
            // Clearing earlier notifications lets Single see only the one this message produces.
            manager.CancelAll();

            new MxFirebaseMessagingService().OnMessageReceived(new RemoteMessage(data));

            Notification shown = Assert.Single(manager.Active.Values);
            Assert.Equal("Motion Detection", shown.Extras.GetString(Notification.ExtraTitle));
            // The shown notification's tap intent goes to a new event list activity. OnCreate is
            // invoked with a null bundle, and the private adapter is read back so its parsed model
            // can be checked for the MAC and the date.
            Android.Content.Intent tap = shown.ContentIntent.Intent;
            MxEventLogListActivity activity = new MxEventLogListActivity { Intent = tap };
            typeof(MxEventLogListActivity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });
            MxEventLogListAdapter adapter = (MxEventLogListAdapter)typeof(MxEventLogListActivity).GetField("mAdapter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(activity);

            Assert.Equal(mRecorder.Mac, adapter.mNotificationDataModel.mDeviceMAC);
            Assert.Equal("05-03-2025 10:15:30", adapter.mNotificationDataModel.mEventDate);
        }
    }
}
