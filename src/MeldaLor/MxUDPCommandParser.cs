/*
 * Turns bytes from the cloud server and from a device into model objects, returning an SByte
 * status from MxError: ERR_NONE on success, and ERR_PARSE_STR by default or after any caught
 * exception, which is logged rather than rethrown. Cloud replies are UTF-8 JSON read into an
 * MxCloudConnectionModel, with the header msgid choosing which payload fields are read. UDP device
 * frames go through parseDeviceMessage, which dispatches on the message-type byte, checks the
 * 14-byte header and then reads a payload specific to that type. For TCP the caller parses the
 * header with parseHeaderData_TCP first, then passes the separate payload buffer and the returned
 * model to parseDeviceSessionPayload_TCP.
 */
using Android.Util;
using MatrixExtensions_New;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace MeldaLor
{
    public class MxUDPCommandParser
    {
        /// <summary>
        /// Size of the binary header shared by all frame types: 4-byte magic code, 1-byte header
        /// version, 1-byte message type, 4-byte unique id and 4-byte payload length, so every
        /// payload starts at offset 14.
        /// </summary>
        const byte DEVICE_COMM_HEADER_DATA_LENGTH = 14;

        /// <summary>
        /// The session payload is 1 type byte plus fixed text fields of 18, 45 and 18 bytes, 82 in
        /// total; adding the 14-byte header gives the 96-byte frame that parseP2PSessionPayload
        /// requires.
        /// </summary>
        public const int SESSION_MSG_PAYLOAD_LENGTH = 82;
        public const int SESSION_MSG_LENGTH = 96;

        /// <summary>
        /// Control payload prefix: a 4-byte total message length plus a 2-byte chunk number. The
        /// chunk data that follows is not counted, so 20 is the minimum frame size
        /// parseControlMessagePayload accepts.
        /// </summary>
        public const int CONTROL_MSG_PAYLOAD_LENGTH = 6;
        public const int CONTROL_MSG_LENGTH = 20;

        /// <summary>
        /// Data payload prefix: total frame length (4), key frame index (2), sub frame index (2),
        /// camera number (1) and chunk number (2), giving 11 bytes before the chunk data; 14 + 11
        /// gives 25.
        /// </summary>
        public const int DATA_MSG_PAYLOAD_LENGTH = 11;
        public const int DATA_MSG_LENGTH = 25;

        /// <summary>
        /// TCP counterparts of the UDP sizes. Header and session sizes match the UDP values, while
        /// the control and data payload lengths below are larger.
        /// </summary>
        public const byte DEVICE_COMM_HEADER_DATA_LENGTH_TCP = 14;

        /// <summary>
        /// parseDeviceSessionPayload_TCP and parseP2PSessionPayload_TCP check a payload-only buffer
        /// against this 82-byte length, since on TCP the session payload is passed without its
        /// header.
        /// </summary>
        public const int SESSION_MSG_PAYLOAD_LENGTH_TCP = 82;
        public const int SESSION_MSG_LENGTH_TCP = 96;

        public const int CONTROL_MSG_PAYLOAD_LENGTH_TCP = 10;
        public const int CONTROL_MSG_LENGTH_TCP = 24;

        public const int DATA_MSG_PAYLOAD_LENGTH_TCP = 17;
        public const int DATA_MSG_LENGTH_TCP = 31;

        #region Relay Specific commands
        /// <summary>
        /// Fleet client will receive this command from cloud server during P2P check.
        /// </summary>
        public const int P2P_CONNECTION_DETAILS_COMMAND = 2501;
        /// <summary>
        /// Fleet client receives this command when one/more attempts for P2P fails during the roaming attempt.
        /// </summary>
        public const int P2P_CONNECTION_FAILED = 2502;
        /// <summary>
        /// Fleet client will initiate to send this command when sync data/some info from device.
        /// This is during P2P.
        /// </summary>
        public const int P2P_CONNECTION_AUTHENTICATION_COMMAND = 2503;
        /// <summary>
        /// Fleet client will receive this P2P command from the device only after successful connection with device is established.
        /// </summary>
        public const int P2P_CONNECTION_ACK_COMMAND = 2504;
        /// <summary>
        /// Fleet client will receive this command from cloud server during Relay.
        /// </summary>
        public const int P2P_RELAY_CONNECTION_DETAILS_COMMAND = 2505;
        /// <summary>
        /// Fleet client will initiate to send this command when sync data/some info from device via RELAY.
        /// </summary>
        public const int P2P_RELAY_CONNECTION_AUTHENTICATION_COMMAND = 2506;
        /// <summary>
        /// Fleet client will receive this RELAY command from the device only after successful connection with device is established.
        /// </summary>
        public const int P2P_RELAY_CONNECTION_ACK_COMMAND = 2507;
        /// <summary>
        /// Fleet client receives this command from cloud server, when every built in device authentication fails.
        /// </summary>
        public const int P2P_RELAY_CONNECTION_FAILED = 2508;
        #endregion
        /// <summary>
        /// All parsing members are static, so no instance state is kept between calls.
        /// </summary>
        public MxUDPCommandParser()
        {
        }

        #region MxUDPCommandParser Methods
        /// <summary>
        /// Parses a cloud server reply into connectionModel, which starts from
        /// requestConnectionModel so that values set when the request was built, such as mDeviceId,
        /// mCloudServerPort and, for the details replies, mClientPublicPort, are available for
        /// decryption. The out model is assigned even when parsing fails, and fields written before
        /// a failure keep their new values.
        /// </summary>
        public static SByte parseCloudConnectionResponse(byte[] receivedData, out MxCloudConnectionModel connectionModel, MxCloudConnectionModel requestConnectionModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            connectionModel = requestConnectionModel;
            try
            {
                result = parseConnectionResponse(receivedData, ref connectionModel);
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Expects a UTF-8 JSON object with a version value, a header object holding msgid, session
        /// and timestamp, and a payload object whose keys depend on msgid. A msgid not handled by
        /// the switch still returns ERR_NONE, with only the version, command id, encrypted session
        /// and timestamp filled in. Invalid JSON or a non-numeric value throws, is logged here, and
        /// leaves ERR_PARSE_STR.
        /// </summary>
        static SByte parseConnectionResponse(byte[] data, ref MxCloudConnectionModel connectionModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            try
            {
                var jObjectData = Newtonsoft.Json.Linq.JObject.Parse(Encoding.UTF8.GetString(data));
                if (jObjectData != null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Data Received From Cloud Server :" + jObjectData.ToString());
                    string cloudVersion = jObjectData.GetValueInString("version");
                    // Convert.ToInt16 throws for text that is not a number or lies outside the
                    // Int16 range, which ends the parse with ERR_PARSE_STR after logging.
                    connectionModel.mCloudVersion = Convert.ToInt16(cloudVersion);

                    Newtonsoft.Json.Linq.JObject jHeaderData = (Newtonsoft.Json.Linq.JObject)jObjectData.GetValue("header");
                    Newtonsoft.Json.Linq.JObject jPayloadData = (Newtonsoft.Json.Linq.JObject)jObjectData.GetValue("payload");

                    //Make sure that we consider commandId from cloud server response and use the saved DeviceId, encryptedDeviceId and encryptedKey
                    //which sent to Cloud server to encode/decode.
                    //This logic helps if device was unregistered during process of communication.
                    Int32 commandId = Convert.ToInt32(jHeaderData.GetValueInString("msgid"));
                    connectionModel.mCommandId = commandId;
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Response received for Command Id : " + commandId);

                    // The encrypted session id and timestamp are stored first because each
                    // decryption call below takes them as inputs.
                    connectionModel.mEncryptedSessionId = jHeaderData.GetValueInString("session");
                    connectionModel.mRequestResponseTime = jHeaderData.GetValueInString("timestamp");
                    switch (commandId)
                    {
                        // The authentication reply carries the client's public address. The port
                        // must be stored before decrypting, because getDecryptedSessionIdFromCloud
                        // takes mClientPublicPort as an input.
                        case P2P_CONNECTION_AUTHENTICATION_COMMAND:
                            {
                                connectionModel.mClientPublicIP = jPayloadData.GetValueInString("c_publicip");
                                connectionModel.mClientPublicPort = Convert.ToInt32(jPayloadData.GetValueInString("c_publicport"));

                                connectionModel.mSessionId = MxP2PDataUtils.getDecryptedSessionIdFromCloud(connectionModel.mEncryptedSessionId,
                                    connectionModel.mClientPublicPort,
                                    connectionModel.mRequestResponseTime,
                                    connectionModel.mDeviceId,
                                    connectionModel.mCloudServerPort);

                            }
                            break;
                        // No client address comes with this reply, so decryption uses whatever
                        // mClientPublicPort the model already holds.
                        case P2P_CONNECTION_DETAILS_COMMAND:
                            {
                                connectionModel.mSessionId = MxP2PDataUtils.getDecryptedSessionIdFromCloud(connectionModel.mEncryptedSessionId,
                                    connectionModel.mClientPublicPort,
                                    connectionModel.mRequestResponseTime,
                                    connectionModel.mDeviceId,
                                    connectionModel.mCloudServerPort);

                                connectionModel.mDeviceLocalIP = jPayloadData.GetValueInString("d_localip");
                                connectionModel.mDeviceLocalPort = Convert.ToInt32(jPayloadData.GetValueInString("d_localport"));

                                connectionModel.mDevicePublicIP = jPayloadData.GetValueInString("d_publicip");
                                connectionModel.mDevicePublicPort = Convert.ToInt32(jPayloadData.GetValueInString("d_publicport"));

                                // Any nonzero d_fallback enables fallback: "1" gives true, "0"
                                // gives false.
                                connectionModel.mDeviceFallbackEnable = Convert.ToInt32(jPayloadData.GetValueInString("d_fallback")) != 0;

                                // The device token is decrypted with the same inputs as the
                                // session id.
                                string deviceSessionToken = jPayloadData.GetValueInString("d_token");
                                //decrypt the device token
                                connectionModel.mDeviceToken = MxP2PDataUtils.getDecryptedDeviceToken(deviceSessionToken,
                                    connectionModel.mClientPublicPort,
                                    connectionModel.mRequestResponseTime,
                                    connectionModel.mDeviceId,
                                    connectionModel.mCloudServerPort);
                            }
                            break;
                        // Failure replies only record the numeric reason in errorCode and the
                        // status still becomes ERR_NONE, so a failure reply is told apart by
                        // mCommandId and errorCode, not by the returned status.
                        case P2P_CONNECTION_FAILED:
                            {
                                connectionModel.errorCode = Convert.ToInt32(jPayloadData.GetValueInString("reason"));
                            }
                            break;
                        // Relay details store the relay server's address instead of device
                        // addresses. Like the direct details reply, they decrypt using the client
                        // port already in the model.
                        case P2P_RELAY_CONNECTION_DETAILS_COMMAND:
                            {
                                connectionModel.mSessionId = MxP2PDataUtils.getDecryptedSessionIdFromCloud(connectionModel.mEncryptedSessionId,
                                    connectionModel.mClientPublicPort,
                                    connectionModel.mRequestResponseTime,
                                    connectionModel.mDeviceId,
                                    connectionModel.mCloudServerPort);

                                connectionModel.mRelayServerIp = jPayloadData.GetValueInString("r_ipaddr");
                                connectionModel.mRelayServerPort = Convert.ToInt32(jPayloadData.GetValueInString("r_port"));

                                // Holds the encrypted d_token value, which is decrypted the same
                                // way as in the direct details reply.
                                string deviceId = jPayloadData.GetValueInString("d_token");
                                //decrypt the device token
                                connectionModel.mDeviceToken = MxP2PDataUtils.getDecryptedDeviceToken(deviceId,
                                    connectionModel.mClientPublicPort,
                                    connectionModel.mRequestResponseTime,
                                    connectionModel.mDeviceId,
                                    connectionModel.mCloudServerPort);
                            }
                            break;
                        // Same handling as the direct authentication reply: store the client
                        // address, then decrypt the session id with it.
                        case P2P_RELAY_CONNECTION_AUTHENTICATION_COMMAND:
                            {
                                connectionModel.mClientPublicIP = jPayloadData.GetValueInString("c_publicip");
                                connectionModel.mClientPublicPort = Convert.ToInt32(jPayloadData.GetValueInString("c_publicport"));

                                connectionModel.mSessionId = MxP2PDataUtils.getDecryptedSessionIdFromCloud(connectionModel.mEncryptedSessionId,
                                connectionModel.mClientPublicPort,
                                connectionModel.mRequestResponseTime,
                                connectionModel.mDeviceId,
                                connectionModel.mCloudServerPort);
                            }
                            break;
                        // Handled like P2P_CONNECTION_FAILED.
                        case P2P_RELAY_CONNECTION_FAILED:
                            {
                                connectionModel.errorCode = Convert.ToInt32(jPayloadData.GetValueInString("reason"));
                            }
                            break;
                    }
                    // Reached only if every conversion and decryption above finished without
                    // throwing.
                    result = MxError.ERR_NONE;
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Entry point for UDP frames. The buffer must be longer than the 14-byte header, so a null
        /// buffer or one holding only a header returns ERR_PARSE_STR with a null model. On success
        /// the model is an MxP2PUDPSessionModel, MxP2PUDPControlModel or MxP2PUDPDataModel, chosen
        /// by the message-type byte.
        /// </summary>
        public static SByte parseDeviceMessage(byte[] receivedData,
            Stopwatch stopWatch,
            out MxP2PUDPBaseModel communicationModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            communicationModel = null;
            try
            {
                if (receivedData != null && receivedData.Length > DEVICE_COMM_HEADER_DATA_LENGTH)
                {
                    result = parseHeaderAndPayload(receivedData,out communicationModel);
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Dispatches on byte 5, the message type, before the magic code or version are checked. A
        /// type outside the three handled values leaves the model null and the status at
        /// ERR_PARSE_STR.
        /// </summary>
        static SByte parseHeaderAndPayload(byte[] data, out MxP2PUDPBaseModel communicationModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            communicationModel = null;
            try
            {
                /*As per UDP command parser we already have header data
                   4 Byte - MagicCode Header
                   1 Byte - Header version
                   1 Byte - Message Type
                    */
                Byte messageType = data[5];
                switch (messageType)
                {
                    case (Byte)MxP2PMessageType.P2PSession:
                        {
                            result = parseP2PSessionMessage(data, out communicationModel);
                        }
                        break;

                    case (Byte)MxP2PMessageType.Control:
                        {
                            result = parseControlMessage(data, out communicationModel);
                        }
                        break;

                    case (Byte)MxP2PMessageType.Data:
                        {
                            result = parseDataMessage(data, out communicationModel);
                        }
                        break;

                    default:
                        {
                            communicationModel = null;
                        }
                        break;
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Checks the magic code and header version, then lets parseHeaderData_V1 fill in the rest.
        /// A wrong magic code keeps ERR_PARSE_STR, while an unknown version returns
        /// ERR_INVALID_INPUT, so the two cases can be told apart. The magic code is read with
        /// BitConverter in the host's byte order and is not stored in the UDP model.
        /// </summary>
        static SByte parseHeaderData(byte[] data, ref MxP2PUDPBaseModel communicationModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            try
            {
                if (communicationModel != null)
                {
                    /*As per UDP command parser we already have header data
                       4 Byte - MagicCode Header
                       1 Byte - Header version
                       1 Byte - Message Type
                        */
                    Int32 startIndex = 0;
                    Int32 magicCode = BitConverter.ToInt32(data, startIndex);
                    startIndex += 4;

                    if (magicCode == 0x55AA55AA)
                    {
                        //Read Header version
                        communicationModel.mHeaderVerison = data[startIndex];
                        startIndex += 1;

                        if (communicationModel.mHeaderVerison == 0x01)
                        {
                            result = parseHeaderData_V1(data, startIndex, ref communicationModel);
                        }
                        else
                        {
                            result = MxError.ERR_INVALID_INPUT;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Creates the session model first and keeps it in the out value, so when the header or
        /// payload step fails the caller gets a non-null, partly filled model together with an
        /// error status; only the status tells whether parsing succeeded.
        /// </summary>
        static SByte parseP2PSessionMessage(byte[] data, out MxP2PUDPBaseModel communicationModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            communicationModel = null;
            try
            {
                communicationModel = new MxP2PUDPSessionModel();
                result = parseHeaderData(data, ref communicationModel);
                if (result == MxError.ERR_NONE)
                {
                    result = parseP2PSessionPayload(data, ref communicationModel);
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Reads the fixed session layout after the header: type at offset 14, device id in bytes
        /// 15–32, session id in bytes 33–77 and timestamp in bytes 78–95. A frame shorter than 96
        /// bytes returns ERR_PARSE_STR without touching the model.
        /// </summary>
        static SByte parseP2PSessionPayload(byte[] data, ref MxP2PUDPBaseModel communicationModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            try
            {
                if (data.Length >= SESSION_MSG_LENGTH)
                {
                    // The model must be an MxP2PUDPSessionModel. Any other type makes the cast
                    // yield null, and the first field write throws and is logged.
                    MxP2PUDPSessionModel sessionModel = communicationModel as MxP2PUDPSessionModel;

                    Int32 startIndex = DEVICE_COMM_HEADER_DATA_LENGTH;
                    sessionModel.mP2PSessionMsgType = (MxP2PSessionMsgType)data[startIndex++];

                    string strValue = System.Text.Encoding.UTF8.GetString(data, startIndex, 18);
                    // Each text field has a fixed width and its last decoded character is dropped,
                    // so an 18-byte field yields at most 17 characters.
                    sessionModel.mP2PDeviceId = strValue.Remove(strValue.Length - 1);
                    startIndex += 18;

                    strValue = System.Text.Encoding.UTF8.GetString(data, startIndex, 45);
                    sessionModel.mP2PSessionId = strValue.Remove(strValue.Length - 1);
                    startIndex += 45;

                    strValue = System.Text.Encoding.UTF8.GetString(data, startIndex, 18);
                    strValue = strValue.Remove(strValue.Length - 1); ;
                    // The 17 characters left match the 17-character pattern yyyyMMddHHmmssfff
                    // (4+2+2+2+2+2+3).
                    sessionModel.mTimeStemp = MxDateTimeUtil.getDateFromStringFormat(strValue, "yyyyMMddHHmmssfff");
                    startIndex += 18;

                    result = MxError.ERR_NONE;
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Same create-then-parse sequence as parseP2PSessionMessage, using a control model, so a
        /// failed parse can also return a non-null model.
        /// </summary>
        static SByte parseControlMessage(byte[] data, out MxP2PUDPBaseModel communicationModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            communicationModel = null;
            try
            {
                communicationModel = new MxP2PUDPControlModel();
                result = parseHeaderData(data, ref communicationModel);
                if (result == MxError.ERR_NONE)
                {
                    result = parseControlMessagePayload(data, ref communicationModel);
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Reads the total message length at offset 14 and the chunk number at offset 18, then
        /// copies the chunk data starting at offset 20. The data size is the header's payload
        /// length minus the 6 prefix bytes: a payload length of 106 copies 100 bytes and needs a
        /// buffer of at least 120. A negative size, or one larger than the bytes left, keeps
        /// ERR_PARSE_STR and does not assign mExistingMsgData.
        /// </summary>
        static SByte parseControlMessagePayload(byte[] data, ref MxP2PUDPBaseModel communicationModel)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
            SByte result = MxError.ERR_PARSE_STR;
            try
            {
                if (data.Length >= CONTROL_MSG_LENGTH)
                {
                    MxP2PUDPControlModel controlModel = communicationModel as MxP2PUDPControlModel;

                    Int32 startIndex = DEVICE_COMM_HEADER_DATA_LENGTH;
                    controlModel.mTotalMsgLength = BitConverter.ToInt32(data, startIndex);
                    startIndex += 4;

                    controlModel.mCurrentChunk = BitConverter.ToInt16(data, startIndex);
                    startIndex += sizeof(Int16);

                    int actualControlPayLoadSize = controlModel.mPayloadLength - 6;//Because there is chunk information and total message legth integers before the actual message data
                    if (actualControlPayLoadSize >= 0 && actualControlPayLoadSize <= data.Length - startIndex)
                    {
                        controlModel.mExistingMsgData = new byte[actualControlPayLoadSize];
                        Array.Copy(data, startIndex, controlModel.mExistingMsgData, 0, actualControlPayLoadSize);

                        result = MxError.ERR_NONE;
                    }
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Same create-then-parse sequence as parseP2PSessionMessage, using a data model, so a
        /// failed parse can also return a non-null model.
        /// </summary>
        static SByte parseDataMessage(byte[] data, out MxP2PUDPBaseModel communicationModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            communicationModel = null;
            try
            {
                communicationModel = new MxP2PUDPDataModel();
                result = parseHeaderData(data, ref communicationModel);
                if (result == MxError.ERR_NONE)
                {
                    result = parseDataMessagePayload(data, ref communicationModel);
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Reads the 11-byte data prefix from offset 14: total frame length (14–17), key frame
        /// index (18–19), sub frame index (20–21), camera number (22) and chunk number (23–24). It
        /// then copies the chunk data from offset 25.
        /// </summary>
        static SByte parseDataMessagePayload(byte[] data, ref MxP2PUDPBaseModel communicationModel)
        {

            SByte result = MxError.ERR_PARSE_STR;
            try
            {
                MxP2PUDPDataModel dataModel = communicationModel as MxP2PUDPDataModel;
                Int32 startIndex = DEVICE_COMM_HEADER_DATA_LENGTH;
                if (data.Length >= startIndex + DATA_MSG_PAYLOAD_LENGTH)
                {
                    MxP2PDataPayloadModel dataPayloadModel = new MxP2PDataPayloadModel();

                    dataModel.mTotalFrameLength = BitConverter.ToInt32(data, startIndex);
                    startIndex += 4;

                    dataModel.mKeyFrameIndex = BitConverter.ToInt16(data, startIndex);
                    startIndex += 2;

                    dataModel.mSubFrameIndex = BitConverter.ToInt16(data, startIndex);
                    startIndex += 2;

                    dataModel.mCameraNo = data[startIndex];
                    startIndex += 1;

                    dataModel.mCurrentChunk = BitConverter.ToInt16(data, startIndex);
                    startIndex += 2;

                    // The chunk data size is the header's payload length minus the 11 prefix
                    // bytes: a payload length of 1011 copies 1000 bytes and needs a buffer of at
                    // least 1025. An out-of-range size returns ERR_PARSE_STR before any data is
                    // copied, though the prefix fields are already set.
                    Int32 actualDataPayLoadSize = dataModel.mPayloadLength - 11;//Because there is chunk information and total message legth integers before the actual message data
                    if (actualDataPayLoadSize < 0 || actualDataPayLoadSize > data.Length - startIndex)
                    {
                        return result;
                    }
                    dataModel.mExistingMsgData = new byte[actualDataPayLoadSize];

                    Buffer.BlockCopy(data, startIndex, dataModel.mExistingMsgData, 0, actualDataPayLoadSize);
                    startIndex += actualDataPayLoadSize;
                }

                result = MxError.ERR_NONE;
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /*
         * parse the header data from the incomming configuration(trigger) message
         * 1 Byte - Message Type
         * 4 Byte - Msg unique id
         * 4 Byte - Payload Length
         */
        static SByte parseHeaderData_V1(byte[] data, Int32 startIndex, ref MxP2PUDPBaseModel communicationModel)
        {
            // Called with startIndex 5, right after the version byte. It therefore reads the type
            // again at offset 5, the unique id at 6–9 and the payload length at 10–13, ending at
            // offset 14, the header size. Multi-byte values use BitConverter's host byte order.
            SByte result = MxError.ERR_PARSE_STR;
            try
            {
                if (communicationModel != null)
                {
                    communicationModel.mMessageType = (MxP2PMessageType)data[startIndex];
                    startIndex += 1;

                    communicationModel.mMsgUniqueId = BitConverter.ToInt32(data, startIndex);
                    startIndex += 4;

                    communicationModel.mPayloadLength = BitConverter.ToInt32(data, startIndex);
                    startIndex += 4;

                    result = MxError.ERR_NONE;
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }
        #endregion

        #region P2P TCP methods

        /// <summary>
        /// Parses a TCP frame header and creates the model that parseDeviceSessionPayload_TCP later
        /// fills, so it must run first. It applies the same magic code and version checks as the
        /// UDP path, returning ERR_INVALID_INPUT for an unknown version. A buffer too short for the
        /// header makes a read throw, which is logged and yields ERR_PARSE_STR with a null model.
        /// </summary>
        public static SByte parseHeaderData_TCP(byte[] data, out MxP2PTCPBaseModel communicationModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            communicationModel = null;
            try
            {
                /*As per new Command parser we already have header data
                       4 Byte - MagicCode Header
                       1 Byte - Header version
                       1 Byte - Message Type
                        */
                Int32 startIndex = 0;
                Int32 magicCode = BitConverter.ToInt32(data, startIndex);
                startIndex += 4;

                if (magicCode == 0x55AA55AA)
                {
                    //Read Header version
                    Byte headerVersion = data[startIndex];
                    startIndex += 1;

                    if (headerVersion == 0x01)
                    {
                        result = parseHeaderDataTCP_V1(data, headerVersion, magicCode, startIndex, out communicationModel);
                    }
                    else
                    {
                        result = MxError.ERR_INVALID_INPUT;
                    }
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Takes a payload-only buffer, with no header in front, and the model returned by
        /// parseHeaderData_TCP. A null buffer, or one shorter than 82 bytes, returns ERR_PARSE_STR
        /// and leaves the model unchanged.
        /// </summary>
        public static SByte parseDeviceSessionPayload_TCP(byte[] receivedData, ref MxP2PTCPBaseModel communicationModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            try
            {
                if (receivedData != null && receivedData.Length >= SESSION_MSG_PAYLOAD_LENGTH_TCP)
                {
                    result = parseP2PSessionPayload_TCP(receivedData, ref communicationModel);
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /// <summary>
        /// Uses the same field layout as the UDP session payload but starts at offset 0: type at 0,
        /// device id in bytes 1–18, session id in 19–63 and timestamp in 64–81, each with its last
        /// character dropped. The model must be an MxP2PTCPSessionModel; otherwise the cast gives
        /// null and the first write throws.
        /// </summary>
        static SByte parseP2PSessionPayload_TCP(byte[] data, ref MxP2PTCPBaseModel communicationModel)
        {
            SByte result = MxError.ERR_PARSE_STR;
            try
            {
                if (data.Length >= SESSION_MSG_PAYLOAD_LENGTH_TCP)
                {
                    MxP2PTCPSessionModel sessionModel = communicationModel as MxP2PTCPSessionModel;

                    Int32 startIndex = 0;
                    sessionModel.mP2PSessionMsgType = (MxP2PSessionMsgType)data[startIndex++];

                    string strValue = System.Text.Encoding.UTF8.GetString(data, startIndex, 18);
                    sessionModel.mP2PDeviceId = strValue.Remove(strValue.Length - 1);
                    startIndex += 18;

                    strValue = System.Text.Encoding.UTF8.GetString(data, startIndex, 45);
                    sessionModel.mP2PSessionId = strValue.Remove(strValue.Length - 1);
                    startIndex += 45;

                    strValue = System.Text.Encoding.UTF8.GetString(data, startIndex, 18);
                    strValue = strValue.Remove(strValue.Length - 1); ;
                    sessionModel.mTimeStemp = MxDateTimeUtil.getDateFromStringFormat(strValue, "yyyyMMddHHmmssfff");
                    startIndex += 18;

                    result = MxError.ERR_NONE;
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }

        /*
         * parse the header data from the incomming configuration(trigger) message
         * 1 Byte - Message Type
         * 4 Byte - Msg unique id
         * 4 Byte - Payload Length
         */
        static SByte parseHeaderDataTCP_V1(byte[] data, Byte headerVersion, Int32 magicCode, Int32 startIndex, out MxP2PTCPBaseModel communicationModel)
        {
            // Chooses the model type from byte 5 before reading anything else; an unknown type
            // leaves the model null and returns ERR_PARSE_STR. Because startIndex is 5 on entry,
            // the same type byte is then stored as mMessageType, followed by the unique id at 6–9
            // and the payload length at 10–13. Unlike the UDP header parser, this one also records
            // the magic code.
            SByte result = MxError.ERR_PARSE_STR;
            communicationModel = null;
            try
            {
                switch (data[5])
                {
                    case (byte)MxP2PMessageType.P2PSession:
                        {
                            communicationModel = new MxP2PTCPSessionModel();
                        }
                        break;

                    case (byte)MxP2PMessageType.Control:
                        {
                            communicationModel = new MxP2PTCPControlModel();
                        }
                        break;

                    case (byte)MxP2PMessageType.Data:
                        {
                            communicationModel = new MxP2PTCPDataModel();
                        }
                        break;
                }
                if (communicationModel != null)
                {
                    communicationModel.mMagicCode = magicCode;
                    communicationModel.mHeaderVerison = headerVersion;

                    communicationModel.mMessageType = (MxP2PMessageType)data[startIndex];
                    startIndex += 1;

                    communicationModel.mMsgUniqueId = BitConverter.ToInt32(data, startIndex);
                    startIndex += 4;

                    communicationModel.mPayloadLength = BitConverter.ToInt32(data, startIndex);
                    startIndex += 4;

                    result = MxError.ERR_NONE;
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
            return result;
        }
        #endregion
    }
}
