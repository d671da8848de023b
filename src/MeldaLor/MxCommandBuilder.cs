/*
 * Builds the text request messages sent to recorder devices. Each static builder switches on a
 * command enum, reads the session and parameters from the device, channel or playback models, and
 * returns one string that starts with MxConstants.SOM and ends with MxConstants.EOM. Most fields
 * are each followed by FSP, including the last one before EOM. Enum members are concatenated by
 * name, so renaming a main or sub command member changes the text sent. getDeviceCommand uses
 * addConfigTableID to append an SOT/EOT table range, and getRPBCommand uses rpbGetSessionID to
 * pick playback fields by device type. Each builder catches any exception, logs it and returns
 * what it had built, usually null, so callers must check for null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MeldaLor
{
    public class MxCommandBuilder
    {
        // Special Characters
        // [SOM FsChar_StartOfMessage 0x01] - [EOM FsChar_EndOfMessage 0x04] - [SOT FsChar_StartOfTable 0x0002] - [EOT FsChar_EndOfTable 0x0003] - [SOI FsChar_StartOfIndex 0x001C] - [EOI FsChar_EndOfIndex 0x001D] - [FSP FsChar_Separator 0x001E] - [FSV FsChar_VertSeparator 0x001F]
        // Field validation - [Max 6 fields supported currently]

        public static char SOM = '\x01';     // SOM
        public static char EOM = '\x04';     // EOM
        public static char SOT = '\x02';     // SOT
        public static char EOT = '\x03';     // EOT
        public static char SOI = '\x1C';     // SOI
        public static char EOI = '\x1D';     // EOI
        public static char FSP = '\x1E';     // FSP
        public static char FVS = '\x1F';     // FVS
        public static ushort SMART_CODE = 28573;
        public static byte MEDIA_CLIENT_MOBILE = 4;

        public static byte MAX_REQ_FIELD_VALUES = 6;
        public static ushort DVR_MAGIC_CODE = 511;
        public static byte FSH_LEN = 40;

        /// <summary>
        /// The constructor is private and empty, so no instances can be created from outside; every
        /// builder is static and is called on the type itself.
        /// </summary>
        private MxCommandBuilder()
        {
        }

        /// <summary>
        /// These members select the case in getDeviceCommand. Only GET_MAC is also written into a
        /// message, where it appears as the text GET_MAC.
        /// </summary>
        public enum MxDeviceCommand : byte
        {
            LOGIN,
            POLL,
            GET_CONFIGURATION,
            LOGOUT,
            RPB_SEARCH,
            SEND_AUDIO_REQ,
            STOP_AUDIO_REQ,
            GET_USR_RIGHTS,
            RECEIVE_EVENTS,
            GET_MAC
        }

        /// <summary>
        /// The explicit start at 0x0A makes the following members 11 through 18 (STOP_LIVE_STREAM =
        /// 11, RESUME_PTZ_TOUR = 18). getChannelCommand only switches on them and writes
        /// MxSightSubCommand names into the message instead.
        /// </summary>
        public enum MxChannelCommand : byte
        {
            START_LIVE_STREAM = 0x0A,
            STOP_LIVE_STREAM,
            SET_PAN_TILT,
            SET_ZOOM,
            CHANGE_LIVE_STREAM,
            INCLUDE_LIVE_AUDIO,
            EXCLUDE_LIVE_AUDIO,
            GET_MOBILE_NO,
            RESUME_PTZ_TOUR
        }

        /// <summary>
        /// These members both pick the case and are written as text: getNotificationsCommand puts
        /// the member name, such as GET_PUSH_STATUS, into the sub command field.
        /// </summary>
        public enum MxNotificationsCommand : byte
        {
            SEARCH_STR_EVT,
            GET_PUSH_STATUS,
            ENABLE_PUSH,
            DEL_DEVICE
        }

        /// <summary>
        /// The start at 0x1E makes the members run from 30 through 37. getRPBCommand switches on
        /// them but writes MxSightSubCommand names into the message.
        /// </summary>
        public enum MxRPBCommand : byte
        {
            SEARCH_RPB_DATA = 0x1E,
            GET_PLAY_STREAM_ID,
            PLAY_RPB_STREAM,
            PAUSE_RPB_STREAM,
            RESUME_PLAY_RPB_STREAM,
            STOP_RPB_STREAM,
            CLEAR_RPB_STREAM_ID,
            STEP_RPB_STREAM
        }


        /// <summary>
        /// This is the main command, the first field after SOM. Concatenation uses the member name,
        /// so REQ_POL is sent as the text REQ_POL, not as its value 2.
        /// </summary>
        internal enum MxSightMainCommand : byte
        {
            REQ_LOG,
            ACK_LOG,
            REQ_POL,
            RSP_POL,
            GET_CFG,
            SET_CFG,
            RPL_CFG,
            SET_CMD,
            RPL_CMD,
            REQ_EVT,
            RCV_EVT,
            DEF_CFG
        }

        /// <summary>
        /// This is the sub command, written after the session field in SET_CMD messages, again by
        /// name. For example, SRT_LV_STRM has the value 1 but is sent as SRT_LV_STRM.
        /// </summary>
        internal enum MxSightSubCommand : byte
        {
            LOGOUT,
            SRT_LV_STRM,
            STP_LV_STRM,
            SETPANTILT,
            SETZOOM,
            CNG_LV_STRM,
            INC_LV_AUD,
            EXC_LV_AUD,
            SEARCH_RCD_DATA,
            GET_PLY_STRM_ID,
            PLY_RCD_STRM,
            PAUSE_RCD_STRM,
            RSM_PLY_RCD_STRM,
            STP_RCD_STRM,
            CLR_PLY_STRM_ID,
            STEP_RCD_STRM,
            GET_MOB_NO,
            RESUME_PTZ_TOUR,
            SND_AUDIO,
            STP_AUDIO,
            GET_USR_RIGHTS
        }

        // NOTE: 
        // REQUEST/RESPONSE HANDLING IS DONE AT THE TIME HANDLING THE RESPONSE. ADD ANY COMMAND PROCESSING TO ProcessDeviceCommandExecStatus()/ProcessDeviceReceivedData()
        // ADD REQUEST HANDLING/COMMAND BUILD COMMENTS TO getDeviceCommand()
        // ADD RESPONSE HANDLING COMMENTS TO ProcessDeviceCommandExecStatus()/ProcessDeviceReceivedData()   

        // DVR ---> DVR + TI Revision (1.20 or Santa Cruz)
        // SET_CONFIG Tables: 
        // PTZ							(Index - 4, 
        // USER_MANAGEMENT				(Index - 17, (DVR + TI == 4 Tables (GE, UR, TC, CC)), (DVR == 2 Tables (TC, CC)
        // NEW USER CONFIG				(Index - 148, 
        // DEVICE_STATUS				(Index - 14, 
        // NETWORK_CONFIGURATION		(Index - 21, 

        // Tables - USER_MANAGEMENT 
        // 1 - GENERAL_CONFIG											(FID - 1-3)  << NO NEED LATER
        // 2 - USER_RIGHTS												(FID - 1-47) << NO NEED LATER
        // 3 - SEARCH_FIL_MGMT < No need - For your reference only > 	(FID - 1-318 << No Use)
        // 4 - PAGE_VARIABLE_CONFIG < No need - For your reference only > (FID - 1-93 <No Use)
        // 5 - SYSTEMINFO
        // 6 - TIME_CONFIGURATION										(FID - 1-4)
        // 7 - MOBILE_GEN_USER_RIGHTS									(FID - 1-41)
        // 8 - REMOTE_GEN_USER_RIGHTS									(FID - 1-32)
        // 9 - TRUSTED_CLIENTS											(FID - 1-66)
        // 10 - CLIENT_CONTROL											(FID - 1-26)
        // 11 - MONITOR_MATRICES										(FID - 1-3)
        // 12 - NODELIST												(FID - 1-3)
        // 13 - ANALOG_ACCESS											(FID - 1-37)
        // 14 - DIGITAL_ACCESS										(FID - 1-36)
        // 15 - REMOTE_NETWORK_CONFIGURATION							(FID - 1-11)
        // DVR + TI Tables - USER_MANAGEMENT
        // GENERAL_CONFIG				(Message Length Header - 163)   
        // USER_RIGHTS					(Message Length Header - 111)
        // TIME_CONFIG					(Message Length Header - 67)
        // MOBILE_GEN_USER_RIGHTS		(Message Length Header - 70)
        // REMOTE_GEN_USER_RIGHTS		(Message Length Header - 79)
        // TRUSTED_CLIENTS				(Message Length Header - 210)
        // CLIENT_CONTROL				(Message Length Header - 58)
        // MONITOR_MATRICES				(Message Length Header - 29)
        // NODELIST						(Message Length Header - 803)
        // ANALOG_ACCESS				(Message Length Header - 72)
        // DIGITAL_ACCESS				(Message Length Header - 36)
        // REMOTE_NETWORK_CONFIGURATION	(Message Length Header - 27)

        // Tables - NEW USER CONFIG 
        // REJ_IP_INFO

        // Tables - DEVICE_STATUS
        // 1 - Network
        // 3 - CHSTATUS
        // 4 - DSKSTATUS  
        // 6 - SIGLOSS
        // 7 - MTNCESTATUS
        // 8 - ALM
        // 9 - EXTALM                                          

        // Tables - NETWORK_CONFIGURATION
        // 1 - Network

        public static string getChannelCommand(MxChannelCommand channelCmdType, MxChannelDBModel channelModel, Dictionary<MxConstants.CMD_DICT_PARAM_e, string> cmdParamDic = null)
        {

            // strCmd stays null unless a case finishes. Each case builds its whole message in one
            // expression before assigning it, so an exception partway through leaves null. The
            // layout is SOM, SET_CMD, the session from channelModel.mDeviceRefObj, a sub command
            // name, the channel ID and any parameters, each followed by FSP, then EOM.
            string strCmd = null;
            try
            {
                switch (channelCmdType)
                {
                    // This case needs cmdParamDic to hold CMD_PARAM_CAM_STREAM_TYPE. A null
                    // dictionary or a missing key throws; the catch logs it and the method returns
                    // null.
                    case MxChannelCommand.START_LIVE_STREAM:

                        //14<-^-Session-^-srt_lv_strm-^-ChannelID-^-CamReqStrmType-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.SRT_LV_STRM + MxConstants.FSP + channelModel.mChannelID + MxConstants.FSP + cmdParamDic[MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE] + MxConstants.FSP + MxConstants.EOM;
                        break;

                    // No dictionary entry is read, so cmdParamDic may be null for this command.
                    case MxChannelCommand.GET_MOBILE_NO:

                        //7<-^-Session-^-get_mob_num-^-ChannelID-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.GET_MOB_NO + MxConstants.FSP + channelModel.mChannelID + MxConstants.FSP + MxConstants.EOM;
                        break;

                    // Same layout as START_LIVE_STREAM, using STP_LV_STRM, and the same
                    // stream-type entry is required.
                    case MxChannelCommand.STOP_LIVE_STREAM:

                        //15<-^-Session-^-stp_lv_strm-^-ChannelID-^-CamReqStrmType-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.STP_LV_STRM + MxConstants.FSP + channelModel.mChannelID + MxConstants.FSP + cmdParamDic[MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE] + MxConstants.FSP + MxConstants.EOM;
                        break;

                    // Requires the same stream-type entry; only the sub command name differs from
                    // the start and stop cases.
                    case MxChannelCommand.CHANGE_LIVE_STREAM:
                        //17<-^-Session-^-cng_lv_strm-^-ChannelID-^-CamReqStrmType-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.CNG_LV_STRM + MxConstants.FSP + channelModel.mChannelID + MxConstants.FSP + cmdParamDic[MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE] + MxConstants.FSP + MxConstants.EOM;
                        break;

                    // The value is read from the CMD_PARAM_CAM_STREAM_TYPE key, so callers must
                    // pass the audio type under that key.
                    case MxChannelCommand.INCLUDE_LIVE_AUDIO:
                        //12<-^-Session-^-inc_lv_aud-^-ChannelID-^-AudioType(MediaH264A_1)-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.INC_LV_AUD + MxConstants.FSP + channelModel.mChannelID + MxConstants.FSP + cmdParamDic[MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE] + MxConstants.FSP + MxConstants.EOM;
                        break;

                    // Mirrors INCLUDE_LIVE_AUDIO with EXC_LV_AUD and reads the same dictionary
                    // key.
                    case MxChannelCommand.EXCLUDE_LIVE_AUDIO:
                        //12<-^-Session-^-exc_lv_aud-^-ChannelID-^-AudioType(MediaH264A_1)-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.EXC_LV_AUD + MxConstants.FSP + channelModel.mChannelID + MxConstants.FSP + cmdParamDic[MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE] + MxConstants.FSP + MxConstants.EOM;
                        break;

                    // Like GET_MOBILE_NO, this sends only the channel ID after the sub command, so
                    // no dictionary is needed.
                    case MxChannelCommand.RESUME_PTZ_TOUR:
                        //12<-^-Session-^-resume_tour-^-ChannelID-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP +
                                        MxSightSubCommand.RESUME_PTZ_TOUR + MxConstants.FSP + channelModel.mChannelID + MxConstants.FSP +
                                        MxConstants.EOM;
                        break;

                    // Needs the CMD_PARAM_CAM_PTZ_ZOOM_TYPE entry as its single parameter; a null
                    // dictionary or missing key makes the method return null.
                    case MxChannelCommand.SET_ZOOM:

                        //14<-^-Session-^-setzoom-^-ChannelID-^-CamPtzZoomType(1/2)-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.SETZOOM + MxConstants.FSP + channelModel.mChannelID + MxConstants.FSP + cmdParamDic[MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_PTZ_ZOOM_TYPE] + MxConstants.FSP + MxConstants.EOM;

                        break;

                    // Needs three entries, written in this order: CMD_PARAM_CAM_PTZ_PAN,
                    // CMD_PARAM_CAM_PTZ_TITL, CMD_PARAM_CAM_PTZ_SPEED. With session S, channel 2,
                    // pan P, tilt T and speed V, the message is SOM SET_CMD FSP S FSP SETPANTILT
                    // FSP 2 FSP P FSP T FSP V FSP EOM. A missing entry throws, and the method
                    // returns null.
                    case MxChannelCommand.SET_PAN_TILT:

                        //18<-^-Session-^-setpantilt-^-ChannelID-^-PanValue/PanRight/PanLeft/PanExit-^-TiltValue/TiltUp/TiltDown/TiltExit-^-PTZ_SPEED_HIGH/PTZ_SPEED_MEDIUM/PTZ_SPEED_LOW-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.SETPANTILT + MxConstants.FSP + channelModel.mChannelID + MxConstants.FSP + cmdParamDic[MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_PTZ_PAN] + MxConstants.FSP + cmdParamDic[MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_PTZ_TITL] + MxConstants.FSP + cmdParamDic[MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_PTZ_SPEED] + MxConstants.FSP + MxConstants.EOM;

                        break;

                    // Only a value outside the enum's nine members reaches here, since each
                    // defined member has its own case; strCmd stays null.
                    default:
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "default - {0} ", MxUtils.getCallerName(nameof(getChannelCommand)));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logs the declaring type, method name and exception message through reflection.
                // The exception is not rethrown, so the null return is the caller's only signal
                // that something failed.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return strCmd;
        }

        public static string getDeviceCommand(MxDeviceCommand deviceCmdType, MxDeviceDBModel deviceDbModel, String[] strReqFields = null)
        {
            // Every MxDeviceCommand member has a case. null comes back only when a case throws,
            // when RPB_SEARCH gets no fields, or for a value outside the enum.
            string strCmd = null;
            try
            {
                switch (deviceCmdType)
                {
                    case MxDeviceCommand.LOGIN:
                        {
                            // A null deviceDbModel throws here; the catch logs it and the method
                            // returns null.
                            string temPswd = deviceDbModel.mPswd;
                            // Only P2P connections send the password as a SHA-256 hash from
                            // MxUtils.getHashSHA256; other connection modes send mPswd unchanged.
                            if (deviceDbModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                            {
                                temPswd = MxUtils.getHashSHA256(temPswd);
                            }


                            // A P2P connection, or a device type of exactly "N" (a case-sensitive
                            // Equals), uses the mobile smart code and adds the FCM token from
                            // MxSightDBHelper as an extra field. Every other device gets the DVR
                            // smart code and no token. Hashing depends only on P2P, so an "N"
                            // device on a non-P2P connection uses the mobile layout with the
                            // unhashed password.
                            if (deviceDbModel?.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P ||
                                (!string.IsNullOrEmpty(deviceDbModel.mDeviceType) && deviceDbModel.mDeviceType.Equals("N")))
                                strCmd = "" + MxConstants.SOM + MxSightMainCommand.REQ_LOG + MxConstants.FSP + MxConstants.MOBILE_SMART_CODE + MxConstants.FSP
                                + deviceDbModel.mUsrNm + MxConstants.FSP + temPswd + MxConstants.FSP + MxSightDBHelper.sharedInstance.getFCMToken() + MxConstants.FSP + MxConstants.EOM;
                            else
                                // DVR + TI OR DVR
                                strCmd = "" + MxConstants.SOM + MxSightMainCommand.REQ_LOG + MxConstants.FSP + MxConstants.DVR_SMART_CODE + MxConstants.FSP
                                + deviceDbModel.mUsrNm + MxConstants.FSP + temPswd + MxConstants.FSP + MxConstants.EOM;

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "getDeviceCommand with Usernm : " + deviceDbModel.mUsrNm);
                        }
                        break;

                    // Sends only the session and the LOGOUT sub command name, with no further
                    // fields.
                    case MxDeviceCommand.LOGOUT:

                        // 6<-^-0x1D35218-^-logout-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + deviceDbModel.mSession + MxConstants.FSP + MxSightSubCommand.LOGOUT + MxConstants.FSP + MxConstants.EOM;
                        break;

                    case MxDeviceCommand.GET_CONFIGURATION:
                        {

                            // The header ends with FSP so the table block added next starts right
                            // after it. mModelDeviceTypeNo and mbIsDVRTiModel decide which table
                            // is requested.
                            string reqStr = "" + MxConstants.SOM + MxSightMainCommand.GET_CFG + MxConstants.FSP + deviceDbModel.mSession + MxConstants.FSP;

                            // Type 0 without TI asks for PTZ table 4 over indices 1 to
                            // mModelChCnt, field 1 only; with 4 channels the block is SOT
                            // 4,1,4,1,1 EOT, with FSP after each number. Type 0 with TI, and types
                            // 1 and 2, all ask for table 17 fields 2 to 3 over the same index
                            // range.
                            if (deviceDbModel.mModelDeviceTypeNo == 0 && !deviceDbModel.mbIsDVRTiModel)
                            {
                                // For DVR = PTZ Config
                                addConfigTableID(ref reqStr, 4, 1, deviceDbModel.mModelChCnt, 1, 1);
                            }
                            else if (deviceDbModel.mModelDeviceTypeNo == 0 && deviceDbModel.mbIsDVRTiModel)
                            {
                                // USER MGMT
                                addConfigTableID(ref reqStr, 17, 1, deviceDbModel.mModelChCnt, 2, 3);
                            }
                            else if (deviceDbModel.mModelDeviceTypeNo == 1)
                            {
                                // DVR DEVs = USER MGMT
                                addConfigTableID(ref reqStr, 17, 1, deviceDbModel.mModelChCnt, 2, 3);
                            }
                            else if (deviceDbModel.mModelDeviceTypeNo == 2)
                            {
                                // DVRTI DEVs = USER MGMT
                                addConfigTableID(ref reqStr, 17, 1, deviceDbModel.mModelChCnt, 2, 3);
                            }

                            // EOM is added whether or not a table was appended, so a type number
                            // other than 0, 1 or 2 sends just SOM, GET_CFG, session, FSP and EOM.
                            reqStr += MxConstants.EOM;
                            strCmd = reqStr;
                            break;
                        }

                    // REQ_POL is the main command and there is no sub command; with session S the
                    // text is SOM REQ_POL FSP S FSP EOM.
                    case MxDeviceCommand.POLL:

                        //4<-^-0x1D35218-^-req_pol-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.REQ_POL + MxConstants.FSP + deviceDbModel.mSession + MxConstants.FSP + MxConstants.EOM;
                        break;

                    // Unlike the audio cases, this needs a non-empty strReqFields. With no fields
                    // it only logs and leaves strCmd null, rather than sending a search with no
                    // fields.
                    case MxDeviceCommand.RPB_SEARCH:
                        // DVR + TI (SANTA CRUZ compatible code)

                        if (strReqFields != null && strReqFields.Length > 0)
                        {

                            // Fields are added in the caller's order, each followed by FSP. A null
                            // element concatenates as empty text and leaves an empty field between
                            // two separators.
                            strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + deviceDbModel.mSession + MxConstants.FSP + MxSightSubCommand.SEARCH_RCD_DATA + MxConstants.FSP;
                            foreach (String field in strReqFields)
                            {
                                strCmd += field + MxConstants.FSP;
                            }
                            strCmd += MxConstants.EOM;
                        }
                        else
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "strReqFields Is null {0} ", MxUtils.getCallerName(nameof(getDeviceCommand)));
                        }
                        break;

                    // The header is built even with no fields, so a null or empty strReqFields
                    // still gives SOM SET_CMD FSP session FSP SND_AUDIO FSP EOM.
                    case MxDeviceCommand.SEND_AUDIO_REQ:
                        {
                            strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + deviceDbModel.mSession + MxConstants.FSP + MxSightSubCommand.SND_AUDIO + MxConstants.FSP;
                            if (strReqFields != null && strReqFields.Length > 0)
                            {
                                for (int index = 0; index < strReqFields.Length; index++)
                                {
                                    strCmd += strReqFields[index] + MxConstants.FSP;
                                }
                            }

                            strCmd += MxConstants.EOM;
                            break;
                        }

                    // Same pattern as SEND_AUDIO_REQ, using the STP_AUDIO sub command name.
                    case MxDeviceCommand.STOP_AUDIO_REQ:
                        {
                            strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + deviceDbModel.mSession + MxConstants.FSP + MxSightSubCommand.STP_AUDIO + MxConstants.FSP;
                            if (strReqFields != null && strReqFields.Length > 0)
                            {

                                for (int index = 0; index < strReqFields.Length; index++)
                                {
                                    strCmd += strReqFields[index] + MxConstants.FSP;
                                }
                            }
                            strCmd += MxConstants.EOM;
                            break;
                        }

                    case MxDeviceCommand.GET_USR_RIGHTS:
                        //FsChar_StartOfMessage-FsChar_Separator-SessionID-FsChar_Separator-get_usr_rights-FsChar_Separator-FsChar_EndOfMessage
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + deviceDbModel.mSession + MxConstants.FSP + MxSightSubCommand.GET_USR_RIGHTS + MxConstants.FSP;
                        strCmd += MxConstants.EOM;
                        break;

                    // REQ_EVT is the main command and is followed only by the session field, with
                    // no sub command.
                    case MxDeviceCommand.RECEIVE_EVENTS:
                        // FsChar_StartOfMessage-0x008-FsChar_Separator-SessionID-FsChar_Separator-FsChar_EndOfMessage
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.REQ_EVT + MxConstants.FSP + deviceDbModel.mSession + MxConstants.FSP;
                        strCmd += MxConstants.EOM;
                        break;

                    // The sub command text comes from MxDeviceCommand.GET_MAC, so it is sent as
                    // GET_MAC, followed by the single fixed field "1".
                    case MxDeviceCommand.GET_MAC:
                        // FsChar_StartOfMessage-FsChar_Separator-SessionID-FsChar_Separator-['get_mac'-FsChar_Separator-'1'-FsChar_Separator]-FsChar_EndOfMessage
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + deviceDbModel.mSession +
                            MxConstants.FSP + MxCommandBuilder.MxDeviceCommand.GET_MAC + MxConstants.FSP + "1" + MxConstants.FSP;
                        strCmd += MxConstants.EOM;
                        break;
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return strCmd;
        }

        /// <summary>
        /// Builds playback control messages. Every case sends SET_CMD with the device login session
        /// from channelModel.mDeviceRefObj, then a sub command and playback fields from
        /// rpbReqModel. GET_PLAY_STREAM_ID is the only case that does not send
        /// rpbReqModel.mRPBSessionID; the other cases need it set.
        /// </summary>
        public static string getRPBCommand(MxRPBCommand rpbCmdType, MxChannelDBModel channelModel, MxRPBRequestModel rpbReqModel)
        {

            string strCmd = null;
            try
            {
                switch (rpbCmdType)
                {
                    case MxRPBCommand.GET_PLAY_STREAM_ID:
                        {

                            string reqStr = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.GET_PLY_STRM_ID + MxConstants.FSP;

                            String[] strFields = null;
                            // strFields is filled by device type. For a type that rpbGetSessionID
                            // does not handle, it stays null and the message is just the header
                            // and EOM.
                            rpbGetSessionID(channelModel.mDeviceRefObj, rpbReqModel, out strFields);
                            if (strFields != null)
                            {
                                foreach (String field in strFields)
                                {
                                    reqStr += field + MxConstants.FSP;
                                }
                            }

                            reqStr += MxConstants.EOM;
                            strCmd = reqStr;
                        }
                        break;

                    case MxRPBCommand.PLAY_RPB_STREAM:

                        {

                            string reqStr = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.PLY_RCD_STRM + MxConstants.FSP;

                            // Negative speeds are clamped to zero: a speed of -2 is sent as "0",
                            // while 3 is sent as "3".
                            int speed = rpbReqModel.speed < 0 ? 0 : rpbReqModel.speed;
                            // The field order is fixed: playback session ID, direction, play time,
                            // audio and speed. dir and audio are converted with ToString.
                            String[] strFields = new string[] { rpbReqModel.mRPBSessionID, rpbReqModel.dir.ToString(), rpbReqModel.playTime, rpbReqModel.audio.ToString(), speed.ToString() };
                            if (strFields != null)
                            {
                                foreach (String field in strFields)
                                {
                                    reqStr += field + MxConstants.FSP;
                                }
                            }

                            reqStr += MxConstants.EOM;
                            strCmd = reqStr;

                        }

                        break;

                    case MxRPBCommand.PAUSE_RPB_STREAM:

                        // The playback session ID from rpbReqModel.mRPBSessionID follows the sub
                        // command; it is separate from the device login session earlier in the
                        // message.
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.PAUSE_RCD_STRM + MxConstants.FSP
                                        + rpbReqModel.mRPBSessionID
                                        + MxConstants.FSP + MxConstants.EOM;
                        break;

                    case MxRPBCommand.RESUME_PLAY_RPB_STREAM:
                        //FsChar_StartOfMessage-FsChar_Separator-SessionID-FsChar_Separator-rsm_ply_rcd_strm-FsChar_Separator-SessionID-FsChar_Separator-FsChar_EndOfMessage
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.RSM_PLY_RCD_STRM + MxConstants.FSP
                                  + rpbReqModel.mRPBSessionID + MxConstants.FSP + MxConstants.EOM;
                        break;

                    case MxRPBCommand.STOP_RPB_STREAM:
                        //FsChar_StartOfMessage-FsChar_Separator-SessionID-FsChar_Separator-['stp_rcd_strm'-FsChar_Separator-SessionID]-FsChar_Separator-FsChar_EndOfMessage
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.STP_RCD_STRM + MxConstants.FSP
                                   + rpbReqModel.mRPBSessionID + MxConstants.FSP + MxConstants.EOM;
                        break;

                    case MxRPBCommand.CLEAR_RPB_STREAM_ID:

                        // Same layout as pause, resume and stop; only the sub command name
                        // differs.
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + channelModel.mDeviceRefObj.mSession + MxConstants.FSP + MxSightSubCommand.CLR_PLY_STRM_ID + MxConstants.FSP
                                    + rpbReqModel.mRPBSessionID + MxConstants.FSP + MxConstants.EOM;
                        break;

                    // SEARCH_RPB_DATA and STEP_RPB_STREAM have no case and land here, so they
                    // return null.
                    default:
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Default Case {0} -", MxUtils.getCallerName(nameof(getRPBCommand)));
                        break;
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return strCmd;
        }

        //tableID - Table ID to start listing - eg 'PTZ = 4'
        //fromIntdex & toIndex - start and end of indices to list from Start - 1, End - No of ch 
        //fromField & toField - start and end of Fields to list from 
        private static bool addConfigTableID(ref string reqStr, int tableID, int fromIndex, int toIndex, int fromField, int toField)
        {
            // Appends one table block: SOT, then tableID, fromIndex, toIndex, fromField and
            // toField, each followed by FSP, then EOT. Table 17 for 8 channels with fields 2 to 3
            // gives SOT 17 FSP 1 FSP 8 FSP 2 FSP 3 FSP EOT. reqStr is passed by ref, so the
            // caller's string grows in place, and the method returns true once the block is
            // appended.
            bool retVal = false;
            try
            {
                reqStr += "" + MxConstants.SOT + tableID + MxConstants.FSP + fromIndex + MxConstants.FSP + toIndex + MxConstants.FSP + fromField + MxConstants.FSP + toField + MxConstants.FSP + MxConstants.EOT;
                retVal = true;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return retVal;
        }


        private static void rpbGetSessionID(MxDeviceDBModel deviceDBModel, MxRPBRequestModel rpbReqModel, out String[] reqParams)
        {
            // The output is set to null first, so an unhandled device type or an exception leaves
            // the caller with null fields.
            reqParams = null;
            try
            {
                // Switches on rpbReqModel.mDeviceType; device types other than DVR, NVR and HVR
                // leave reqParams null.
                switch (rpbReqModel.mDeviceType)
                {
                    case MxDeviceDBModel.MxDeviceType_e.DEVICE_TYPE_DVR:
                        {
                            // DVR with TI sends seven fields in this order: start time, end time,
                            // channel, type, overlap indicator, HDD indicator and HDD partition
                            // indicator. A plain DVR sends only mIndex.
                            if (rpbReqModel.mIsDVRTiModel == true)
                            {
                                // DVR + TI
                                reqParams = new String[7];
                                reqParams[0] = rpbReqModel.mStartTime;
                                reqParams[1] = rpbReqModel.mEndTime;
                                reqParams[2] = rpbReqModel.mchannelID;
                                reqParams[3] = rpbReqModel.mType;
                                reqParams[4] = rpbReqModel.mOverlapIndicator;
                                reqParams[5] = rpbReqModel.mHDDIndicator;
                                reqParams[6] = rpbReqModel.mHDDPartitionIndicator;
                            }
                            else
                            {
                                // DVR
                                reqParams = new String[1];
                                reqParams[0] = rpbReqModel.mIndex;
                            }
                        }
                        break;

                    case MxDeviceDBModel.MxDeviceType_e.DEVICE_TYPE_NVR:
                    case MxDeviceDBModel.MxDeviceType_e.DEVICE_TYPE_HVR:
                        {
                            // NVR and HVR share six fields, in the same order as DVR with TI but
                            // without the HDD partition indicator.
                            reqParams = new String[6];
                            reqParams[0] = rpbReqModel.mStartTime;
                            reqParams[1] = rpbReqModel.mEndTime;
                            reqParams[2] = rpbReqModel.mchannelID;
                            reqParams[3] = rpbReqModel.mType;
                            reqParams[4] = rpbReqModel.mOverlapIndicator;
                            reqParams[5] = rpbReqModel.mHDDIndicator;
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Takes the session string directly rather than a model. Each case writes an
        /// MxNotificationsCommand member name as the sub command, then any fields, then EOM.
        /// ENABLE_PUSH and DEL_DEVICE both write ENABLE_PUSH, so both produce the same header and
        /// differ only in the fields the caller passes.
        /// </summary>
        public static string getNotificationsCommand(MxNotificationsCommand notificationCmdType, string mSession, String[] strReqFields = null)
        {
            string strCmd = null;
            try
            {
                switch (notificationCmdType)
                {
                    case MxNotificationsCommand.GET_PUSH_STATUS:
                        //02<-^-SessionID-^-get_push_stat-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + mSession + MxConstants.FSP + MxNotificationsCommand.GET_PUSH_STATUS + MxConstants.FSP;
                        break;

                    case MxNotificationsCommand.ENABLE_PUSH:
                    case MxNotificationsCommand.DEL_DEVICE:

                        //06<-^-SessionID-^-enable_push-^-0-^-MD-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + mSession + MxConstants.FSP + MxNotificationsCommand.ENABLE_PUSH + MxConstants.FSP;
                        break;

                    case MxNotificationsCommand.SEARCH_STR_EVT:

                        //06<-^-SessionID-^-search_stapd_events-^-0-^-MD-^->
                        strCmd = "" + MxConstants.SOM + MxSightMainCommand.SET_CMD + MxConstants.FSP + mSession + MxConstants.FSP + MxNotificationsCommand.SEARCH_STR_EVT + MxConstants.FSP;
                        break;
                }
                // Fields follow whichever header was built, each with FSP. EOM is added even with
                // no fields, so GET_PUSH_STATUS alone gives SOM SET_CMD FSP session FSP
                // GET_PUSH_STATUS FSP EOM.
                if (strReqFields != null && strReqFields.Length > 0)
                {
                    for (int index = 0; index < strReqFields.Length; index++)
                    {
                        strCmd += strReqFields[index] + MxConstants.FSP;
                    }
                }
                strCmd += MxConstants.EOM;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return strCmd;
        }

    }




}
