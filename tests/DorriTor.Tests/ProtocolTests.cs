/*
 * Checks MxCommandBuilder output and MxResponseParser input against frames built from control
 * characters. msg and head write a start byte and the tokens, each followed by a field separator,
 * and msg adds an end byte. Tests append SOT/EOT tables and SOI/EOI records to head where a
 * message carries them. device builds a model with a session, a type number and numbered channels
 * that point back at it. Login tests reset the database through the shared AppDataFixture and
 * store a notification token, which the builder reads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MeldaLor;
using Xunit;
using Cmd = MeldaLor.MxCommandBuilder;

namespace DorriTor.Tests
{
    [Collection("AppData")]
    public class ProtocolTests
    {
        /// <summary>
        /// These are the frame control characters: message start/end, table start/end, record
        /// start/end, the field separator, and the value separator used inside a field.
        /// </summary>
        const char SOM = '\u0001', EOM = '\u0004', SOT = '\u0002', EOT = '\u0003', SOI = '\u001C', EOI = '\u001D', FSP = '\u001E', FVS = '\u001F';
        const string SHA_1234 = "03ac674216f3e15c761ee1a5e255f067953623c8b388b4459e13f978d7c846f4";
        readonly AppDataFixture mFixture;

        public ProtocolTests(AppDataFixture fixture) { mFixture = fixture; }

        /// <summary>
        /// msg("A", 7) gives SOM A FSP 7 FSP EOM, because every token, the last one too, is
        /// followed by FSP.
        /// </summary>
        static string msg(params object[] tokens) => head(tokens) + EOM;
        static string head(params object[] tokens) => SOM + string.Concat(tokens.Select(t => t + FSP.ToString()));

        static MxDeviceDBModel device(string session = "123456", int typeNo = 1, int chCnt = 4)
        {
            var dev = new MxDeviceDBModel { mSession = session, mModelDeviceTypeNo = typeNo, mModelChCnt = chCnt };
            // Channel ids run from 1 to chCnt, each linked back to the device by UUID and by
            // reference.
            dev.mChannelList = Enumerable.Range(1, chCnt).Select(i => new MxChannelDBModel { mChannelID = i.ToString(), mDeviceUUID = dev.mDeviceUUID, mDeviceRefObj = dev }).ToList();
            return dev;
        }

        [Theory]
        [InlineData(MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_IP, "D", "REQ_LOG|28573|admin|1234")]
        [InlineData(MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_DDNS, "N", "REQ_LOG|28575|admin|1234|fcm-token")]
        [InlineData(MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P, null, "REQ_LOG|28575|admin|" + SHA_1234 + "|fcm-token")]
        public void LoginCommandPicksSmartCodePasswordAndToken(MxDeviceDBModel.MxDeviceConnectionMode_e mode, string deviceType, string expected)
        {
            // Each row gets a fresh database holding the token, so rows do not see each other's
            // settings.
            mFixture.freshDatabase().saveAppSettingsInformation(new MxDBAppSettingsModel { mNotificationToken = "fcm-token" });
            var dev = new MxDeviceDBModel { mConnectionMode = mode, mDeviceType = deviceType, mPswd = "1234" };

            // The expected text is split on '|' into tokens. IP mode with type D sends 28573 and
            // no token, DDNS with type N sends 28575 and the token, and P2P sends 28575 with
            // SHA_1234 in place of the plain password.
            Assert.Equal(msg(expected.Split('|')), Cmd.getDeviceCommand(Cmd.MxDeviceCommand.LOGIN, dev));
        }

        /// <summary>
        /// Type 0 without the DVR Ti flag asks for 4|1|4|1|1. Type 0 with the flag, and type 1,
        /// both ask for 17|1, then the channel count, then 2|3.
        /// </summary>
        [Theory]
        [InlineData(0, false, 4, "4|1|4|1|1")]
        [InlineData(0, true, 8, "17|1|8|2|3")]
        [InlineData(1, false, 16, "17|1|16|2|3")]
        public void ConfigCommandAsksTheTableForTheDeviceType(int typeNo, bool dvrTi, int chCnt, string table)
        {
            var dev = device("s1", typeNo, chCnt);
            dev.mbIsDVRTiModel = dvrTi;
            // The table tokens sit between SOT and EOT, each followed by FSP, after the GET_CFG
            // header with the session.
            string expected = head("GET_CFG", "s1") + SOT + string.Concat(table.Split('|').Select(t => t + FSP)) + EOT + EOM;

            Assert.Equal(expected, Cmd.getDeviceCommand(Cmd.MxDeviceCommand.GET_CONFIGURATION, dev));
        }

        [Fact]
        public void LiveCommandsCarryChannelAndStreamType()
        {
            var dev = device();
            var param = new Dictionary<MxConstants.CMD_DICT_PARAM_e, string> { { MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE, "1" } };

            // Channel index 2 is channel id 3, and the stream type comes from the parameter
            // dictionary.
            Assert.Equal(msg("SET_CMD", "123456", "SRT_LV_STRM", "3", "1"), Cmd.getChannelCommand(Cmd.MxChannelCommand.START_LIVE_STREAM, dev.mChannelList[2], param));
            Assert.Equal(msg("SET_CMD", "123456", "STP_LV_STRM", "3", "1"), Cmd.getChannelCommand(Cmd.MxChannelCommand.STOP_LIVE_STREAM, dev.mChannelList[2], param));
        }

        [Fact]
        public void PlaybackCommandsSearchOpenAndPlay()
        {
            var dev = device();
            var search = new MxRPBSearchTaskDataModel { mCamNo = "2", mType = "1", mStartTime = "01012024000000", mEndTime = "01012024235959", mNoOfRecords = "20" };
            var req = new MxRPBRequestModel
            {
                mDeviceType = MxDeviceDBModel.MxDeviceType_e.DEVICE_TYPE_NVR, mStartTime = "01012024100000", mEndTime = "01012024101500",
                mchannelID = "2", mType = "1", mOverlapIndicator = "0", mHDDIndicator = "1", mRPBSessionID = "77", dir = 0, playTime = "01012024100500", audio = 1, speed = -1
            };

            // The search tokens follow the order of getPropArray. GET_PLY_STRM_ID sends times,
            // channel, type and the overlap and HDD indicators. PLY_RCD_STRM sends the RPB session
            // 77, the direction and the play time, then two more fields.
            Assert.Equal(msg("SET_CMD", "123456", "SEARCH_RCD_DATA", "2", "1", "01012024000000", "01012024235959", "20"),
                Cmd.getDeviceCommand(Cmd.MxDeviceCommand.RPB_SEARCH, dev, search.getPropArray()));
            Assert.Equal(msg("SET_CMD", "123456", "GET_PLY_STRM_ID", "01012024100000", "01012024101500", "2", "1", "0", "1"),
                Cmd.getRPBCommand(Cmd.MxRPBCommand.GET_PLAY_STREAM_ID, dev.mChannelList[1], req));
            Assert.Equal(msg("SET_CMD", "123456", "PLY_RCD_STRM", "77", "0", "01012024100500", "1", "0"),
                Cmd.getRPBCommand(Cmd.MxRPBCommand.PLAY_RPB_STREAM, dev.mChannelList[1], req));
        }

        [Fact]
        public void LoginReplyV1FillsSessionModelAndVersions()
        {
            var dev = new MxDeviceDBModel();
            byte[] reply = Encoding.UTF8.GetBytes(msg("ACK_LOG", "0", "123456", "N-M3-16", "V1R0", "V2R3", "30", "20"));

            Assert.Equal(0, MxResponseParser.parseLoginResponse(reply, dev));
            // The model text N-M3-16 splits into type N, type number 1, category M, category type
            // 1, category number 3 and 16 channels. The comm version V2R3 becomes 2.3.
            Assert.Equal(("123456", "N", 1, "M", 1, 3, 16), (dev.mSession, dev.mDeviceType, dev.mModelDeviceTypeNo, dev.mModelDeviceCat, dev.mModelDeviceCatType, dev.mModelCatNo, dev.mModelChCnt));
            // In this V1 reply the sixth token gives mKlvTime 30 and the seventh gives mRspTime
            // 20.
            Assert.Equal(("V1R0", 2.3f, 30, 20, true), (dev.mSWversion, dev.mCommVersionFlt, dev.mKlvTime, dev.mRspTime, dev.mbSubStreamSupported));
        }

        [Fact]
        public void LoginReplyV2ReadsFixedColumns()
        {
            var dev = new MxDeviceDBModel();
            // The fixed columns hold status 000, session 654321, software 0203 (V02R03) and comm
            // 0201 (V02R01). Then come 30 and 20, which this layout reads as mRspTime then
            // mKlvTime, the reverse of V1. The variant 07 sits at columns 66–67 of an 80-character
            // field.
            string v2 = ("000" + "654321" + "0203" + "0201" + "30" + "20" + "16" + "00" + "16" + "00" + "00").PadRight(66, '0') + "07";
            byte[] reply = Encoding.UTF8.GetBytes(msg("ACK_LOG", v2.PadRight(80, '0')));

            Assert.Equal(0, MxResponseParser.parseLoginResponse(reply, dev));
            Assert.Equal(("654321", "V02R03", "V02R01", 30, 20), (dev.mSession, dev.mSWversion, dev.mCommVersion, dev.mRspTime, dev.mKlvTime));
            // The same reply yields device type N, model D-L4-16, 16 channels and the DVR Ti flag.
            Assert.Equal(("N", "D-L4-16", 16, true, "07"), (dev.mDeviceType, dev.mModel, dev.mModelChCnt, dev.mbIsDVRTiModel, dev.mProductVeriant));
        }

        [Theory]
        [InlineData("06010404", true)]
        [InlineData("06010403", false)]
        [InlineData(null, false)]
        public void TwoWayAudioNeedsAV2LoginWithSoftware61AndComm44(string versions, bool supported)
        {
            var dev = new MxDeviceDBModel();
            // The null row uses a V1 reply with software 6.1 and comm 4.4, which still gives no
            // support. The two V2 rows differ only in the comm version, 0404 against 0403.
            string reply = versions == null ? msg("ACK_LOG", "0", "123456", "N-M3-4", "V6R1", "V4R4", "30", "30")
                : msg("ACK_LOG", ("000123456" + versions + "3030" + "04" + "00" + "04" + "00" + "04").PadRight(80, '0'));
            Assert.Equal(0, MxResponseParser.parseLoginResponse(Encoding.UTF8.GetBytes(reply), dev));
            Assert.Equal(supported, MxApplication.isTwoWayCommSupported(new MxChannelDBModel { mChannelID = "1", mDeviceRefObj = dev }));
        }

        [Fact]
        public void BadStatusStopsLoginAndConfig()
        {
            var dev = device(session: null);
            var before = dev.mChannelList;
            List<MxPair> pairs = null;

            // A nonzero login status is returned as is and leaves the session unset.
            Assert.Equal(5, MxResponseParser.parseLoginResponse(Encoding.UTF8.GetBytes(msg("ACK_LOG", "5")), dev));
            Assert.Null(dev.mSession);
            Assert.Equal(10, MxResponseParser.parseGetConfigResponse(msg("RPL_CFG", "10"), ref pairs, dev));
            // Status 0 with a table holding only 17 and no channel records fails and keeps the
            // same channel list object.
            Assert.Equal(MxError.ERR_FAILED, MxResponseParser.parseGetConfigResponse(head("RPL_CFG", "0") + SOT + "17" + EOT + EOM, ref pairs, dev));
            Assert.Same(before, dev.mChannelList);
            // A header with no fields fails.
            Assert.Equal(MxError.ERR_FAILED, MxResponseParser.parseHeaderErrorMsg(SOM + "RPL_CMD" + EOM));
        }

        [Fact]
        public void ConfigReplyBuildsTheChannelList()
        {
            var dev = device(chCnt: 0);
            List<MxPair> pairs = null;
            // Each channel record holds the id, then a field with two FVS-separated values (2 and
            // the name). It ends with a field whose second value picks IP_CAMERA for 1 and
            // ANALOG_CAMERA for 0.
            string reply = head("RPL_CFG", "0") + SOT + "17" + FSP
                + SOI + "1" + FSP + "2" + FVS + "Gate" + FSP + "3" + FVS + "1" + FSP + EOI
                + SOI + "2" + FSP + "2" + FVS + "Yard" + FSP + "3" + FVS + "0" + FSP + EOI + EOT + EOM;

            Assert.Equal(0, MxResponseParser.parseGetConfigResponse(reply, ref pairs, dev));
            Assert.Equal(new[] { "1:Gate:IP_CAMERA", "2:Yard:ANALOG_CAMERA" },
                dev.mChannelList.Select(c => c.mChannelID + ":" + c.mChannelName + ":" + c.mCameraType));
            Assert.All(dev.mChannelList, c => Assert.Equal(dev.mDeviceUUID, c.mDeviceUUID));
        }

        [Fact]
        public void RightsReplySetsPlaybackAndMonitoringPerChannel()
        {
            var dev = device(chCnt: 2);

            // A record holding 1, 12 and 4 gives channel 1 both rights and channel 2 playback
            // only.
            Assert.Equal(0, MxResponseParser.parseUserRights(head("RPL_CMD", "0") + SOI + "1" + FSP + "12" + FSP + "4" + FSP + EOI + EOM, dev));
            Assert.Equal(new[] { (true, true), (true, false) }, dev.mChannelList.Select(c => (c.mHasPlaybackRights, c.mHasMonitoringRights)));
        }

        [Fact]
        public void PlaybackSearchReplyListsRecordings()
        {
            var dev = device(chCnt: 2);
            List<MxPlayBackInfoModel> list = null;
            // Status 50 comes back as ERROR_MORE_DATA_AVAILABLE. Each record gives index, start,
            // end, channel, type, and the overlap and HDD indicators. So the first record points
            // at channel 2 (list index 1) and shows its times as HH:mm:ss.
            string reply = head("RPL_CMD", "50")
                + SOI + "1" + FSP + "01012024101500" + FSP + "01012024103000" + FSP + "2" + FSP + "1" + FSP + "0" + FSP + "1" + FSP
                + SOI + "2" + FSP + "01012024110000" + FSP + "01012024111000" + FSP + "1" + FSP + "4" + FSP + "1" + FSP + "0" + FSP + EOM;

            Assert.Equal(MxConstants.ERROR_MORE_DATA_AVAILABLE, MxResponseParser.parseSearchPlayBackResponse(reply, ref list, dev));
            Assert.Equal(2, list.Count);
            Assert.Equal(("10:15:00", "10:30:00", "01012024101500", "1", "0", "1"), (list[0].mStartTime, list[0].mEndTime, list[0].mStartTimeCmd, list[0].mType, list[0].mOverlapIndicator, list[0].mHDDIndicator));
            Assert.Same(dev.mChannelList[1], list[0].mchannelModel);
            Assert.Same(dev.mChannelList[0], list[1].mchannelModel);
        }

        [Fact]
        public void EventsReplyAndSearchReplyGiveEvents()
        {
            var dev = device();
            List<MxEventsDBModel> live = null, found = null;
            // One event holds a ddMMyyyyHHmmss time, then 1, which maps to CAMERA, then 5, the
            // details, the state and the advanced details.
            string evt = "05032024140709" + FSP + "1" + FSP + "5" + FSP + "Motion" + FSP + "1" + FSP + "zone 2";

            Assert.Equal(0, MxResponseParser.parseReceiveEventResponse(Encoding.UTF8.GetBytes(head("RCV_EVT", "0") + SOI + evt + EOI + EOM), dev, ref live));
            // Search records carry one leading field (9) before the event, and the reply status 51
            // is returned.
            Assert.Equal(51, MxResponseParser.parseSearchEventResponse(Encoding.UTF8.GetBytes(head("RPL_CMD", "51") + SOI + "9" + FSP + evt + EOI + EOM), dev, ref found));
            foreach (var e in new[] { live.Single(), found.Single() })
            {
                Assert.Equal((new System.DateTime(2024, 3, 5, 14, 7, 9), MxEventType.CAMERA, 5, "Motion", (byte)1, "zone 2", dev.mDeviceUUID),
                    (e.mStartDateTime, e.mEventType, e.mEvent, e.mDetails, e.mState, e.mAdvanceDetail, e.mDeviceUUID));
            }
            // Only the received event is flagged as new.
            Assert.Equal("1", live[0].isNewEvent);
        }
    }
}
