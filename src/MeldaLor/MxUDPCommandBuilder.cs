/*
 * Turns connection and message models into bytes to send. The static cloud path stamps a UTC
 * timestamp on an MxCloudConnectionModel, derives the passkey and encrypted session from it, and
 * serialises one of three JSON requests to UTF-8. The two buildP2PCommnunicationMessage overloads
 * encode UDP or TCP peer messages as a binary header followed by a payload. Each P2P call goes
 * through four steps: a dispatcher on message type, a check that the header version is 0x01, a V1
 * builder that assembles the payload, and a header filler that writes the payload's length ahead
 * of it. Every method reports its result as an sbyte MxError code, catching and logging exceptions
 * rather than throwing them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

using Newtonsoft.Json.Linq;

namespace MeldaLor
{
    /// <summary>
    /// Holds no instance state; the static methods build cloud JSON requests and the instance
    /// methods build binary P2P messages.
    /// </summary>
    public class MxUDPCommandBuilder
    {
         #region TLV MESSAGES

        /// <summary>
        /// The msgid values written into the JSON header: 2001 is shared by P2P_Connection and
        /// P2P_Authentication requests, 2002 by both relay request types, and 2004 by the details
        /// acknowledgement.
        /// </summary>
        public const int P2P_CONNECTION_REQUEST_AUTHENTICATION_COMMAND      = 2001;
        public const int P2P_CONNECTION_RELAY_REQUEST_AUTHENTICATION_COMMAND= 2002;
        public const int P2P_CONNECTION_DETAILS_ACK_COMMAND                 = 2004;

        /// <summary>
        /// Written as the top-level "version" field of every cloud JSON request; it is separate
        /// from mHeaderVerison, which versions the binary P2P header.
        /// </summary>
        private const int CLOUD_VERSION                                     = 1;
        #endregion

        /// <summary>
        /// The constructor does nothing; an instance is needed only to call the P2P builders.
        /// </summary>
        public MxUDPCommandBuilder()
        {

        }


        /// <summary>
        /// Returns ERR_NONE with messageData set to UTF-8 JSON, or an error code with messageData
        /// left null. The model is changed in place: mRequestResponseTime is always overwritten,
        /// and mPassword and mEncryptedSessionId are replaced when a session id is present.
        /// Afterwards the caller's model therefore holds the values that were sent.
        /// </summary>
        public static sbyte getCloudConnectionRequestData(MxCloudConnectionModel connectionModel, out byte[] messageData)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;
            messageData = null;

            try
            {
                // The timestamp is set first because the passkey and the encrypted session id both
                // take it as input, and the header's "timestamp" carries the same string. The
                // format yields 17 digits of the current UTC time, down to milliseconds.
                connectionModel.mRequestResponseTime =DateTime.UtcNow.ToString("yyyyMMddHHmmssfff",MxDateTimeUtil.getCulture());
                
                // With a null or empty session id, the passkey and encrypted session keep whatever
                // values the model already held and are sent unchanged.
                if(!string.IsNullOrEmpty(connectionModel.mSessionId))
                {
                    connectionModel.mPassword = MxP2PDataUtils.generateP2PAuthenticationPassword(connectionModel.mSessionId, connectionModel.mDeviceId, connectionModel.mClientPublicIP, connectionModel.mClientPublicPort,connectionModel.mRequestResponseTime,connectionModel.mCloudServerPort);
                    connectionModel.mEncryptedSessionId = MxP2PDataUtils.generateEncryptedP2PSessionIdForCloud(connectionModel.mSessionId, connectionModel.mClientPublicPort, connectionModel.mDeviceId, connectionModel.mRequestResponseTime, connectionModel.mCloudServerPort);
                }
                
                // A request type not listed here leaves ret at ERR_BUILD_CMD_STR and messageData
                // null.
                switch (connectionModel.mRequestConnectionType)
                {                    
                    // Direct connection and authentication both produce the msgid 2001 request.
                    case MxCloudConnectionRequestType.P2P_Connection:
                    case MxCloudConnectionRequestType.P2P_Authentication:
                        ret = prepareCloudRegisterAuthenticationRequest(connectionModel, ref messageData);
                        break;

                    case MxCloudConnectionRequestType.P2P_Details_Ack:
                        ret = prepareCloudDetailsAckRequest(connectionModel, ref messageData);
                        break;

                    // Both relay types produce the same msgid 2002 request; the request type
                    // itself is not written into it, so the content depends only on the model's
                    // fields.
                    case MxCloudConnectionRequestType.P2P_Relay_Authentication:
                    case MxCloudConnectionRequestType.P2P_Relay_Details:
                        ret = prepareCloudRelayRequest(connectionModel, ref messageData);
                        break;
                }
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Builds the msgid 2001 request. The header identifies the device, the encrypted session
        /// and the timestamp. The payload describes the client, including its local endpoint and
        /// the passkey.
        /// </summary>
        static sbyte prepareCloudRegisterAuthenticationRequest(MxCloudConnectionModel connectionModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                // c_type is mClientType converted to Int16 and then to a string, so a value of 3
                // is sent as "3" rather than as a JSON number. The other payload fields go out
                // with whatever JSON type their model field has.
                JObject req_obj = new JObject
                {
                    {"version" , CLOUD_VERSION },
                    {"header", new JObject {
                               { "msgid" , P2P_CONNECTION_REQUEST_AUTHENTICATION_COMMAND},
                               { "device", connectionModel.mDeviceId },
                               { "session", connectionModel.mEncryptedSessionId },
                               { "timestamp", connectionModel.mRequestResponseTime }
                           }
                    },
                    {"payload",  new JObject  {
                                { "c_firmware" , connectionModel.mMobileVersion},
                                { "c_type" , Convert.ToInt16(connectionModel.mClientType).ToString() },
                                { "c_uid", connectionModel.mClientUniqueId},
                                { "c_localip", connectionModel.mClientLocalIP },
                                { "c_localport", connectionModel.mClientLocalPort },
                                { "passkey" , connectionModel.mPassword},
                                { "c_model" , connectionModel.mClientModel},
                                { "c_connmode" , connectionModel.mClientConnMode},
                            }
                    }
                };

                // The log copy is a deep clone, so masking the passkey with "***" changes only
                // what is logged, not the request that is sent.
                JObject log_obj = (JObject)req_obj.DeepClone();
                log_obj["payload"]["passkey"] = "***";
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Data Tobe Send to Cloud Server : {0}", log_obj);
                // JToken.ToString() produces indented JSON, so the bytes sent include the line
                // breaks and spaces of that formatting.
                data = Encoding.UTF8.GetBytes(req_obj.ToString());
                ret = MxError.ERR_NONE;
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Builds the msgid 2004 acknowledgement. Its payload carries only c_uid and no passkey, so
        /// the whole request is written to the console without masking.
        /// </summary>
        static sbyte prepareCloudDetailsAckRequest(MxCloudConnectionModel connectionModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                JObject req_obj = new JObject
                {
                    {"version" , CLOUD_VERSION },
                    {"header", new JObject {
                               { "msgid" , P2P_CONNECTION_DETAILS_ACK_COMMAND},
                               { "device", connectionModel.mDeviceId },
                               { "session", connectionModel.mEncryptedSessionId },
                               { "timestamp", connectionModel.mRequestResponseTime }
                           }
                    },
                    {"payload",  new JObject  {
                                { "c_uid", connectionModel.mClientUniqueId},                                
                            }
                    }
                };

                System.Console.WriteLine("P2P Details ACK Request ::: " + req_obj.ToString());
                // Uses the same header fields and indented serialisation as the authentication
                // request.
                data = Encoding.UTF8.GetBytes(req_obj.ToString());
                ret = MxError.ERR_NONE;
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Serves both relay request types with msgid 2002. The payload has the same fields as the
        /// authentication request, and the passkey is again masked only in the logged clone.
        /// </summary>
        static sbyte prepareCloudRelayRequest(MxCloudConnectionModel connectionModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                JObject req_obj = new JObject
                {
                    {"version" , CLOUD_VERSION },
                    {"header", new JObject {
                               { "msgid" , P2P_CONNECTION_RELAY_REQUEST_AUTHENTICATION_COMMAND},
                               { "device", connectionModel.mDeviceId },
                               { "session", connectionModel.mEncryptedSessionId },
                               { "timestamp", connectionModel.mRequestResponseTime }
                           }
                    },
                    {"payload",  new JObject  {
                                { "c_firmware" , connectionModel.mMobileVersion},
                                { "c_type" , Convert.ToInt16(connectionModel.mClientType).ToString() },
                                { "c_uid", connectionModel.mClientUniqueId},
                                { "c_localip", connectionModel.mClientLocalIP },
                                { "c_localport", connectionModel.mClientLocalPort },
                                { "passkey" , connectionModel.mPassword},
                                { "c_model" , connectionModel.mClientModel},
                                { "c_connmode" , connectionModel.mClientConnMode},
                            }
                    }
                };

                JObject log_obj = (JObject)req_obj.DeepClone();
                log_obj["payload"]["passkey"] = "***";
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Data Tobe Send to Cloud Server : {0}", log_obj);
                data = Encoding.UTF8.GetBytes(req_obj.ToString());
                ret = MxError.ERR_NONE;
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, P2PCONN EX - {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// UDP overload. A null model, or a message type other than P2PSession, Control or Data,
        /// returns ERR_BUILD_CMD_STR with messageData null. The concrete model class must match
        /// mMessageType: each V1 builder casts with "as", and a mismatch ends in a caught null
        /// dereference reported as ERR_BUILD_CMD_STR.
        /// </summary>
        public sbyte buildP2PCommnunicationMessage(MxP2PUDPBaseModel baseCommModel, out byte[] messageData)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;
            messageData = null;

            try
            {
                if (null != baseCommModel)
                {
                    switch (baseCommModel.mMessageType)
                    {
                        case MxP2PMessageType.P2PSession:
                            ret = (buildP2PSessionMessage(baseCommModel, ref messageData));
                            break;

                        case MxP2PMessageType.Control:
                            ret = (buildP2PControlMessage(baseCommModel, ref messageData));
                            break;

                        case MxP2PMessageType.Data:
                            ret = (buildP2PDataMessage(baseCommModel, ref messageData));
                            break;
                    }
                }
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Only header version 0x01 has an encoder; any other version returns ERR_INVALID_INPUT and
        /// leaves data untouched.
        /// </summary>
        sbyte buildP2PSessionMessage(MxP2PUDPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                // Compares the model's single header-version byte against 1.
                if (baseCommModel.mHeaderVerison == 0X01)
                {
                    ret = buildP2PSessionMessage_V1(baseCommModel, ref data);
                }

                else
                {
                    ret = MxError.ERR_INVALID_INPUT;
                }
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Same version gate as the session wrapper, forwarding to the V1 control encoder.
        /// </summary>
        sbyte buildP2PControlMessage(MxP2PUDPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                if (baseCommModel.mHeaderVerison == 0X01)
                {
                    ret = buildP2PControlMessage_V1(baseCommModel, ref data);
                }

                else
                {
                    ret = MxError.ERR_INVALID_INPUT;
                }
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Same version gate, forwarding to the V1 data encoder.
        /// </summary>
        sbyte buildP2PDataMessage(MxP2PUDPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                if (baseCommModel.mHeaderVerison == 0X01)
                {
                    ret = buildP2PDataMessage_V1(baseCommModel, ref data);
                }

                else
                {
                    ret = MxError.ERR_INVALID_INPUT;
                }
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        #region V1

        /// <summary>
        /// Payload layout: one byte of session message type, then the device id, session id and
        /// timestamp as UTF-8 strings, each followed by a NUL byte. For example, device "AB",
        /// session "C" and a 17-character timestamp give 1 + 3 + 2 + 18 = 24 payload bytes, which
        /// is the length written in the header.
        /// </summary>
        sbyte buildP2PSessionMessage_V1(MxP2PUDPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                MxP2PUDPSessionModel p2pSessionModel = baseCommModel as MxP2PUDPSessionModel;
                List<byte> dataStore = new List<byte>();
                List<byte> headerData = new List<byte>();

                // The timestamp uses the same 17-digit millisecond format as the cloud requests.
                string timestamp = MxDateTimeUtil.getStringFromDateWithFormate(p2pSessionModel.mTimeStemp, MxDateTimeUtil.Mx_DateTime_Formate_e.yyyyMMddHHmmssfff);

                #region fill Payload Data

                // The cast to byte keeps only the low 8 bits of mP2PSessionMsgType.
                dataStore.Add((byte)p2pSessionModel.mP2PSessionMsgType);
                dataStore.AddRange(Encoding.UTF8.GetBytes(String.Format("{0}{1}", p2pSessionModel.mP2PDeviceId, '\0')));
                dataStore.AddRange(Encoding.UTF8.GetBytes(String.Format("{0}{1}", p2pSessionModel.mP2PSessionId, '\0')));
                dataStore.AddRange(Encoding.UTF8.GetBytes(String.Format("{0}{1}", timestamp, '\0')));
               
                #endregion

                // The payload is built first because the header must carry its byte count. The
                // header is then written into headerData and the payload appended after it, so the
                // header bytes always come first.
                fillP2PHeaderMessage_V1(baseCommModel, dataStore.Count, ref headerData);

                headerData.AddRange(dataStore);

                // ToArray copies the list, so clearing both lists afterwards leaves data intact.
                data = headerData.ToArray();

                ret = MxError.ERR_NONE;

                headerData.Clear();
                dataStore.Clear();
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Payload layout: mTotalMsgLength and mCurrentChunk in BitConverter's host byte order,
        /// each as wide as its field type, followed by the chunk bytes in mExistingMsgData. The
        /// header's length counts these prefix fields as well as the chunk bytes.
        /// </summary>
        sbyte buildP2PControlMessage_V1(MxP2PUDPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                MxP2PUDPControlModel ctrlMessageModel = baseCommModel as MxP2PUDPControlModel;
                List<byte> dataStore = new List<byte>();
                List<byte> headerData = new List<byte>();

                #region fill Payload Data

                dataStore.AddRange(BitConverter.GetBytes(ctrlMessageModel.mTotalMsgLength));
                dataStore.AddRange(BitConverter.GetBytes(ctrlMessageModel.mCurrentChunk));
                // A null mExistingMsgData makes AddRange throw, which is caught and returns
                // ERR_BUILD_CMD_STR.
                dataStore.AddRange(ctrlMessageModel.mExistingMsgData);

                #endregion

                fillP2PHeaderMessage_V1(baseCommModel, dataStore.Count, ref headerData);

                headerData.AddRange(dataStore);

                data = headerData.ToArray();

                ret = MxError.ERR_NONE;

                headerData.Clear();
                dataStore.Clear();
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Payload layout: total frame length, key frame index, sub frame index, one camera-number
        /// byte, the current chunk number, then the chunk bytes. Multi-byte fields use host byte
        /// order and the width of their field types.
        /// </summary>
        sbyte buildP2PDataMessage_V1(MxP2PUDPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                MxP2PUDPDataModel dataMessageModel = baseCommModel as MxP2PUDPDataModel;
                List<byte> dataStore = new List<byte>();
                List<byte> headerData = new List<byte>();

                #region fill Payload Data

                dataStore.AddRange(BitConverter.GetBytes(dataMessageModel.mTotalFrameLength));
                dataStore.AddRange(BitConverter.GetBytes(dataMessageModel.mKeyFrameIndex));
                dataStore.AddRange(BitConverter.GetBytes(dataMessageModel.mSubFrameIndex));
                // mCameraNo is added directly as a single byte.
                dataStore.Add(dataMessageModel.mCameraNo);
                dataStore.AddRange(BitConverter.GetBytes(dataMessageModel.mCurrentChunk));
                dataStore.AddRange(dataMessageModel.mExistingMsgData);

                #endregion

                fillP2PHeaderMessage_V1(baseCommModel, dataStore.Count, ref headerData);

                headerData.AddRange(dataStore);

                data = headerData.ToArray();

                ret = MxError.ERR_NONE;

                headerData.Clear();
                dataStore.Clear();
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Header layout, in order: the mMagicCode bytes, one version byte, one message-type byte,
        /// the mMsgUniqueId bytes, and payloadLength. Multi-byte values use BitConverter's host
        /// byte order. payloadLength counts only the payload, never the header itself. No caller
        /// here checks the returned code.
        /// </summary>
        sbyte fillP2PHeaderMessage_V1(MxP2PUDPBaseModel baseCommModel, int payloadLength, ref List<byte> headerData)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                headerData.AddRange(BitConverter.GetBytes(baseCommModel.mMagicCode));
                headerData.Add(baseCommModel.mHeaderVerison);
                // The message type goes out as one byte cast from mMessageType.
                headerData.Add((byte)baseCommModel.mMessageType);
                headerData.AddRange(BitConverter.GetBytes(baseCommModel.mMsgUniqueId));
                // payloadLength is an int, so this field is always 4 bytes.
                headerData.AddRange(BitConverter.GetBytes(payloadLength));               
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        #endregion

        #region TPC
        /// <summary>
        /// TCP overload, with the same dispatch and failure rules as the UDP one but taking
        /// MxP2PTCPBaseModel and the TCP model classes.
        /// </summary>
        public sbyte buildP2PCommnunicationMessage(MxP2PTCPBaseModel baseCommModel, out byte[] messageData)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;
            messageData = null;

            try
            {
                if (null != baseCommModel)
                {
                    switch (baseCommModel.mMessageType)
                    {
                        case MxP2PMessageType.P2PSession:
                            ret = (buildP2PSessionMessageTCP(baseCommModel, ref messageData));
                            break;

                        case MxP2PMessageType.Control:
                            ret = (buildP2PControlMessageTCP(baseCommModel, ref messageData));
                            break;

                        case MxP2PMessageType.Data:
                            ret = (buildP2PDataMessageTCP(baseCommModel, ref messageData));
                            break;
                    }
                }
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Only header version 0x01 is encoded; other versions return ERR_INVALID_INPUT. The
        /// control and data wrappers below apply the same gate.
        /// </summary>
        sbyte buildP2PSessionMessageTCP(MxP2PTCPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                if (baseCommModel.mHeaderVerison == 0X01)
                {
                    ret = buildP2PSessionMessageTCP_V1(baseCommModel, ref data);
                }

                else
                {
                    ret = MxError.ERR_INVALID_INPUT;
                }
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        sbyte buildP2PControlMessageTCP(MxP2PTCPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                if (baseCommModel.mHeaderVerison == 0X01)
                {
                    ret = buildP2PControlMessageTCP_V1(baseCommModel, ref data);
                }

                else
                {
                    ret = MxError.ERR_INVALID_INPUT;
                }
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        sbyte buildP2PDataMessageTCP(MxP2PTCPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                if (baseCommModel.mHeaderVerison == 0X01)
                {
                    ret = buildP2PDataMessageTCP_V1(baseCommModel, ref data);
                }

                else
                {
                    ret = MxError.ERR_INVALID_INPUT;
                }
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

         /// <summary>
         /// Same payload layout as the UDP session message: a type byte, then three NUL-terminated
         /// UTF-8 strings, with the length written into the header first.
         /// </summary>
         sbyte buildP2PSessionMessageTCP_V1(MxP2PTCPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                MxP2PTCPSessionModel p2pSessionModel = baseCommModel as MxP2PTCPSessionModel;
                List<byte> dataStore = new List<byte>();
                List<byte> headerData = new List<byte>();

                string timestamp = MxDateTimeUtil.getStringFromDateWithFormate(p2pSessionModel.mTimeStemp, MxDateTimeUtil.Mx_DateTime_Formate_e.yyyyMMddHHmmssfff);

                #region fill Payload Data

                dataStore.Add((byte)p2pSessionModel.mP2PSessionMsgType);
                dataStore.AddRange(Encoding.UTF8.GetBytes(String.Format("{0}{1}", p2pSessionModel.mP2PDeviceId, '\0')));
                dataStore.AddRange(Encoding.UTF8.GetBytes(String.Format("{0}{1}", p2pSessionModel.mP2PSessionId, '\0')));
                dataStore.AddRange(Encoding.UTF8.GetBytes(String.Format("{0}{1}", timestamp, '\0')));

                #endregion

                fillP2PHeaderMessageTCP_V1(baseCommModel, dataStore.Count, ref headerData);

                headerData.AddRange(dataStore);

                data = headerData.ToArray();

                ret = MxError.ERR_NONE;

                headerData.Clear();
                dataStore.Clear();
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Unlike the UDP control message, this payload has no total-length or chunk fields. It is
        /// mExistingMsgData alone, so the header's payload length equals that array's length.
        /// </summary>
        sbyte buildP2PControlMessageTCP_V1(MxP2PTCPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                MxP2PTCPControlModel ctrlMessageModel = baseCommModel as MxP2PTCPControlModel;
                List<byte> dataStore = new List<byte>();
                List<byte> headerData = new List<byte>();

                #region fill Payload Data

                // Chunk bytes are copied as they are; a null mExistingMsgData throws and is
                // reported as ERR_BUILD_CMD_STR.
                dataStore.AddRange(ctrlMessageModel.mExistingMsgData);

                #endregion

                fillP2PHeaderMessageTCP_V1(baseCommModel, dataStore.Count, ref headerData);

                headerData.AddRange(dataStore);

                data = headerData.ToArray();

                ret = MxError.ERR_NONE;

                headerData.Clear();
                dataStore.Clear();
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// The TCP data payload likewise carries no frame, camera or chunk fields, only
        /// mExistingMsgData, framed by the header's length.
        /// </summary>
        sbyte buildP2PDataMessageTCP_V1(MxP2PTCPBaseModel baseCommModel, ref byte[] data)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                MxP2PTCPDataModel dataMessageModel = baseCommModel as MxP2PTCPDataModel;
                List<byte> dataStore = new List<byte>();
                List<byte> headerData = new List<byte>();

                #region fill Payload Data

                dataStore.AddRange(dataMessageModel.mExistingMsgData);
              

                #endregion

                fillP2PHeaderMessageTCP_V1(baseCommModel, dataStore.Count, ref headerData);

                headerData.AddRange(dataStore);

                data = headerData.ToArray();

                ret = MxError.ERR_NONE;

                headerData.Clear();
                dataStore.Clear();
            }

            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Writes the same header layout as the UDP filler, from the TCP base model's fields.
        /// </summary>
        sbyte fillP2PHeaderMessageTCP_V1(MxP2PTCPBaseModel baseCommModel, int payloadLength, ref List<byte> headerData)
        {
            sbyte ret = MxError.ERR_BUILD_CMD_STR;

            try
            {
                headerData.AddRange(BitConverter.GetBytes(baseCommModel.mMagicCode));
                headerData.Add(baseCommModel.mHeaderVerison);
                headerData.Add((byte)baseCommModel.mMessageType);
                headerData.AddRange(BitConverter.GetBytes(baseCommModel.mMsgUniqueId));
                headerData.AddRange(BitConverter.GetBytes(payloadLength));
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exp.Message));
            }

            return ret;
        }

        #endregion
    }
}
