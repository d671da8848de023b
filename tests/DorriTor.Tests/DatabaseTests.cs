/*
 * Tests the app database through a fresh instance from the shared AppData fixture in each test.
 * They cover inserting, finding, renaming and deleting devices, favourites that follow device
 * deletion, an event search across a month boundary, and upgrading an older storage version. The
 * AppData collection keeps these tests from running in parallel with others in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MeldaLor;
using Newtonsoft.Json;
using Xunit;

namespace DorriTor.Tests
{
    [Collection("AppData")]
    public class DatabaseTests
    {
        readonly AppDataFixture mFixture;

        public DatabaseTests(AppDataFixture fixture) { mFixture = fixture; }

        /// <summary>
        /// Channels are numbered from 1 and named name plus number, e.g. Gate1 and Gate2. Each
        /// carries the device's mDeviceUUID as it stands when the helper runs.
        /// </summary>
        static MxDeviceDBModel device(string name, int chCnt)
        {
            var dev = new MxDeviceDBModel { mDeviceName = name, mLocalIP = "127.0.0.1" };
            dev.mChannelList = Enumerable.Range(1, chCnt).Select(i => new MxChannelDBModel { mChannelID = i.ToString(), mChannelName = name + i, mDeviceUUID = dev.mDeviceUUID }).ToList();
            return dev;
        }

        [Fact]
        public void DevicesAreInsertedFoundUpdatedAndDeleted()
        {
            var db = mFixture.freshDatabase();
            MxDeviceDBModel gate = device("Gate", 2), yard = device("Yard", 1);

            // A first updateData returns 0 and assigns mStrKey, checked just below.
            Assert.Equal(0, db.updateData(gate));
            Assert.Equal(0, db.updateData(yard));
            Assert.NotEmpty(gate.mStrKey);
            // The list keeps insertion order.
            Assert.Equal(new[] { "Gate", "Yard" }, db.getDeviceConfigList().Select(d => d.mDeviceName));

            gate.mDeviceName = "Gate 2";
            // Saving the same object again updates it in place, so the count stays 2.
            db.updateData(gate);
            Assert.Equal(2, db.getDeviceConfigList().Count);
            var found = db.getDeviceConfigById(gate.mDeviceUUID);
            Assert.Equal(("Gate 2", "127.0.0.1", 2), (found.mDeviceName, found.mLocalIP, found.mChannelList.Count));

            Assert.True(db.deleteDeviceConfiguaration(gate));
            Assert.Null(db.getDeviceConfigById(gate.mDeviceUUID));
            Assert.Equal(new[] { "Yard" }, db.getDeviceConfigList().Select(d => d.mDeviceName));
        }

        [Fact]
        public void FavouritesFollowTheirDevicesAndCanBeRenamedAndDeleted()
        {
            var db = mFixture.freshDatabase();
            MxDeviceDBModel gate = device("Gate", 2), yard = device("Yard", 1);
            db.updateData(gate);
            db.updateData(yard);
            // Mixed holds three channels: Gate1, Gate2 and Yard1.
            var mixed = new MxFavouriteDBModel { mFavouriteName = "Mixed", mChannelList = gate.mChannelList.Concat(yard.mChannelList).ToList() };
            var gateOnly = new MxFavouriteDBModel { mFavouriteName = "Gate only", mChannelList = gate.mChannelList.ToList() };
            Assert.True(db.insertFavouritesConfiguration(mixed));
            db.insertFavouritesConfiguration(gateOnly);

            mixed.mFavouriteName = "Front";
            Assert.True(db.updateFavouritesConfiguration(mixed));
            Assert.Equal(new[] { "Front:3", "Gate only:2" }, db.getFavouritesList().Select(f => f.mFavouriteName + ":" + f.mChannelList.Count));

            // Deleting the device removes the favourite made only of its channels and strips its
            // channels from Mixed, leaving Yard1.
            db.deleteDeviceConfiguaration(gate);
            var left = db.getFavouritesList().Single();
            Assert.Equal("Front: Yard1", left.mFavouriteName + ": " + string.Join(",", left.mChannelList.Select(c => c.mChannelName)));

            Assert.True(db.deleteFavouritesConfiguration(left));
            Assert.Empty(db.getFavouritesList());
            left.mFavouriteName = "Back";
            // Updating a deleted favourite fails instead of recreating it.
            Assert.False(db.updateFavouritesConfiguration(left));
        }

        [Fact]
        public void LocalRecordingEventsAreFoundAcrossTheEndOfAMonth()
        {
            var db = mFixture.freshDatabase();
            MxDeviceDBModel gate = device("Gate", 1);
            db.insertLocalRecordingEventList(new List<MxEventsLRCDBModel> {
                new MxEventsLRCDBModel { mStartDateTime = new DateTime(2026, 1, 31, 12, 0, 0), mNvrName = "Gate", mDeviceUUID = gate.mDeviceUUID, mEventType = MxEventType.CAMERA } });

            // The window runs from 23:00 the day before the event to 01:00 on the first of the
            // next month, so the search must span both months.
            var request = new MxSearchEventsRequestModel { mStartTime = new DateTime(2026, 1, 30, 23, 0, 0), mEndTime = new DateTime(2026, 2, 1, 1, 0, 0) };
            Assert.Single(db.getLocalRecordingEventList(request, gate));
        }

        [Fact]
        public void OlderVersionIsUpgradedAndItsFolderDropped()
        {
            string dbStorage = null;
            var old = device("Old NVR", 1);
            old.mIsFallbackToRelayEnable = false;
            // The callback seeds storage before the database opens: folder 9 holds one JSON line
            // per device in a file named after the model type, and the journal names version 9.
            var db = mFixture.freshDatabase(path =>
            {
                dbStorage = path;
                Directory.CreateDirectory(Path.Combine(path, "9"));
                File.WriteAllLines(Path.Combine(path, "9", nameof(MxDeviceDBModel)), new[] { JsonConvert.SerializeObject(old) });
                File.WriteAllLines(Path.Combine(path, ".journal"), new[] { "9 SatatyaSight" });
            });

            var upgraded = db.getDeviceConfigById(old.mDeviceUUID);
            // The upgrade keeps the stored fields, but mIsFallbackToRelayEnable comes back true
            // although it was saved false.
            Assert.Equal(("Old NVR", "127.0.0.1", true), (upgraded.mDeviceName, upgraded.mLocalIP, upgraded.mIsFallbackToRelayEnable));
            Assert.Single(db.getDeviceConfigList());
            // After the upgrade the old version's folder is gone and the journal reads version 10.
            Assert.False(Directory.Exists(Path.Combine(dbStorage, "9")));
            Assert.Equal(new[] { "10 SatatyaSight" }, File.ReadAllLines(Path.Combine(dbStorage, ".journal")));
        }
    }
}
