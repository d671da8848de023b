/*
 * Tests that settings and favourites survive a restart, using the hosted app together with direct
 * calls to adapters and the database helper. No host runs until a test calls start. start stops
 * any running host and launches a fresh process on the same mData, so a second call acts as an app
 * restart that reads what the first run saved. The favourites test puts a two-camera device
 * straight into the database. It then creates, renames, opens, makes the start view and deletes a
 * favourite, and checks database and application state between the UI steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AndroidHost;
using MeldaLor;
using Xunit;

namespace DorriTor.Tests
{
    [Collection("host")]
    public class SettingsFavouritesTests : IDisposable
    {
        readonly string mData = Path.Combine(Path.GetTempPath(), "dorritor-test-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This field is not readonly because start replaces it, and it stays null if a test never
        /// calls start, which is why Dispose uses ?.
        /// </summary>
        Host mHost;

        public void Dispose()
        {
            mHost?.Stop();
            try { Directory.Delete(mData, true); } catch (IOException) { }
        }

        Host start(string activity)
        {
            // The old host is stopped first so that only one host uses mData at a time.
            mHost?.Stop();
            TestApp.freshProcess();
            mHost = new Host(TextWriter.Null) { DataDir = mData };
            mHost.Launch(activity);
            return mHost;
        }

        [Fact]
        public void LayoutAndSequenceIntervalHoldAfterRestartAndTheAppStartsWithThem()
        {
            start("MxSettingsActivity");
            mHost.Do("item lv_setting 0");
            mHost.Do("item lvDisplaySettings 1");
            Assert.Contains("tvValue \"4 x 4\"", mHost.Do("item lv_model_list 3"));
            mHost.Do("back");
            mHost.Do("item lv_setting 1");
            mHost.Do("item lv_setting 0");
            Assert.Contains("tvValue \"30 In seconds\"", mHost.Do("item lv_model_list 2"));
            // Waits before the restart below, which reads both choices back from mData.
            mHost.Do("wait 300");

            start("MxSettingsActivity");
            Assert.Contains("tvValue \"4 x 4\"", mHost.Do("item lv_setting 0"));
            mHost.Do("back");
            Assert.Contains("tvValue \"30 In seconds\"", mHost.Do("item lv_setting 1"));
            // Both choices must show on screen and in the application state. The interval is
            // stored as an index into mSequenceOptions, and that entry must be 30.
            MxApplication app = SightApplication.mApplicationNew;
            Assert.Equal(MxConstants.LayoutMode_e.LayoutMode_4X4, app.mCurrLayoutMode);
            Assert.Equal(30, app.mSequenceOptions[app.mSettingManager.mSettingInfoModal.mPreferredSequenceTimeIntervalIndex]);
        }

        [Fact]
        public void CaptionRowTapTogglesTheCaptionSettingAsItsCheckBoxDoes()
        {
            start("MxDisplaySettingsActivity");
            // A tap on row 2 must tick the checkbox, the same as tapping the box itself; the
            // second start checks that the tick survives a restart.
            Assert.Contains("checkbox_setting [x]", mHost.Do("item lvDisplaySettings 2"));
            start("MxDisplaySettingsActivity");
            Assert.Contains("checkbox_setting [x]", mHost.Screen());
        }

        [Fact]
        public void FavouriteWithTwoCamerasIsCreatedRenamedOpenedMadeTheStartViewAndDeleted()
        {
            // Storage is pointed at mData before seeding, so the device saved here is in the same
            // place the later host (DataDir = mData) reads from.
            Android.App.Application.DataRoot = mData;
            TestApp.freshProcess();
            // mModelChCnt is 2, matching the two channels attached below.
            var device = new MxDeviceDBModel { mDeviceUUID = Guid.NewGuid().ToString(), mDeviceName = "Shop", mLocalIP = "127.0.0.1", mLocalPort = 1, mModelChCnt = 2 };
            device.mChannelList = new List<MxChannelDBModel>
            {
                new MxChannelDBModel { mDeviceUUID = device.mDeviceUUID, mChannelID = "1", mChannelName = "Camera 1" },
                new MxChannelDBModel { mDeviceUUID = device.mDeviceUUID, mChannelID = "2", mChannelName = "Camera 2" }
            };
            MxSightDBHelper.sharedInstance.insertData(device);

            start("MxDeviceListActivity");
            mHost.Do("tap img_chkbox");
            mHost.Do("tap ivAddToMyView");
            mHost.Do("type edit_view_name Front");
            Assert.Contains("\"Favourite has been added successfully.\"", mHost.Do("tap btn_ok"));
            MxFavouriteDBModel fav = Assert.Single(MxSightDBHelper.sharedInstance.getFavouritesList());
            // The favourite takes both channels of the checked device, in channel order.
            Assert.Equal(new[] { "1", "2" }, fav.mChannelList.Select(c => c.mChannelID));

            fav.mFavouriteName = "Gate";
            // The rename goes through the adapter instead of the UI; the list screen must then
            // show the new name and the count "2 cameras".
            new MxAddToFavouriteAdapter(SightApplication.mApplicationNew).editFavourite(fav);
            string screen = mHost.Do("start MxFavouriteActivity");
            Assert.Contains("favlist_item_devicename_textview \"Gate\"", screen);
            Assert.Contains("\"2 cameras\"", screen);

            mHost.Do("item lstFavourite 0");
            MxApplication app = SightApplication.mApplicationNew;
            Assert.IsType<MxDeviceListActivity>(mHost.Top);
            Assert.Equal(fav.mFavouriteId, app.mFavouriteViewId);
            Assert.Equal(MxConstants.ViewMode_e.ViewMode_MYVIEW, app.mCurrViewMode);
            Assert.Equal(new[] { "1", "2" }, app.mSelectedChannelList.Take(2).Select(c => c.mChannelID));
            // The id is cleared, so the next checks show that the adapters set it again
            // themselves.
            app.mFavouriteViewId = string.Empty;
            var favourites = new MxFavouriteListAdapter(app);
            MxFavouriteDBModel opened = favourites.getFavouritesList(true)[0];
            favourites.startLiveStreamOfFavouriteView(opened);
            // Opening the favourite through the adapter keeps both of its channels.
            Assert.Equal(2, opened.mChannelList.Count);

            mHost.Do("start MxFavouriteActivity");
            mHost.Do("tap favlist_item_fav_btn");
            // The star button stores this favourite as mMostFavouriteId in the settings record.
            Assert.Equal(fav.mFavouriteId, MxSightDBHelper.sharedInstance.getSettingInfoDBModel().mMostFavouriteId);
            app.mFavouriteViewId = string.Empty;
            // With the view id cleared, the splash adapter picks the default live view and fills
            // mFavouriteViewId back in from the stored favourite.
            Assert.Equal(HomePageAction.LIVE_VIEW_DEFAULT, new MxSplashAdapter(app).mHomeAction);
            Assert.Equal(fav.mFavouriteId, app.mFavouriteViewId);

            mHost.Do("tap favlist_item_delete_btn");
            // After the delete is confirmed, the screen shows the empty-list prompt and the
            // database holds no favourites.
            Assert.Contains("txtInformation \"Select Cameras to create a Favourite\"", mHost.Do("tap BtnOk"));
            Assert.Empty(MxSightDBHelper.sharedInstance.getFavouritesList());
        }
    }
}
