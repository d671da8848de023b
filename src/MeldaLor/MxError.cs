/*
 * Result codes returned by the app's operations, grouped by area: sockets and commands, media
 * decoding, resources, hole punching and cloud links, the queue manager and the feed. Zero means
 * no error, and most failures are negative sbyte values. A few codes are positive, and a few are
 * declared int. Callers test a result by comparing it with these fields.
 */
using System.Collections.Generic;

namespace MeldaLor
{
    public static class MxError
    {
        /// <summary>
        /// Each member takes its number from the channel command enum, so a TCP task result carries
        /// the same value as the command it ran.
        /// </summary>
        public enum MxTCPTaskResult
        {
            TASK_RESULT_STOP_LIVE_STREAM = (int)MxCommandBuilder.MxChannelCommand.STOP_LIVE_STREAM,
            TASK_RESULT_GET_MOBILE_NO = (int)MxCommandBuilder.MxChannelCommand.GET_MOBILE_NO
        }
        /// <summary>
        /// These are static fields rather than constants, so a switch cannot use them as case
        /// labels, and results must be compared with ==.
        /// </summary>
        public static sbyte ERR_NONE = 0x00;
        public static sbyte ERR_BUILD_CMD_STR = -1;
        public static sbyte ERR_SOCK_CONNECT = -2;
        public static sbyte ERR_SEND_TO_SOCK = -3;
        public static sbyte ERR_RECV_SOCK_EOM = -4;
        public static sbyte ERR_RECV_SOCK_LEN = -5;
        public static sbyte ERR_MEM_ALLOC = -6;
        public static sbyte ERR_PARSE_STR = -7;
        public static sbyte ERR_GET_JVM_ENV = -8;
        public static sbyte ERR_FIND_JAVA_CLASS = -9;
        public static sbyte ERR_THREAD_CREATE = -10;
        public static sbyte ERR_PIPELINE_CREATE = -11;
        public static sbyte ERR_METHOD_NOT_FOUND = -12;
        public static sbyte ERR_STRT_CHAR_NOT_FOUND = -13;
        public static sbyte ERR_END_CHAR_NOT_FOUND = -14;
        public static sbyte ERR_GET_RSP_FAILED = -15;
        public static sbyte ERR_SOCK_TIME_OUT = -16;
        public static sbyte ERR_READ_COUNT_FAIL = -17;
        public static sbyte ERR_CREATE_RS_OBJ = -18;
        public static sbyte ERR_NO_FRAME = -19;
        public static sbyte ERR_FAILED = -20;
        public static sbyte ERR_VIDEO_LOSS = -21;
        public static sbyte ERR_AUDIO_CHUNK = -22;
        public static sbyte ERR_RESET_QUEUE = -23;
        public static sbyte ERR_RELEASE_DEQUEUE_LOCK = -24;
        public static sbyte ERR_RS_NOT_FOUND = -25;
        public static sbyte ERR_VIDEO_SOURCE_NOT_FOUND = -26;
        public static sbyte ERR_AUDIO_SOURCE_NOT_FOUND = -27;
        public static sbyte ERR_RS_NOT_AVAILABLE = -28;
        public static sbyte ERR_CODEC_INIT_FAIL = -29;
        public static sbyte ERR_CODEC_NOT_FOUND = -30;
        public static sbyte ERR_DECODE_FAIL = -31;
        public static sbyte ERR_INVALID_ENC_FRM_LEN = 0x20;
        public static sbyte ERR_DECODE_SUCCESS = -33;
        public static sbyte ERR_GET_BMP_INFO = -34;
        public static sbyte ERR_INVALID_BMP_FORMAT = -35;
        public static sbyte ERR_LOCK_BMP_PIXEL = -36;
        /// <summary>
        /// This is the only const here, so it alone can serve as a switch case label, and its value
        /// is copied into calling code when that code is built.
        /// </summary>
        public const sbyte ERR_MEDIA_DOWNLOAD_FAILED = -37;
        public static sbyte ERR_DELAYED_FRAME = -38;
        public static sbyte ERR_RESOLUTION_CHANGED = -39;
        public static sbyte ERR_INVALID_DVR_MAGIC_CODE = -40;
        public static sbyte ERR_INVALID_CHANNEL_NO = -41;

        public static sbyte ERR_FAILED_LIVE_STREAM_ALREADY_ON = 0x36;

        //Resource 
        public static sbyte ERR_RESOURCE_NOT_AVAILABLE = 0x0A;


        public static sbyte ERR_RPB_DOWNLOAD_FAILED = -42;
        public static sbyte ERR_INVALID_INPUT = -43;
        public static sbyte ERR_SOCK_BIND = -44;
        public static sbyte ERR_PROCESSING_ERROR = 24;
        /// <summary>
        /// Declared int because 202 and 203 fall outside sbyte's range of -128 to 127;
        /// DEVICE_DISCONNECTED at -501 is int for the same reason.
        /// </summary>
        public static int ERR_STREAM_PARA_NOT_FOUND = 202;//0xca
        public static int ERR_RECEIVING_STREAM = 203;//0xcb
        public static int CAMERA_DISCONNECTED = 71;

        //HPP
        public static sbyte ERR_RECV_TO_SOCK = -45;
        public static sbyte ERR_INIT_SOCK = -46;
        public static sbyte ERR_NO_DATA_SOCK = -47;
        public static sbyte ERR_NO_RESPONSE_FRM_CLOUD = -48;
        public static sbyte ERR_SOCKET_LISTENING = -48;
        /// <summary>
        /// Though negative, this code and SOCKET_HOLE_PUNCH_SUCCESS report success, as
        /// ERR_DECODE_SUCCESS does, so a result below zero cannot be read as a failure from its
        /// sign alone.
        /// </summary>
        public static sbyte SOCKET_LISTEN_SUCCESS = -49;
        public static sbyte ERR_HOLE_PUNCH = -50;
        public static sbyte ERR_NO_CONNECTION_TO_CLOUD = -51;
        public static sbyte SOCKET_HOLE_PUNCH_SUCCESS = -52;
        public static sbyte HOLE_PUNCH_CONNECTION_CLOSED = 0x04;
        public static sbyte ERR_FAILED_TO_CONNECT_TO_CLOUD = -54;
        public static sbyte ERR_POLL_FAILED = -62;
        public static sbyte SOCKET_NAT_CHECK_ERROR = -53;

        //Queue Manager
        public static sbyte ERROR_ENQUE = -98;
        /// <summary>
        /// Queue manager codes use -98 and -99, which lie outside the -1 to -62 span used by most
        /// other negative codes.
        /// </summary>
        public static sbyte EMPTY_QUEUE = -99;

        //Feed
        public static int DEVICE_DISCONNECTED = -501;

        public static sbyte ERR_VIDEO_CONVERT_FAILED = -75;
        public static sbyte LONG_POLL_EVENTS = 49;
        


    }
}
