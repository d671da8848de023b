/*
 * Holds the program's shared constants: command enums with their positional name tables, control
 * characters, P2P message key names and ID bases, timeouts, playback message codes, status and
 * error numbers, and user-facing text. It also holds a static catalog that maps event types to
 * their event definitions. Most members are const, static readonly or enum values. A few are plain
 * mutable statics, among them the cloud server address and port, which changeIP overwrites at run
 * time. Static field initializers run in text order, so the private source and status lists are
 * built before the event dictionary that reads them.
 */
namespace MeldaLor
{
    /**
     * @file        MxConstants.cs
     * @date        2013/09/06
     * @brief       This file contains MxConstants with various properties, static methods.
     */

    /** @addtogroup BrilarixSight_Shared BrilarixSight_Shared
     *  @{
     */

    #region Using Directives
    using System;
    using System.Collections.Generic;
    
    #endregion // Using Directives

    /** @brief This class contains MxConstants with various properties, static methods. */
    public sealed class MxConstants
    {
        /// <summary>
        /// Composite format with three placeholders for string.Format. For example, the arguments
        /// "Load", "Timeout" and "code 5" give "Load - Timeout, code 5". Passing fewer than three
        /// arguments makes string.Format throw FormatException.
        /// </summary>
        public const string EXCEPTION_MSG_FORMAT = "{0} - {1}, {2}";
        /// <summary>
        /// A const, whereas string.Empty is static readonly. It can therefore go where C# requires
        /// a compile-time constant, such as case labels, attribute arguments and optional parameter
        /// defaults.
        /// </summary>
        public const string EmptyString = "";
        /// <summary>
        /// Backed by byte, so a single byte cast to this enum gives a member directly. The cast
        /// never checks range: a byte of 7 gives an unnamed StreamType value, not an error.
        /// </summary>
        public enum StreamType : byte
        {
            VIDEO = 0,
            AUDIO = 1
        }
        /// <summary>
        /// Byte-backed download state. The explicit values 0, 1 and 2 follow the order the names
        /// describe, so a numeric comparison such as status &gt;= DOWNLOADING holds for both later
        /// stages.
        /// </summary>
        public enum MxClipDownloadStatus : byte
        {
            OFF = 0x00,
            DOWNLOADING = 0x01,
            COMPLETED = 0x02,
        }

        /// <summary>
        /// Has no explicit values, so the members take 0 to 4 in declaration order. Inserting a
        /// member in the middle renumbers every member after it, which changes the meaning of any
        /// value already stored or sent as a number.
        /// </summary>
        public enum Audio_state_e
        {
            OFF,
            ON,
            PLAY,
            PAUSE,
            STOP
        }

        /// <summary>
        /// Zero means success, ERR_FAILED is the only negative member, and the two positive members
        /// mark empty results. A test for less than zero picks out ERR_FAILED alone, while a test
        /// for nonzero also catches ERR_EMPTY_QUEUE and ERR_NO_DATA.
        /// </summary>
        public enum MxError : int
        {
            ERR_NONE = 0,
            ERR_FAILED = -1,
            ERR_EMPTY_QUEUE = 1,
            ERR_NO_DATA = 2,
        }

        /// <summary>
        /// Implicit values run from 0 (CMD_MAIN_REQ_LOG) to 13 (CMD_MAIN_REQ_CON). A member's
        /// position is its number, so new members must go at the end to keep existing numbers and
        /// the cmdMainArray positions in step.
        /// </summary>
        public enum CMD_MAIN_ID_e
        {
            CMD_MAIN_REQ_LOG,
            CMD_MAIN_ACK_LOG,
            CMD_MAIN_REQ_POL,
            CMD_MAIN_RSP_POL,
            CMD_MAIN_GET_CFG,
            CMD_MAIN_SET_CFG,
            CMD_MAIN_RPL_CFG,
            CMD_MAIN_SET_CMD,
            CMD_MAIN_RPL_CMD,
            CMD_MAIN_REQ_EVT,
            CMD_MAIN_RCV_EVT,
            CMD_MAIN_DEF_CFG,
            CMD_MAIN_REQ_CHNL,
            CMD_MAIN_REQ_CON,
        }

        /// <summary>
        /// Implicit values 0 to 17, one for each entry of cmdSubArray in the same order. For
        /// example, CMD_SUB_SETZOOM is 4 and cmdSubArray[4] is "SETZOOM". Adding or moving a member
        /// here needs the same change in that array.
        /// </summary>
        public enum CMD_SUB_ID_DEV_e
        {
            CMD_SUB_LOGOUT,
            CMD_SUB_SRT_LV_STRM,
            CMD_SUB_STP_LV_STRM,
            CMD_SUB_SETPANTILT,
            CMD_SUB_SETZOOM,
            CMD_SUB_CNG_LV_STRM,
            CMD_SUB_INC_LV_AUD,
            CMD_SUB_EXC_LV_AUD,
            CMD_SUB_SEARCH_RCD_DATA,
            CMD_SUB_GET_PLY_STRM_ID,
            CMD_SUB_PLY_RCD_STRM,
            CMD_SUB_PAUSE_RCD_STRM,
            CMD_SUB_RSM_PLY_RCD_STRM,
            CMD_SUB_STP_RCD_STRM,
            CMD_SUB_CLR_PLY_STRM_ID,
            CMD_SUB_STEP_RCD_STRM,
            CMD_SUB_GET_MOB_NO,
            CMD_SUB_RSM_PTZ_TOUR
        }

        /// <summary>
        /// Implicit values 0 to 11 in declaration order. Reordering the members renumbers them, so
        /// only append new ones.
        /// </summary>
        public enum CMD_DICT_PARAM_e
        {
            CMD_PARAM_CAM_STREAM_TYPE,
            CMD_PARAM_CAM_PTZ_ZOOM_TYPE,
            CMD_PARAM_CAM_PTZ_PAN,
            CMD_PARAM_CAM_PTZ_TITL,
            CMD_PARAM_CAM_PTZ_SPEED,
            CMD_PARAM_CAM_START_TIME,
            CMD_PARAM_CAM_END_TIME,
            CMD_PARAM_CAM_TYPE,
            CMD_PARAM_CAM_OVERLAP_INDI,
            CMD_PARAM_CAM_HDD_INDI,
            CMD_PARAM_CAM_HDD_PARTITION_INDI,
            CMD_PARAM_CAM_PLAYBACK_SOURCE
        }

        /// <summary>
        /// Text for CMD_MAIN_ID_e, read by position: (int)CMD_MAIN_SET_CFG is 5 and cmdMainArray[5]
        /// is "SET_CFG". It has 12 entries, so the valid indexes are 0 to 11. CMD_MAIN_REQ_CHNL
        /// (12) and CMD_MAIN_REQ_CON (13) lie outside that range and throw IndexOutOfRangeException
        /// if used as indexes. The field is neither const nor readonly, so both the array and its
        /// elements can be replaced at run time.
        /// </summary>
        public static string[] cmdMainArray = {"REQ_LOG",
                                               "ACK_LOG",
                                               "REQ_POL",
                                               "RSP_POL",
                                               "GET_CFG",
                                               "SET_CFG",
                                               "RPL_CFG",
                                               "SET_CMD",
                                               "RPL_CMD",
                                               "REQ_EVT",
                                               "RCV_EVT",
                                               "DEF_CFG"};

        /// <summary>
        /// Eighteen names, matching CMD_SUB_ID_DEV_e member by member; for example,
        /// CMD_SUB_PLY_RCD_STRM is 10 and gives "PLY_RCD_STRM". A lookup returns the text stored
        /// here, which for the last entry is "RESUME_PTZ_TOUR" rather than a copy of the member
        /// name. Any array entry can be reassigned, because only the field reference is static.
        /// </summary>
        public static string[] cmdSubArray = {"LOGOUT",
                                               "SRT_LV_STRM",
                                               "STP_LV_STRM",
                                               "SETPANTILT",
                                               "SETZOOM",
                                               "CNG_LV_STRM",
                                               "INC_LV_AUD",
                                               "EXC_LV_AUD",
                                               "SEARCH_RCD_DATA",
                                               "GET_PLY_STRM_ID",
                                               "PLY_RCD_STRM",
                                               "PAUSE_RCD_STRM",
                                               "RSM_PLY_RCD_STRM",
                                               "STP_RCD_STRM",
                                               "CLR_PLY_STRM_ID",
                                               "STEP_RCD_STRM",
                                               "GET_MOB_NO",
                                               "RESUME_PTZ_TOUR"};

        /// <summary>
        /// Mutable static holding the cloud server host. It keeps its initializer value until
        /// changeIP stores a new one, and the new value is then seen process-wide by every reader.
        /// </summary>
        public static string CLOUD_SERVER_ADDRESS = "dns.contoso.example";
        /// <summary>
        /// Paired with CLOUD_SERVER_ADDRESS. changeIP replaces both together, but the field is
        /// public and can also be set on its own.
        /// </summary>
        public static int    CLOUD_SERVER_PORT    = 5555;
        /// <summary>
        /// Static readonly rather than const, so callers read it at run time. A new value takes
        /// effect without recompiling the assemblies that use it.
        /// </summary>
        public static readonly int MAX_CHANNEL_SUPPORTED = 288;

        /// <summary>
        /// Stores ip and port exactly as given: a null or empty ip, or a port outside 0 to 65535,
        /// is kept unchanged. The two writes are separate and take no lock, so a reader on another
        /// thread between them can see the new address with the old port.
        /// </summary>
        public static void changeIP(string ip, int port)
        {
            CLOUD_SERVER_ADDRESS = ip;
            CLOUD_SERVER_PORT = port;
        }

        /// <summary>
        /// Three distinct byte stages, 0, 1 and 2, in the order the names describe. They are plain
        /// statics, not const, so any code can reassign them, and every comparison against them
        /// uses the current value.
        /// </summary>
        public static byte RPB_PAUSE_CMD_NOT_SENT       = 0x00;
        public static byte RPB_PAUSE_CMD_SENT           = 0x01;
        public static byte RPB_PAUSE_CMD_SENT_AND_WAIT  = 0x02;

        /// <summary>
        /// Playback message numbers start at 200 and must all differ from one another. Because they
        /// are static readonly and not const, a switch statement cannot use them as case labels;
        /// comparisons must use if/else or a when clause.
        /// </summary>
        public static readonly int MSG_PLAYBACK_SEARCH_MONTH = 200;
        public static readonly int MSG_PLAYBACK_SEARCH_DATE = 201;
        public static readonly int MSG_PLAYBACK_SESSION_ID = 202;
        public static readonly int MSG_PLAYBACK_RCD_STRM_PLAY = 203;
        public static readonly int MSG_PLAYBACK_RCD_STRM_PAUSE = 204;
        public static readonly int MSG_PLAYBACK_RCD_STRM_RESUME = 205;
        public static readonly int MSG_PLAYBACK_RCD_STRM_STOP = 206;
        public static readonly int MSG_PLAYBACK_CLEAR_RPB = 207;
        public static readonly int MSG_PLAYBACK_AUDIO = 208;
        /// <summary>
        /// This series skips 209 and 210, going from 208 straight to 211. A new code must avoid
        /// every number already taken here, including MSG_CALLBACK_STRT_LV_STRM at 215.
        /// </summary>
        public static readonly int MSG_PLAYBACK_AUDIO_OFF = 211;
        public static readonly int MSG_PLAYBACK_RCD_STRM_REVERS_PLAY = 212;
        public static readonly int MSG_PLAYBACK_RCD_STRM_SPEED_CHANGE = 213;
        public static readonly int MSG_PLAYBACK_RCD_STRM_SEEK_PLAY = 214;
        /// <summary>
        /// Uses the same numeric series as the playback codes, so it must keep a value different
        /// from all of them.
        /// </summary>
        public static readonly int MSG_CALLBACK_STRT_LV_STRM = 215;

        /// <summary>
        /// 10 * 1024 * 1024 is worked out at compile time to 10,485,760, well within int range. It
        /// is a mutable static, so any code can change it while it is being read.
        /// </summary>
        public static int MAX_QUEUE_UPPER_LIMIT = 10 * 1024 * 1024;
        /// <summary>
        /// 3 * 1024 * 1024 = 3,145,728. With the initial values, this lower limit is 7,340,032
        /// below MAX_QUEUE_UPPER_LIMIT. Both fields are mutable, so keeping lower below upper
        /// depends on whoever assigns them.
        /// </summary>
        public static int MAX_QUEUE_LOWER_LIMIT = 3 * 1024 * 1024;

        /// <summary>
        /// Control characters 0x01, 0x04, 0x02 and 0x03. None of them is printable ASCII, so they
        /// cannot appear in ordinary typed text. They are static fields, not const, so they cannot
        /// be case labels, and any code can reassign them.
        /// </summary>
        public static char SOM = (char)0x01;
        public static char EOM = (char)0x04;
        public static char SOT = (char)0x02;
        public static char EOT = (char)0x03;
        /// <summary>
        /// 0x1C and 0x1D are also non-printing control codes. Together with the four above they
        /// make six distinct values, so each marker can be told apart from the others.
        /// </summary>
        public static char SOI = (char)0x1C;
        public static char EOI = (char)0x1D;

        /// <summary>
        /// 0x1E and 0x1F differ from all six start and end markers. Splitting on one of these
        /// characters never breaks at a marker.
        /// </summary>
        public static char FSP = (char)0x1E;
        public static char FVS = (char)0x1F;

        /// <summary>
        /// Two 16-bit codes that differ only in the low bits: 0x6F9D and 0x6F9F are 2 apart. Both
        /// are mutable statics of type UInt16.
        /// </summary>
        public static UInt16 DVR_SMART_CODE = 0x6F9D;
        public static UInt16 MOBILE_SMART_CODE = 0x6F9F;

        /// <summary>
        /// Byte value 0x04, numerically equal to EOM. Any check that mixes the two would treat them
        /// as the same number.
        /// </summary>
        public static byte MEDIA_CLIENT_MOBILE = 0x04;
        /// <summary>
        /// A byte, so the most it can hold is 255. The initial value is 6.
        /// </summary>
        public static byte MAX_REQ_FIELD_VALUES = 6;

        /// <summary>
        /// Both timeouts are bytes set to 30, so neither can go above 255. Neither is const, so
        /// either can be changed at run time.
        /// </summary>
        public static byte CMD_SOCKET_TIMEOUT = 30;
        public static byte STREAM_SOCKET_TIMEOUT = 30;

        /// <summary>
        /// 0x64 is 100 and 0x0D is 13. Going by the names, the first is a buffer size and the
        /// second a length.
        /// </summary>
        public static byte MAX_RSP_STR_BUF = 0x64;
        public static byte MAX_RSP_STR_LEN = 0x0D;

        /// <summary>
        /// 0x1FF is 511, which is too large for a byte; that is why this code is a UInt16. FSH_LEN,
        /// by contrast, is a byte set to 40.
        /// </summary>
        public static UInt16 DVR_MAGIC_CODE = 0x1FF;
        public static byte FSH_LEN  = 40;

        /// <summary>
        /// From here to DEVICE_NOT_CONFIGURED the texts are static readonly and read at run time.
        /// The ALERT_ strings that follow are const, so their text is copied into each calling
        /// assembly when it is compiled, and those callers need rebuilding to pick up a change.
        /// </summary>
        public static readonly string OUT_RANGE_ERROR_MSG = "Server Error.";
        public static readonly string NO_NETWORK_CONNECTION = "No Network Connection.";
        public static readonly string NO_USER_RIGHT = "No User Rights.";
        public static readonly string MSG_RECORDING_SERVER_DISCONNECTED = "Recording Server Disconnected.";
        public static readonly string MSG_ENTERPRISE_SERVER_DISCONNECTED = "Enterprise Server Disconnected.";
        public static readonly string MSG_DEVICE_DISCONNECTED = "Device Disconnected. Reconnecting";
        public static readonly string NO_CAMERAS_CONFIURED_ON_DEVICE = "No cameras configured.";
        public static readonly string DEVICE_NOT_CONFIGURED = "No device configured.";
        public const string ALERT_MSG_ENTER_DEVICE_NAME = "Enter Device Name";
        /// <summary>
        /// The limit of 16 exists here only as wording in a message. Changing the length a check
        /// allows means editing this text separately.
        /// </summary>
        public const string ALERT_MSG_ENTER_VALID_DEVICE_NAME = "Maximum 16 characters are allowed";
        public const string ALERT_MSG_ENTER_IP_ADDRESS = "Enter IP Address";
        public const string ALERT_MSG_ENTER_NETWORK_DETAILS = "Enter Network details";
        public const string ALERT_MSG_ENTER_PRIVATE_NETWORK_ADDRESS = "Enter Private Network details";
        public const string ALERT_MSG_ENTER_PUBLIC_NETWORK_ADDRESS = "Enter Public Network details";
        public const string ALERT_MSG_ENTER_VALID_IP_ADDRESS = "Enter valid IP Address";
        public const string ALERT_MSG_ENTER_HOST_NAME = "Enter Host Name";
        public const string ALERT_MSG_ENTER_VALID_HOST_NAME = "Enter valid Host Name";
        public const string ALERT_MSG_ENTER_MAC_ADDRESS = "Enter MAC Address";
        public const string ALERT_MSG_ENTER_VALID_MAC_ADDRESS = "Enter valid MAC Address";
        public const string ALERT_MSG_ENTER_DEVICE_PORT = "Enter Device Port";
        /// <summary>
        /// The text gives the range 1024 to 65535, inclusive at both ends. Code that checks a port
        /// should use the same bounds so the message and the check agree.
        /// </summary>
        public const string ALERT_MSG_ENTER_VALID_RANGE_DEVICE_PORT = "Enter Port no. in the range of 1024 to 65535";
        public const string ALERT_MSG_ENTER_VALID_DEVICE_PORT = "Enter valid Device Port";
        public const string ALERT_MSG_ENTER_USERNAME = "Enter User Name";
        public const string ALERT_MSG_ENTER_VALID_USERNAME = "Enter valid User Name";
        public const string ALERT_MSG_ENTER_PASSWORD = "Enter Password";
        public const string ALERT_MSG_ENTER_VALID_PASSWORD = "Enter valid Password";
        public const string ALERT_MSG_DEVICE_NAME_ALREADY_USED = "Device name already used";
        public const string ALERT_MSG_SAME_HOST_PORT_ADDRESS = "Device with same Host Name and Port already added";
        public const string ALERT_MSG_SAME_IP_PORT_ADDRESS = "Device with same Address and Port already added";
        public const string ALERT_MSG_SAME_NETWORK_DETAILS = "Public and Private Network details cannot be same";
        public const string ALERT_MSG_SAME_MAC = "Device with same MAC already added";
        /// <summary>
        /// Has one placeholder for string.Format. For example, the argument "Lobby" gives "Are you
        /// sure want to delete Lobby?". A literal brace added to this text must be doubled, or
        /// Format throws FormatException.
        /// </summary>
        public const string ALERT_MSG_DELETE = "Are you sure want to delete {0}?";
        public const string ALERT_MSG_NO_DEVICE_FOUND = "No device configuration found.";
        /// <summary>
        /// Contains no placeholders, so it is shown exactly as written.
        /// </summary>
        public const string ALERT_MSG_RELAY = "If P2P connection fails, Contoso Cloud Server will be used. Do you want to continue?";
        public const string ALERT_MSG_DEVICE_CONFIG_NOT_FOUND = "Device configuration not found.";
        public const string ALERT_MSG_CAMERA_NOT_FOUND = "No camera found for the selected device.";
        /// <summary>
        /// Contains two \r\n pairs. The text shows as two lines, and anything appended after it
        /// starts on a third line.
        /// </summary>
        public const string ALERT_CALL_NOT_SUPPORTED = "Calling not supported!\r\nYou can reach the Operator at\r\n";
        public const string ALERT_FAVORITE_ADDED = "Favourite has been added successfully.";
        public const string ALERT_FAVORITE_EDITED = "Favourite has been edited successfully.";
        public const string ALERT_EXIT_MSG = "Are you sure want to exit?";
        /// <summary>
        /// Ends with a space, and ALERT_START_RECORDING_MSG begins with one. A camera name
        /// concatenated between them therefore comes out separated by single spaces.
        /// </summary>
        public const string ALERT_STOP_RECORDING_MSG = "Do you want to stop recording for Camera ";
        public const string ALERT_START_RECORDING_MSG = " and enable recording for Camera ";
        /// <summary>
        /// Ends with a space, and ALERT_LOCAL_RECORDING_CONTINUE_MSG begins with one, so a camera
        /// name placed between the two joins with single spaces on both sides.
        /// </summary>
        public const string ALERT_LOCAL_RECORDING_STOP_MSG = "Local recording of Camera ";
        public const string ALERT_LOCAL_RECORDING_CONTINUE_MSG = " will stop. Do you want to continue?";
        public const string LOCAL_RECORDING_EVENT_TYPE_CAMERA = "Camera - Local Recording";
        public const string BLANK_DEVICE_VIEW_MESSAGE = "Add a Device to start";
        public const string SEARCH_HINT = "Search Live Cameras";
        public const string ALERT_LOCAL_RECORDING_STOP_STREAM_CHANGE = "Local Recording stopped due to change in stream parameters";
        public const string ALERT_LOCAL_RECORDING_SAVE_GALLERY = "Recording saved to gallery";
        public const string ALERT_LOCAL_RECORDING_FAILE = "Local Recording Failed";

        public const string PROGRESS_LOADING_MSG = "Loading...";
        public const string PROGRESS_DOWNLOADING_MSG = "Downloading...";

        /// <summary>
        /// Failures are negative and success is zero. ERROR_FAILED here is -20, while
        /// MxError.ERR_FAILED is -1, so the two code sets give different numbers for failure and
        /// cannot be compared with each other.
        /// </summary>
        public static readonly int ERROR_NONE = 0;
        public static readonly int ERROR_NO_FRAME = -19;
        public static readonly int ERROR_VIDEO_LOSS = -21;
        public static readonly int ERROR_FAILED = -20;
        public static readonly int ERROR_DECODE_FAILED = -31;

        /// <summary>
        /// Positive values 50 and 51, set apart from the negative failures, so a sign test alone
        /// separates these statuses from errors.
        /// </summary>
        public static readonly int ERROR_MORE_DATA_AVAILABLE = 50;
        public static readonly int ERROR_MORE_EVENT_AVAILABLE = 51;

        /// <summary>
        /// These numbers equal members of enumLivePlaybackStatus: 7 is PlaybackOverLiveStrmStop, 6
        /// is ConfigChange, 5 is HDDFormatStart and 1 is FileIOErr. Casting one of these codes to
        /// that enum lands on the matching member; for example, (enumLivePlaybackStatus)6 is
        /// ConfigChange.
        /// </summary>
        public static readonly int ERROR_PB_OVER = 7;
        public static readonly int ERROR_CONFIG_CHANGE = 6;
        public static readonly int ERROR_HDD_FORMAT_START = 5;
        public static readonly int ERROR_FILE_IO = 1;

        /// <summary>
        /// Value 138. It is positive like the status codes above, so a check for less than zero
        /// does not treat it as a failure.
        /// </summary>
        public static readonly int ERROR_CLIP_DOWNLOAD_FAIL = 138;

        public const string DEVICE_LIST = "Device List";
        public const string FAVORITE_NOT_AVAILABLE = "Select Cameras to create a Favourite";

        public const string MSG_CONNECTING = "Connecting.....";
        public const string CONNECTION_SUCCESSFUL_MSG = "Connection successful.";
        public const string SUCCESSFUL_RESPONSE = "Task Response Recieved successful";
        public const string ENTER_FAVOURITE_NAME = "Create a Favourite";

        /// <summary>
        /// "Connecting..." has three dots, while MSG_CONNECTING has five. An equality check against
        /// one of these strings never matches the other.
        /// </summary>
        public const string AUDIO_MSG_CONNECTING = "Connecting...";
        public const string AUDIO_MSG_CONNECTED = "Connected";
        public const string AUDIO_MSG_DISCONNECTED = "Disconnected";
        public const string CALL = "Call";
        public const string SPEAK_TO_DEVICE = "Speak to Device";
        public const string SPEAK_TO_CAMERA = "Speak to Camera";
        public const string SPEAKING_TO_CAMERA = "Speaking to Camera";
        public const string SPEAKING_TO_DEVICE = "Speaking to Device";
        /// <summary>
        /// Upper case "STOP". An ordinal string comparison is case-sensitive, so "Stop" does not
        /// equal it.
        /// </summary>
        public const string STOP_MODE = "STOP";
        public const string MICROPHONE_ACCESS_DENIED = "Microphone access denied";
        public const string CAMERA_ACCESS_DENIED = "Camera access denied";
        public const string GALLERY_ACCESS_DENIED = "Gallery access denied";
        public const string MICROPHONE_INPUT_NOT_AVAILABLE = "Microphone input not available";
        public const string MSG_CHECKING = "Checking...";
        public const string CLIP_DOWNLOAD_MSG = "Clip Downloading will get stopped. Do you want to continue?";
        /// <summary>
        /// Has no space after the first full stop, so the text shows exactly as typed, with the two
        /// sentences run together.
        /// </summary>
        public const string STORAGE_FULL_MSG = "Your internal storage is running out of space.Free up some space.";
        public const string ENTER_CLIP_NAME = "Enter Clip Name";
        /// <summary>
        /// The limit of 3 seconds exists here only as text. Whatever enforces a minimum clip length
        /// must use the same number for the message to be accurate.
        /// </summary>
        public const string CLIP_TIME_MSG = "Minimum duration for clip should be 3 seconds";
        
        /// <summary>
        /// 8888 here and 2001 in QR_CODE_REQUEST_START are different numbers, so a single equality
        /// test tells the two apart.
        /// </summary>
        public const int CLIP_CODE_REQUEST_START = 8888;

        /// <summary>
        /// Held as the string "1", so any check against it is a text comparison. "1.0" or " 1"
        /// would not be equal to it.
        /// </summary>
        public const string QR_VERSION = "1";
        public const string INVALID_MAC_ADDRESS = "Please Scan Correct Device QR Info";
        public const string INVALID_QR_DATA = "Invalid QR";
        public const string QR_UNABLE_TO_READ = "Please Scan Again";

        public const int QR_CODE_REQUEST_START = 2001;
        /// <summary>
        /// The lookup key is the text "MacAddress". A dictionary with the default string comparer
        /// treats "macaddress" as a different key.
        /// </summary>
        public const string QR_MAC_ADDRESS = "MacAddress";

        public const string CLOUD_CONNECTION_IDENTIFIER = "Cloud_Connection";
        /// <summary>
        /// Ten minutes, which is 600 seconds. It is const, so callers compiled against it keep 10
        /// until they are rebuilt.
        /// </summary>
        public const int P2P_DEVICE_EXPIRATION_TIME_IN_MINUTES = 10;
        /// <summary>
        /// Read as a start and a count, the pair covers 10555 to 10655 inclusive, since 10555 + 101
        /// - 1 = 10655.
        /// </summary>
        public const int PORT_START_RANGE = 10555;
        public const int PORT_RANGE = 101;

        /// <summary>
        /// From here to ERROR_CODE, each value is a key's literal text; where it differs from the
        /// constant name, as with COMMAND_ID being "msgid", the text is what counts. All are const,
        /// so renaming a value changes the key only in assemblies rebuilt afterwards.
        /// </summary>
        public const string VERSION = "version";
        public const string HEADER = "header";
        public const string PAYLOAD = "payload";
        /// <summary>
        /// A byte set to 1. Its name sits beside the "version" key text above, but the two
        /// constants are separate values.
        /// </summary>
        public const byte CLOUD_VERSION = 1;
        public const string COMMAND_ID = "msgid";
        public const string DEVICE_ID = "device";
        public const string SESSION_ID = "session";
        public const string TIMESTAMP = "timestamp";
        public const string CLIENT_VERSION = "c_firmware";
        public const string CLIENT_TYPE = "c_type";
        public const string CLIENT_UUID = "c_uid";
        /// <summary>
        /// Three separate key names, "c_localip", "c_localip2" and "c_localip3", so three local
        /// addresses can be carried side by side without overwriting each other.
        /// </summary>
        public const string LOCAL_IP = "c_localip";
        public const string LOCAL_IP2 = "c_localip2";
        public const string LOCAL_IP3 = "c_localip3";
        public const string LOCAL_PORT = "c_localport";
        public const string PASSWORD = "passkey";
        public const string CLIENT_MODEL = "c_model";
        public const string CLIENT_CONN_MODE = "c_connmode";
        public const string PUBLIC_IP = "c_publicip";
        public const string PUBLIC_PORT = "c_publicport";
        public const string DEVICE_TOKEN = "d_token";
        public const string DEVICE_LOCAL_IP = "d_localip";
        public const string DEVICE_LOCAL_PORT = "d_localport";
        public const string DEVICE_PUBLIC_IP = "d_publicip";
        public const string DEVICE_PUBLIC_PORT = "d_publicport";
        public const string DEVICE_FALLBACK = "d_fallback";
        public const string RELAY_IP = "r_ipaddr";
        public const string RELAY_PORT = "r_port";
        /// <summary>
        /// The constant is called ERROR_CODE, but its key text is "reason"; lookups use the text,
        /// not the name.
        /// </summary>
        public const string ERROR_CODE = "reason";
        /// <summary>
        /// A const of 10 that TIMER_5_SECONDS is built from. Changing it also changes that timer
        /// once callers are recompiled.
        /// </summary>
        public const int P2P_CONNECTION_RETRY_TIME = 10;

        /// <summary>
        /// Durations in seconds, going by the names. TIMER_5_SECONDS is worked out at compile time
        /// as P2P_CONNECTION_RETRY_TIME + 5 = 15. TIMER_2 and TIMER_3 are both 20. TIMER_9 is 900,
        /// which is 15 minutes. The numbers in the names are labels only, not the durations.
        /// </summary>
        public const int TIMER_1_SECONDS = 5;
        public const int TIMER_2_SECONDS = 20;
        public const int TIMER_3_SECONDS = 20;
        public const int TIMER_4_SECONDS = 50;
        public const int TIMER_5_SECONDS = (P2P_CONNECTION_RETRY_TIME + 5);
        public const int TIMER_6_SECONDS = 2;
        public const int TIMER_7_SECONDS = 8;
        public const int TIMER_8_SECONDS = 30;
        public const int TIMER_9_SECONDS = 900;
        public const int TIMER_10_SECONDS = 25;
        public const int TIMER_11_SECONDS = 3;

        public const string CHECK_NETWORK_CONNECTIVITY = "Check Internet Connectivity";
        public const string INCOMPLETE_DATA = "Incomplete data";
        public const string INVALID_DEVICE = "Invalid device ID";
        public const string DEVICE_OFFLINE = "Device is offline";
        public const string INVALID_DATA = "Invalid data";
        public const string CLINT_NOT_ACTIVE = "Client is not active";
        /// <summary>
        /// Text shown when a session limit is reached. The limit itself is not held in this class.
        /// </summary>
        public const string SESSION_NOT_AVAILABLE = "Maximum P2P session limit reached";
        public const string RESOURCE_NOT_AVIALABLE = "Resource not available";
        public const string STUN_NOT_RESOLVE = "Device cannot obtain Public IP";
        public const string RELAY_FALLBACK_FAIL = "Device Failed to connect with Contoso Cloud Server";
        public const string ALLOCATION_QUOTA_REACHED = "Bandwidth not available with Contoso Cloud Server";
        public const string INSUFFICIENT_CAPACITY = "Resource not available with Contoso Cloud Server";

        /// <summary>
        /// .NET custom format giving 17 digits with no separators: year, month, day, 24-hour hour,
        /// minutes, seconds and milliseconds. The fields run from largest to smallest, so strings
        /// of this format sort as text in time order.
        /// </summary>
        public const string P2P_TIMESTAMP_FORMAT = "yyyyMMddHHmmssfff";
        /// <summary>
        /// Gives 14 digits starting with the day, so unlike P2P_TIMESTAMP_FORMAT these strings do
        /// not sort as text in time order. Parsing with ParseExact needs this same pattern.
        /// </summary>
        public const string CLIP_DATETIME_FORMAT = "ddMMyyyyHHmmss";

        /// <summary>
        /// Contains a \n, so the text shows on two lines, split after the comma.
        /// </summary>
        public const string MAIL_CLIENT_NOT_CONFIGURED = "Default Mail client is not configured,\nYou need to configure the same to submit logs";
        public const string NO_LOG_FILES = "No files available to share";

        /// <summary>
        /// 0x55AA55AA is 1,437,226,410. Its top bit is clear, so it fits a positive int without
        /// needing unchecked. The order in which its bytes go onto a stream depends on the code
        /// that writes it.
        /// </summary>
        public const int P2P_DATA_MAGIC_CODE = 0x55AA55AA;
        /// <summary>
        /// An int equal to 0x01, the same number as the SOM character.
        /// </summary>
        public const int P2P_CLOUD_SOM = 0x01;

        public const int P2P_DVC_MSG_HEADER_VER_1 = 1;

        /// <summary>
        /// Both defaults are -1, which is outside the zero-or-positive range of a time value. A
        /// check for less than zero tells "not set" apart from any real setting, including zero.
        /// </summary>
        public const int Default_RetransmissionTime = -1;
        public const int Default_KLVTime = -1;

        public const int iFrameIndexForAudio = 0;

        /// <summary>
        /// The direct and relay pairs follow the same pattern: default IDs 15000 and 16000, and
        /// auth IDs 525 higher at 15525 and 16525. The relay set sits 1000 above the direct set.
        /// </summary>
        public const int P2P_CONNECTION_DEFAULT_UNIQUE_ID =              15000;
        public const int P2P_CONNECTION_AUTH_UNIQUE_ID = 15525;

        public const int P2P_RELAY_CONNECTION_DEFAULT_UNIQUE_ID = 16000;
        public const int P2P_RELAY_CONNECTION_AUTH_UNIQUE_ID = 16525;

        /// <summary>
        /// Device ID bases are 20000, 22000, 23000, 25000 and 30000, separated by gaps of 2000,
        /// 1000, 2000 and 5000. Each base starts above every ID in the P2P sets above.
        /// </summary>
        public const int P2P_DEVICE_CONNECTION_UNIQUE_ID = 20000;
        public const int P2P_DEVICE_HOLD_UNIQUE_ID = 22000;
        public const int P2P_DEVICE_RESUME_UNIQUE_ID = 23000;
        public const int P2P_DEVICE_HEARTBEAT_UNIQUE_ID = 25000;
        public const int P2P_RELAY_DEVICE_ACK_UNIQUE_ID = 30000;

        /// <summary>
        /// Typed as short, so using them in int arithmetic widens them automatically. Both start at
        /// 0, the same as iFrameIndexForAudio.
        /// </summary>
        public const short DEFAULT_IFRAME_INDEX = 0;
        public const short DEFAULT_PFRAME_INDEX = 0;

        /// <summary>
        /// 5.6f has no exact binary form and is stored as about 5.599999904632568. Compared with
        /// the double literal 5.6, the float widens to that value, so the equality is false.
        /// Comparisons should stay in float or use a tolerance.
        /// </summary>
        public const float COMMUNICATION_VERSION_PUSHNOTIFICATION = 5.6f;

        #region Event/Notification Values
        /// <summary>
        /// The search limit is 2000 while the database limit is 500. A full search result can
        /// therefore hold four times as many records as the stored list.
        /// </summary>
        public const int NUM_MAX_EVENT_SEARCH_RECORD = 2000;
        public const int NUM_MAX_EVENT_DB_RECORD = 500;

        public const string KEY_NOTIF_LIST_INTENT = "fromNotification";
        public const string KEY_SEARCH_LIST_INTENT = "fromSearch";
        /// <summary>
        /// Holds the same text, "device", as DEVICE_ID. A lookup using either constant finds the
        /// same key.
        /// </summary>
        public const string KEY_DEVICE = "device";
        public const string KEY_PB_START_TIME = "KeyPBStartTime";

        // FIREBASE CLOUD MESSAGING JSON FORMATS

        public const string FCM_KEY_FOR_TITLE = "title";
        /// <summary>
        /// These keys, together with the title key above, are matched exactly: the default string
        /// comparison is case-sensitive, so "Body" would not match "body".
        /// </summary>
        public const string FCM_KEY_FOR_BODY = "body";
        public const string FCM_KEY_FOR_CATEGORY = "category";
        public const string FCM_KEY_DEVICE_MAC = "nvr_mac";
        public const string FCM_KEY_DATE_TIME = "date_time";
        public const string FCM_KEY_CLICK_ACTION = "click_action";

        /// <summary>
        /// Adjacent numbers, 1026 and 1027. They are far above the other small positive error codes
        /// in this class, so they do not clash with them.
        /// </summary>
        public const int ERROR_NOTIFICATION_NOT_ALLOWED = 1026;
        public const int ERROR_NOTIFICATION_DISABLED = 1027;

        public const string FCM_KEY_ACTION_NOTIFICATION_SEARCH = "notification_search";
        /// <summary>
        /// Two different markers, "FinishedLaunching" and "DidReceiveNotification". Comparing a
        /// stored value against each tells which of the two paths it records.
        /// </summary>
        public const string NAVIGATION_FROM_FINISHED_LAUNCHING = "FinishedLaunching";
        public const string NAVIGATION_FROM_DID_RECEIVED_NOTIFICATION = "DidReceiveNotification";

        // PUSH NOTIFICATION ERROR STRINGS
        public const string ERROR_REQUEST_TIMEOUT = "Request timeout";
        public const string ERROR_FIRMWARE_MISMATCH = "Firmware mismatch detected";
        public const string ERROR_DEVICE_OUTOF_REACH = "Unable to reach the Device";

        /// <summary>
        /// Text for a start-before-end rule. The comparison that enforces the rule is done outside
        /// this class.
        /// </summary>
        public const string ALERT_STARTTIME_LESS_THAN_END_TIME = "Start time must be less than end time.";
        public const string ALERT_MSG_EVENT_TYPE_MANDATORY = "Event Type: Mandatory";
        public const string ALERT_MSG_EVENT_DELETE = "Are you sure want to clear all events?";
        public const string INFO_MSG_EVENT_DELETED = "All events have been deleted successfully.";
        public const string INFO_MSG_NO_NOTIFICATIONS = "You have no notification yet";
        /// <summary>
        /// Upper-case "ALL". A case-sensitive comparison would not treat "All" as this label.
        /// </summary>
        public const string DEFAULT_EVENT_LIST_LABEL = "ALL";
        public const string FILTER_TYPE_EVENT = "Events";
        public const string FILTER_TYPE_DEVICE = "Devices";

        /// <summary>
        /// A single-entry list passed to many MxEvent entries below, so each of those constructors
        /// gets a reference to this same instance. readonly stops only reassignment of the field;
        /// it does not stop changes to the list's contents.
        /// </summary>
        private static readonly List<string> mLstSrcCamera = new List<string>() { "Camera" };
        /// <summary>
        /// Sixty entries in a fixed order, including repeated names and a blank at position 3. A
        /// lookup by index depends on that order: removing one repeat would move every later entry
        /// down by one position.
        /// </summary>
        private static readonly List<string> mLstSrcConfig = new List<string>() { "General",
                                                            "Date and Time",
                                                            "Daylight Saving Time",
                                                            string.Empty,
                                                            "LAN 1",
                                                            "LAN 2",
                                                            "IP Address Filtering",
                                                            "IP Address Filtering",
                                                            "DDNS Client",
                                                            "Email Client",
                                                            "FTP Client",
                                                            "TCP Client",
                                                            "Media-File Access",
                                                            "HDD",
                                                            "Contoso DNS Client",
                                                            "User Account",
                                                            "Camera",
                                                            "Stream",
                                                            "Scheduled Recording",
                                                            "Scheduled Recording",
                                                            "Alarm Recording",
                                                            "Preset Position",
                                                            "Preset Tour",
                                                            "Preset Tour",
                                                            "Preset Tour",
                                                            "Device Sensor Input",
                                                            "Device Alarm Output",
                                                            "Image Upload",
                                                            "Storage",
                                                            "Backup",
                                                            "Backup",
                                                            "Camera Event & Action",
                                                            "Camera Event & Action",
                                                            "Sensor Event & Action",
                                                            "Sensor Event & Action",
                                                            "System Event & Action",
                                                            "COSEC Recording",
                                                            "Camera Alarm Output",
                                                            "Static Routing",
                                                            "Static Routing",
                                                            "Broadband",
                                                            "Broadband",
                                                            "SMS",
                                                            "Manual Recording",
                                                            "Network Drive",
                                                            "Camera",
                                                            "Camera",
                                                            "PTZ Interface Settings",
                                                            "Audio Settings",
                                                            "Monitor Client Settings",
                                                            "Network Devices",
                                                            "Snapshot Schedule",
                                                            "Snapshot Schedule",
                                                            "Password Policy",
                                                            "Audio Out",
                                                            "P2P",
                                                            "Image Settings",
                                                            "DHCP Server Settings",
                                                            "Firmware Management",
                                                            "Push Notification Status"
    };
        /// <summary>
        /// Seventy-five zone labels, ordered from the westernmost UTC offset eastward. An index
        /// into this list gives the same label only while the order is unchanged.
        /// </summary>
        private static readonly List<string> mLstSrcTimeZone = new List<string>() {
                                                               "Enivetok,Kwajalein",
                                                               "Midway island,samoa",
                                                               "Hawaii",
                                                               "Alaska",
                                                               "Pacific Time(US & Canada),Tijuana",
                                                               "Arizona",
                                                               "Chihuahua, La Paz, Mazatlan",
                                                               "Mountain Time(US & Canada)",
                                                               "Central America",
                                                               "Central time(US & Canada)",
                                                               "Guadalajara, mexico City, Monterrey",
                                                               "Saskatchewan",
                                                               "Bogota, Lima, Quito",
                                                               "Eastern Time(US & Canada)",
                                                               "Indiana (East)",
                                                               "Atlantic Time(Canada)",
                                                               "Caracas, La Paz",
                                                               "Santiago",
                                                               "Newfoundland",
                                                               "Brasilia",
                                                               "Buenos-Aires, Georgetown",
                                                               "Greenland",
                                                               "Mid-atlantic",
                                                               "Azores",
                                                               "Cape verde ls",
                                                               "Casablanca, Monrovia",
                                                               "Greenwich Mean Time : Dublin, Edinburgh, Lisbon, London",
                                                               "Amsterdam, Berlin, Bern, Rome, stockholm, Vienna",
                                                               "Belgrade, Bratislava, Budapest, Ljubljana, Prague",
                                                               "Brussels,Copenhagen,Madrid,Paris",
                                                               "West Central Africa",
                                                               "Sarajevo, Skopje, Warsaw, Zagreb",
                                                               "Athens,Beirut,Istanbul,Minsk",
                                                               "Bucharest",
                                                               "Cairo",
                                                               "Harare, Pretoria",
                                                               "Helsinki, Kyiv, Riga, Sofia, Tallinn, Vilnius",
                                                               "Jerusalem",
                                                               "Baghdad",
                                                               "Kuwait, Riyadh",
                                                               "Moscow, St. Petersburg, Volgograd",
                                                               "Nairobi",
                                                               "Tehran",
                                                               "Abu Dhabi,Muscat",
                                                               "Baku, Tbilisi, Yerevan",
                                                               "Kabul",
                                                               "Ekaterinburg",
                                                               "Islamabad,Karachi,Tashkent",
                                                               "kolkata,Chennai,Mumbai,New Delhi",
                                                               "Kathmandu",
                                                               "Almay, Novosibirsk",
                                                               "Astana,Dhaka",
                                                               "Sri Jayawardenepura",
                                                               "Rangoon",
                                                               "Bangtok,Hanoi,Jakarta",
                                                               "Krasnoyarsk",
                                                               "Beijing, Chongqing, Hong Kong, Urumqi",
                                                               "Irkutsk, Ulaanbataar",
                                                               "Kuala Lumpur,Singapore",
                                                               "Perth",
                                                               "Taipei",
                                                               "Osaka,Sapporo,Tokyo",
                                                               "Seoul",
                                                               "Yakutsk",
                                                               "Adelaide",
                                                               "Darwin",
                                                               "Brisbane",
                                                               "Canberra, Melbourne, Sydney",
                                                               "Guam, Port Moresby",
                                                               "Hobart",
                                                               "Vladivostok",
                                                               "Magadan,Solomon Ls,New Caledonia",
                                                               "Auckland,Wellington",
                                                               "Fiji, Kamchatka, Marshall Is.",
                                                               "Nuku'alofa" };
        /// <summary>
        /// Status lists shared by many catalog entries. In mLstStatEmptyAlert, position 0 is empty
        /// and position 1 is "Alert", so its only text is at index 1.
        /// </summary>
        private static readonly List<string> mLstStatNormalActive = new List<string>() { "Normal", "Active" };
        private static readonly List<string> mLstStatEmptyAlert = new List<string>() { string.Empty, "Alert" };
        private static readonly List<string> mLstStatFail = new List<string>() { "Fail" };

        /// <summary>
        /// Maps each event type, cast from an int from 1 to 9, to its list of events. Each MxEvent
        /// receives a number, a display name and two lists, either of which may be null. Event
        /// numbers repeat across types (1 appears under every key), so finding one event needs both
        /// the type and the number. Within a type the numbers may have gaps: type 1 jumps from 28
        /// to 99, and type 4 skips 2 and 10. A repeated key in this initializer would throw at type
        /// initialization. readonly fixes only the reference, so entries can still be added or
        /// removed at run time.
        /// </summary>
        public static readonly Dictionary<MxEventType, List<MxEvent>> EventTypeEventNameDict = new Dictionary<MxEventType, List<MxEvent>>(){{(MxEventType)1,new List<MxEvent>{new MxEvent(1, "Motion Detection", mLstSrcCamera, mLstStatNormalActive),
                                                                                                                                     new MxEvent(2, "View Tampering", mLstSrcCamera, mLstStatNormalActive),
                                                                                                                                     new MxEvent(3, "Camera Sensor 1", null, mLstStatNormalActive),
                                                                                                                                     new MxEvent(4, "Camera Sensor 2", null, mLstStatNormalActive),
                                                                                                                                     new MxEvent(5, "Camera Sensor 3", null, mLstStatNormalActive),
                                                                                                                                     new MxEvent(6, "Camera Alarm 1", null, mLstStatNormalActive),
                                                                                                                                     new MxEvent(7, "Camera Alarm 2", null, mLstStatNormalActive),
                                                                                                                                     new MxEvent(8, "Camera Alarm 3", null, mLstStatNormalActive),
                                                                                                                                     new MxEvent(9, "Video/Connectivity", mLstSrcCamera, new List<string>(){"Loss/Camera Offline","Normal/Camera Online"}),
                                                                                                                                     new MxEvent(10, "Manual Recording", mLstSrcCamera, new List<string>(){"Stop", "Start", "Fail"}),
                                                                                                                                     new MxEvent(11, "Alarm Recording", mLstSrcCamera, new List<string>(){"Stop", "Start", "Fail"}),
                                                                                                                                     new MxEvent(12, "Schedule Recording", mLstSrcCamera, new List<string>(){"Stop", "Start", "Fail"}),
                                                                                                                                     new MxEvent(13, "Preset Tour", null, new List<string>(){"Stop","Auto", "Manual", "Pause", "Resume"}),
                                                                                                                                     new MxEvent(14, "Snapshot Schedule", mLstSrcCamera, new List<string>(){"Stop", "Start", "Fail"}),
                                                                                                                                     new MxEvent(15, "Trip Wire", mLstSrcCamera, mLstStatNormalActive),
                                                                                                                                     new MxEvent(16, "Object Intrusion", mLstSrcCamera, mLstStatNormalActive),
                                                                                                                                     new MxEvent(17, "Audio Exception", mLstSrcCamera, mLstStatNormalActive),
                                                                                                                                     new MxEvent(18, "Video Pop-up", mLstSrcCamera, new List<string>(){string.Empty, "Active" }),
                                                                                                                                     new MxEvent(19, "Preset Position Change", mLstSrcCamera, mLstStatEmptyAlert),
                                                                                                                                     new MxEvent(20, "Missing Object", mLstSrcCamera, mLstStatNormalActive),
                                                                                                                                     new MxEvent(21, "Suspicious Object", mLstSrcCamera, mLstStatNormalActive),
                                                                                                                                     new MxEvent(22, "Loitering", mLstSrcCamera, mLstStatNormalActive),
                                                                                                                                     new MxEvent(23, "Camera Status", mLstSrcCamera, new List<string>(){"Camera Offline", "Camera Online" }),
                                                                                                                                     new MxEvent(24, "Object Counting", mLstSrcCamera, mLstStatNormalActive),
                                                                                                                                     new MxEvent(25, "Copy Image Settings", mLstSrcCamera, mLstStatFail),
                                                                                                                                     new MxEvent(26, "Copy Stream Profile", mLstSrcCamera, mLstStatFail),
                                                                                                                                     new MxEvent(27, "Copy Motion Detection", mLstSrcCamera, mLstStatFail),
                                                                                                                                     new MxEvent(28, "No Motion Detection", mLstSrcCamera, mLstStatNormalActive),
                                                                                                                                     new MxEvent(99, "Local Recording", mLstSrcCamera, new List<string>(){"Stop", "Start", "Fail"})}},
                                                                                                                                                                {(MxEventType)2, new List<MxEvent>{new MxEvent(1, "Sensor Input", new List<string>(){"Sensor"}, mLstStatNormalActive)}},
                                                                                                                                                                {(MxEventType)3, new List<MxEvent>{new MxEvent(1, "Alarm Output", new List<string>(){"Port"}, mLstStatNormalActive)}},
                                                                                                                                                                {(MxEventType)4, new List<MxEvent>{new MxEvent(1, "Power ON", null, mLstStatEmptyAlert),
                                                                                                                                                                                                   new MxEvent(3, "Unauthorized IP Access", null, mLstStatEmptyAlert),
                                                                                                                                                                                                   new MxEvent(4, "RTC Update", new List<string>(){ "Manual", "NTP", "Time Zone Change", }, mLstStatEmptyAlert),
                                                                                                                                                                                                   new MxEvent(5, "DST", null, mLstStatNormalActive),
                                                                                                                                                                                                   new MxEvent(6, "Schedule Backup", null, new List<string>(){"Stop", "Start", "Complete", "Fail"}),
                                                                                                                                                                                                   new MxEvent(7, "Manual Backup", null, new List<string>(){string.Empty, "Start", "Complete", "Fail"}),
                                                                                                                                                                                                   new MxEvent(8, "Reset", null, mLstStatEmptyAlert),
                                                                                                                                                                                                   new MxEvent(9, "Shutdown", new List<string>(){ "Remote", "Auto", "Local"}, mLstStatEmptyAlert),
                                                                                                                                                                                                   new MxEvent(11, "Restart", new List<string>(){ "Remote", "Auto", "Local"}, mLstStatEmptyAlert),
                                                                                                                                                                                                   new MxEvent(12, "Recording Fail", mLstSrcCamera, mLstStatEmptyAlert),
                                                                                                                                                                                                   new MxEvent(13, "Auto configure status report", null, mLstStatEmptyAlert),
                                                                                                                                                                                                   new MxEvent(14, "Time Zone Update", mLstSrcTimeZone, mLstStatEmptyAlert),
                                                                                                                                                                                                   new MxEvent(15, "Two way Audio", mLstSrcCamera, new List<string>(){"Stop", "Start" }),
                                                                                                                                                                                                   new MxEvent(16, "Recording Restart", mLstSrcCamera, mLstStatEmptyAlert),
                                                                                                                                                                                                   new MxEvent(17, "Firmware Upgrade", null, new List<string>(){"Available"})}},
                                                                                                                                                                                               {(MxEventType)5, new List<MxEvent>{new MxEvent(1, "Storage Status", new List<string>(){string.Empty, "Single Disk Volume", "RAID 0", "RAID 1", "RAID 5", "RAID 10", "Network Drive 1", "Network Drive 2"}, new List<string>(){"Normal", "No Disk", "Full", "Low Memory", "Fault", "Busy"}),
                                                                                                                                                                                                                                  new MxEvent(2, "Logical Volume Init.", null, new List<string>(){"Incomplete Volume ", "Missing Disk", "Missing Volume"}),
                                                                                                                                                                                                                                  new MxEvent(3, "Logical Volume", new List<string>(){string.Empty, "Single Disk Volume 1", "Single Disk Volume 2", "Single Disk Volume 3", "Single Disk Volume 4", "Single Disk Volume 5", "Single Disk Volume 6", "Single Disk Volume 7", "Single Disk Volume 8", "RAID 0 Volume 1", "RAID 0 Volume 2", "RAID 0 Volume 3", "RAID 0 Volume 4", "RAID 1 Volume 1", "RAID 1 Volume 2", "RAID 1 Volume 3", "RAID 1 Volume 4", "RAID 5 Volume 1", "RAID 5 Volume 2", "RAID 10 Volume 1", "RAID 10 Volume 2", "Network Drive 1", "Network Drive 2"}, new List<string>(){"Creating", "Format", "Read Only" }),
                                                                                                                                                                                                                                  new MxEvent(4, "Storage Clean-up", null, new List<string>(){"Regular", "Backup File", "Full" }),
                                                                                                                                                                                                                                  new MxEvent(5, "Disk Cleanup", null, new List<string>(){"Stop", "Start" }),
                                                                                                                                                                                                                                  new MxEvent(6, "Failover Drive", new List<string>(){string.Empty, "HDD", "Network Drive 1", "Network Drive 2"}, mLstStatNormalActive)}},
                                                                                                                                                                                                                                                              {(MxEventType)6, new List<MxEvent>{new MxEvent(1, "Ethernet Link", new List<string>(){"Port"}, new List<string>(){"Up","Down"}),
                                                                                                                                                                                                                                                                                                 new MxEvent(2, "IP Assign", null, new List<string>(){"PPPoE", "DHCP" }),
                                                                                                                                                                                                                                                                                                 new MxEvent(3, "DDNS IP Update", null, mLstStatEmptyAlert),
                                                                                                                                                                                                                                                                                                 new MxEvent(4, "Upload Image", mLstSrcCamera, mLstStatFail),
                                                                                                                                                                                                                                                                                                 new MxEvent(5, "Email Notification", null, mLstStatFail),
                                                                                                                                                                                                                                                                                                 new MxEvent(6, "TCP Notification", null, mLstStatFail),
                                                                                                                                                                                                                                                                                                 new MxEvent(7, "SMS Notification", null, mLstStatFail),
                                                                                                                                                                                                                                                                                                 new MxEvent(8, "Contoso DNS Server – IP Update", null, mLstStatEmptyAlert),
                                                                                                                                                                                                                                                                                                 new MxEvent(9, "Modem", null, new List<string>(){"Up"}),
                                                                                                                                                                                                                                                                                                 new MxEvent(10, "P2P Connection", null, new List<string>(){"Up","Down"}),
                                                                                                                                                                                                                                                                                                 new MxEvent(11, "DHCP Server - IP Assign", null, mLstStatEmptyAlert),
                                                                                                                                                                                                                                                                                                 new MxEvent(12, "DHCP Server - IP Expire", null, mLstStatEmptyAlert)}},
                                                                                                                                                                                                                                                                                                                       {(MxEventType)7, new List<MxEvent>{new MxEvent(1 , "Upgrade Process To Start", null, mLstStatEmptyAlert),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(2, "Upgrade Status - Erase", null, null),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(3, "Upgrade Status - Write", null, null),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(4, "Upgrade Status - Verify", null, null),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(5, "Upgrade Result", null, new List<string>(){"Fail", "Success"}),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(6 , "Restore Process To Start", null, mLstStatEmptyAlert),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(7, "Restore Status - Erase", null, null),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(8, "Restore Status - Write", null, null),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(9, "Restore Status - Verify", null, null),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(10, "Restore Result", null, new List<string>(){"Fail", "Success"}),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(11, "Buzzer Status", mLstSrcCamera, new List<string>(){"Normal","Ringing"}),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(12, "USB Status", new List<string>(){string.Empty, "Manual", "Scheduled"}, new List<string>(){"Disconnected", "Connected"}),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(13, "Manual Backup Status", null, new List<string>(){"Disconnected", "Connected"})}},
                                                                                                                                                                                                                                                                                                                                                                                                 {(MxEventType)8, new List<MxEvent>{new MxEvent(1, "User", null, new List<string>(){"Log-out", "Log-in"}),
                                                                                                                                                                                                                                                                                                                                                                                                                                    new MxEvent(2, "Manual Trigger", null, mLstStatNormalActive),
                                                                                                                                                                                                                                                                                                                                                                                                                                    new MxEvent(3, "Configuration", mLstSrcConfig, new List<string>(){"Default", "Change"}),
                                                                                                                                                                                                                                                                                                                                                                                                                                    new MxEvent(4, "Default", new List<string>(){string.Empty, "Network Parameters", "User Account settings", "Configuration Settings"}, new List<string>(){"Start","Fail", "Success"}),
                                                                                                                                                                                                                                                                                                                                                                                                                                    new MxEvent(5, "Firmware", null, new List<string>(){string.Empty, "Upgrade"}),
                                                                                                                                                                                                                                                                                                                                                                                                                                    new MxEvent(6, "Login Request", null, new List<string>(){string.Empty, "Fail"}),
                                                                                                                                                                                                                                                                                                                                                                                                                                    new MxEvent(7, "Allowed Access", new List<string>(){string.Empty, "1 minute"}, null),
                                                                                                                                                                                                                                                                                                                                                                                                                                    new MxEvent(8, "User Log Out(After Allowed Session Time Expiry)", null, null)}},
                                                                                                                                                                                                                                                                                                                   {(MxEventType)9, new List<MxEvent>{new MxEvent(1, "COSEC Recording", mLstSrcCamera, new List<string>(){"Stop", "Start", "Fail"}),
                                                                                                                                                                                                                                                                                                                                                      new MxEvent(2, "COSEC Video Pop up", new List<string>(){"Video Loss", "Disk Full", "Recording Media Busy", "Disk Fault", "NDD 1 -Disconnected", "NDD 2 -Disconnected"}, new List<string>(){string.Empty, "Active" })}}};
        #endregion Event/Notification Values

        #region RPB Constant
        /// <summary>
        /// Forward is 0 and reverse is 1. They are static readonly, so they cannot be switch case
        /// labels.
        /// </summary>
        public static readonly int RPB_Direction_Forward = 0;
        public static readonly int RPB_Direction_Reverse = 1;

        /// <summary>
        /// Both fit in a byte: 1 player and 100 search records, under the byte maximum of 255.
        /// </summary>
        public const byte NUM_MAX_RPB_VIDEO_PLAYER = 0x01;
        public const byte NUM_MAX_RPB_SEARCH_RECORD = 100;

        #endregion RPB Constant

        /// <summary>
        /// Sixteen players, the same as the tile count of LayoutMode_4X4, the largest layout.
        /// </summary>
        public const byte NUM_MAX_VIDEO_PLAYER = 16;

        /// <summary>
        /// The default username, stored as plain text in a const, so it is built into every caller.
        /// The default port 8000 fits within the short range.
        /// </summary>
        public const string DEFAULT_DEVICE_CONFIG_USERNAME = "admin";
        public const short DEFAULT_DEVICE_CONFIG_PORT = 8000;

        /// <summary>
        /// The folder name contains a space, so any path built from it must keep the space intact.
        /// </summary>
        public const string SNAPSHOT_FOLDER_NAME = "Brilarix Sight";

        public const string KEY_HOME_ACTION = "keyHomeAction";
        /// <summary>
        /// The key text is "keyIsDeviceListNull"; storage and lookup use this text, not the
        /// constant's name.
        /// </summary>
        public const string KEY_FAVOURITE_DB_MODEL = "keyIsDeviceListNull";

        #region Constants
        /// <summary>
        /// No unit is stated for these values. As given, the login timeout of 10000 is shorter than
        /// the general 15000, and the popup time is 5000.
        /// </summary>
        public const int TIME_OUT = 15000;
        public const int LOGIN_TIME_OUT = 10000;
        public const int TIME_HIDE_POPUP = 5000;

        /// <summary>
        /// U+00D8, U+00D9 and U+00ED are outside ASCII. In a single-byte Latin-1 encoding they
        /// become 0xD8, 0xD9 and 0xED, but UTF-8 takes two bytes for each, so the encoding chosen
        /// changes the bytes written.
        /// </summary>
        public const char VID_START_PTR = 'Ø';
        public const char VID_END_PTR = 'Ù';
        public const char AUD_START_PTR = 'í';

        public const string ABOUT_US_WEBSITE_URL = "www.contoso.example";
        public const string ABOUT_US_SUPPORT_MAIL_ID = "support@contoso.example";
        public const string ABOUT_US_CUSTOMER_CARE_MAIL_ID = "customer.care@contoso.example";
        #endregion Constants

        /// <summary>
        /// Explicit values 0 to 4 in declaration order, so the number stored for each type stays
        /// fixed if the members are reordered.
        /// </summary>
        public enum MX_POPUP_TYPE
        {
            POPUP_TYPE_TOAST = 0x00,
            POPUP_TYPE_ALERT = 0x01,
            POPUP_TYPE_INDICATOR = 0x02,
            POPUP_TYPE_INFORMATION = 0x03,
            POPUP_TYPE_OVERFLOW = 0x04

        }

        #region Favourite Variables
        /// <summary>
        /// Selection is 0 and editing is 1. Only these two styles are defined, so any other number
        /// cast to this enum is unnamed.
        /// </summary>
        public enum MxFavouritesStyle
        {
            FAVOURITES_STYLE_SELECTION = 0x00,
            FAVOURITES_STYLE_EDITING = 0x01
        }
        #endregion Favourite Variables

        #region DVR Live Playback
        /// <summary>
        /// Values run 0, 1, 2, then jump to 5, and the members after HDDFormatStart continue on
        /// from it: 6, 7, 8 and 9. Numbers 3 and 4 belong to no member. The values 1, 5, 6 and 7
        /// equal ERROR_FILE_IO, ERROR_HDD_FORMAT_START, ERROR_CONFIG_CHANGE and ERROR_PB_OVER.
        /// </summary>
        public enum enumLivePlaybackStatus
        {
            enumLivePlaybackStatus_Normal,
            enumLivePlaybackStatus_FileIOErr,
            enumLivePlaybackStatus_StartOfSyncPlayback,
            enumLivePlaybackStatus_HDDFormatStart = 5,
            enumLivePlaybackStatus_ConfigChange,
            enumLivePlaybackStatus_PlaybackOverLiveStrmStop,
            enumLivePlaybackStatus_SyncLastFrame,
            enumLivePlaybackStatus_NoFrameNow

        }


        /// <summary>
        /// Same member names and numbers as enumLivePlaybackStatus, but a separate type. Going from
        /// one to the other needs an explicit cast, and because the numbers match, the cast lands
        /// on the member with the same name.
        /// </summary>
        public enum LivePlaybackStatus_e
        {
            enumLivePlaybackStatus_Normal = 0,
            enumLivePlaybackStatus_FileIOErr,
            enumLivePlaybackStatus_StartOfSyncPlayback,
            enumLivePlaybackStatus_HDDFormatStart = 5,
            enumLivePlaybackStatus_ConfigChange,
            enumLivePlaybackStatus_PlaybackOverLiveStrmStop,
            enumLivePlaybackStatus_SyncLastFrame,
            enumLivePlaybackStatus_NoFrameNow

        }

        /// <summary>
        /// Explicit values 0 to 3. They are int-backed, though every value would also fit in a
        /// byte.
        /// </summary>
        public enum MXCamera_Type
        {
            ANALOG_CAMERA = 0x00,
            IP_CAMERA = 0x01,
            AUTO_ADDED_CAMERA = 0x02,
            MOBILIX1080H = 0x03
        }

        /// <summary>
        /// Each value equals the number of the matching camera event in EventTypeEventNameDict
        /// under type 1; for example, Loitering is 22 there and here. A change to either list needs
        /// the same change in the other.
        /// </summary>
        public enum EvtForLiveViewPlaybackCAM
        {
            Motion_Detection = 1,
            View_Tampering = 2,
            Trip_Wire = 15,
            Object_Intrusion = 16,
            Missing_Object = 20,
            Suspicious_Object = 21,
            Loitering = 22,
            Object_Counting = 24,
            No_Motion_Detection = 28
        }
        #endregion DVR Live Playback

        #region DVR Playback
        /// <summary>
        /// Values 0 to 4, where the speed equals 2 raised to the value: PLAYBACK_SPEED_8X is 3, and
        /// 2^3 = 8. A new speed added at the end keeps this pattern only if it is 32X.
        /// </summary>
        public enum PlaybackSpeed_e
        {
            PLAYBACK_SPEED_1X = 0,
            PLAYBACK_SPEED_2X,
            PLAYBACK_SPEED_4X,
            PLAYBACK_SPEED_8X,
            PLAYBACK_SPEED_16X
        }
        #endregion DVR Playback

        #region Layouts
        /// <summary>
        /// Implicit values 0 to 4, with ViewMode_NONE at 0. The default value of a ViewMode_e field
        /// is therefore NONE.
        /// </summary>
        public enum ViewMode_e
        {
            ViewMode_NONE,
            ViewMode_LIVE,
            ViewMode_MYVIEW,
            ViewMode_RPB,
            ViewMode_DEVICE
        };

        /// <summary>
        /// Each value is the number of tiles, rows times columns; 3X3 is 9, for example. Numbers
        /// between the defined sizes, such as 2, belong to no member, and Unknown is 0.
        /// </summary>
        public enum LayoutMode_e
        {
            LayoutMode_Unknown = 0,
            LayoutMode_1X1 = 1,
            LayoutMode_2X2 = 4,
            LayoutMode_3X3 = 9,
            LayoutMode_4X4 = 16
        }
        #endregion Layouts
        /// @}	// end of group.
    }
}
