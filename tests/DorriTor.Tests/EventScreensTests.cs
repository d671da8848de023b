using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    [Collection("host")]
    public class EventScreensTests : RecorderHostTests
    {
        public EventScreensTests() : base("MxDeviceListActivity")
        {
        }

        [Fact]
        public void SearchOverTheDayWithCameraFilter_ListsOnlyCameraEvents()
        {
            // The camera event must exist before the search for it to appear in the results.
            mRecorder.RaiseEvent("CAMERA", 1);
            mHost.Do("start MxEventLogSearchActivity");
            // Sets the day from 0:00 to 23:59 with the time picker, confirming each time with
            // Button1, then picks four filter items and confirms with tvDone.
            foreach (string step in new[] { "tap llStartTime", "type timePicker 0:00", "tap Button1", "tap llEndTime", "type timePicker 23:59", "tap Button1",
                "tap llEvents", "item filterList 2", "item filterList 4", "item filterList 5", "item filterList 8", "tap tvDone" })
                mHost.Do(step);
            Assert.Contains("tvSelectdEvent \"CAMERA\"", mHost.Screen());
            mHost.Do("tap btnSearch");
            // Do returns the screen dump taken after the wait.
            string screen = mHost.Do("wait 500");
            Assert.IsType<MxEventLogListActivity>(mHost.Top);
            Assert.Contains("title \"Motion Detection - Active\"", screen);
            // Events of other types must not pass the filter.
            Assert.DoesNotContain("Power ON", screen);

            // another search screen's adapter, disposed as its finalizer does, leaves these results to the list screen
            new MxEventLogSearchAdapter(null, SightApplication.mApplicationNew).dispose();
            // The static list is shared between adapters, so disposing another one must leave
            // these results.
            Assert.Contains(MxEventLogSearchAdapter.searchedEventsList, e => e.mEventType == MxEventType.CAMERA);
        }

        [Fact]
        public void PushInBackground_NotificationTapOpensTheRecordersEvents()
        {
            // Back sends the app to the background, so the push arrives as a notification.
            mHost.Do("back");
            // The push names the recorder by its MAC and carries the current time in the
            // dd-MM-yyyy HH:mm:ss form.
            string screen = mHost.Do($"push title=\"Motion Detection\" body=\"Camera 1\" nvr_mac={mRecorder.Mac} date_time=\"{DateTime.Now:dd-MM-yyyy HH:mm:ss}\" category=event click_action=notification_search");
            Assert.Contains("#1 \"Motion Detection\" \"Camera 1\"", screen);
            mHost.Do("notification 1");
            screen = mHost.Do("wait 500");
            Assert.IsType<MxEventLogListActivity>(mHost.Top);
            Assert.Contains("title \"Power ON - Alert\"", screen);
            // The notification list is closed once the tapped notification opens the app.
            Assert.DoesNotContain("== notifications", screen);
        }

        [Fact]
        public void PushTappedAfterTheBackgroundLogout_SearchesOnceLoggedInAgain()
        {
            mHost.Do("back");
            // Waits 32 s in the background, long enough for the app to log out of the recorder.
            mHost.Do("wait 32000");
            Assert.Contains(mRecorderLog, l => l.Contains("|LOGOUT|"));
            mHost.Do($"push title=\"Motion Detection\" body=\"Camera 1\" nvr_mac={mRecorder.Mac} date_time=\"{DateTime.Now:dd-MM-yyyy HH:mm:ss}\" category=event click_action=notification_search");
            mHost.Do("notification 1");
            // A longer wait leaves time to log in again before searching.
            string screen = mHost.Do("wait 1500");
            Assert.IsType<MxEventLogListActivity>(mHost.Top);
            Assert.Contains("title \"Power ON - Alert\"", screen);
        }

        [Fact]
        public void PushSettingOfTheDeviceFormIsEnabledReadBackAndDisabledOnTheRecorder()
        {
            mHost.Do("tap img_conf_info");
            mHost.Do("wait 500");
            // Enables push notification from the device form, saves with tvActionRight, reopens
            // the form to read the setting back, then disables it and saves.
            mHost.Do("tap rl_push_noti");
            Assert.IsType<MxNotificationConfigActivity>(mHost.Top);
            mHost.Do("wait 500");
            mHost.Do("tap rlPushNotification");
            mHost.Do("tap tvActionRight");
            mHost.Do("wait 500");
            mHost.Do("tap rl_push_noti");
            Assert.Contains("imgNotifyCheckBox <checkbox_on>", mHost.Do("wait 500"));
            mHost.Do("tap rlPushNotification");
            mHost.Do("tap tvActionRight");
            mHost.Do("wait 500");
            // The recorder must see an enable command with 1 and then one with 0, taken as the
            // first character after the marker.
            Assert.Equal(new[] { "1", "0" }, mRecorderLog.Where(l => l.Contains("|ENABLE_PUSH|")).Select(l => l.Split("|ENABLE_PUSH|")[1].Substring(0, 1)));
        }

        [Fact]
        public void OpenReceivedEventsListShowsTheEventsOfTheNextPoll()
        {
            mHost.Do("start MxEventNotificationListActivity");
            RecorderEvent raised = mRecorder.RaiseEvent("CAMERA", 1);
            // Waits 11 s so the next poll fetches the raised event.
            string screen = mHost.Do("wait 11000");
            Assert.Contains("tvEventStartTime \"" + raised.mTime.ToString("dd-MM-yyyy HH:mm:ss") + "\"", screen);
            Assert.Contains("tvEmpty \"You have no notification yet\" [gone]", screen);

            mHost.Do("tap ivFilter");
            mHost.Do("item listView_EventFilter 1");
            var manager = ((MxEventNotificationListActivity)mHost.Top).SupportFragmentManager;
            var state = new Android.OS.Bundle();
            // Saves the open filter's state the way the system does before a rotation.
            manager.FindFragmentByTag("Filter").OnSaveInstanceState(state);
            string before = dialog(mHost.Screen());
            mHost.Do("back");
            // a rotation re-creates the open filter by its parameterless constructor and hands it the saved state
            var again = (MxReceiveEventFilterDialogFragment)Activator.CreateInstance(typeof(MxReceiveEventFilterDialogFragment));
            again.OnCreate(state);
            again.Show(manager, "Filter");
            Assert.Equal(before, dialog(mHost.Screen()));
        }

        static string dialog(string screen)
        {
            // Keeps the dump from the dialog marker on; without an open dialog IndexOf returns -1
            // and Substring throws.
            return screen.Substring(screen.IndexOf("== dialog"));
        }
    }
}
