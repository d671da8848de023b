using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace STUN
{
    /// <summary>
    /// Holds the outcome of a query. MappingBehavior and FilteringBehavior are only set by setType
    /// and otherwise keep their enum defaults; Socket is only set by finish.
    /// </summary>
    public class STUNQueryResult
    {
        public STUNQueryError QueryError = STUNQueryError.Failed;
        public STUNNATType NATType = STUNNATType.Unspecified;
        public STUNNatMappingBehavior MappingBehavior;
        public STUNNatFilteringBehavior FilteringBehavior;
        public IPEndPoint LocalEndPoint;
        public IPEndPoint PublicEndPoint;
        public Socket Socket;
    }

    // RFC 3489 ("classic STUN") NAT type discovery: tests I, II and III over UDP, mapping test over TCP
    public static class STUNClient
    {
        private const ushort ATTR_MAPPED_ADDRESS = (ushort)StunAttributeTypes.MappedAddress;
        private const ushort ATTR_CHANGE_REQUEST = (ushort)StunAttributeTypes.ChangeRequest;
        private const ushort ATTR_CHANGED_ADDRESS = (ushort)StunAttributeTypes.ChangedAddress;
        /// <summary>
        /// These attribute codes are not in StunAttributeTypes. parseResponse reads both XOR codes
        /// the same way and reads OTHER_ADDRESS like CHANGED_ADDRESS.
        /// </summary>
        private const ushort ATTR_XOR_MAPPED_ADDRESS = 0x0020;
        private const ushort ATTR_XOR_MAPPED_ADDRESS_OLD = 0x8020;
        private const ushort ATTR_OTHER_ADDRESS = 0x802C;
        /// <summary>
        /// Bit flags that buildBindingRequest ORs into the last byte of the CHANGE-REQUEST value.
        /// </summary>
        private const byte CHANGE_IP = 0x04;
        private const byte CHANGE_PORT = 0x02;

        /// <summary>
        /// Milliseconds, shared by every query because it is static. UDP tests split it over two
        /// send attempts (5000 gives two 2500 ms windows). TCP tests use it both as the connect
        /// wait and as the per-receive socket timeout.
        /// </summary>
        public static int ReceiveTimeout = 5000;

        /// <summary>
        /// Error starts as Timedout; udpTest keeps listening while it is unchanged. Mapped and
        /// Changed stay null when the reply lacks those attributes.
        /// </summary>
        private class Response
        {
            public STUNQueryError Error = STUNQueryError.Timedout;
            public IPEndPoint Mapped;
            public IPEndPoint Changed;
            public IPEndPoint From;
        }

        public static STUNQueryResult Query(IPEndPoint server, STUNQueryType queryType, bool closeSocket, NATTypeDetectionRFC natTypeDetectionRFC = NATTypeDetectionRFC.Rfc3489)
        {
            STUNQueryResult result = new STUNQueryResult();
            // Only the classic mode is implemented; other values return NotSupported before any
            // socket is opened.
            if (natTypeDetectionRFC != NATTypeDetectionRFC.Rfc3489)
            {
                result.QueryError = STUNQueryError.NotSupported;
                return result;
            }
            Socket socket = new Socket(server.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                socket.Bind(new IPEndPoint(getLocalAddress(server), 0));
                result.LocalEndPoint = (IPEndPoint)socket.LocalEndPoint;
                Response test1 = udpTest(socket, server, 0);
                // PublicIP queries stop here with Success and the public endpoint set.
                if (!setPublic(result, test1) || queryType == STUNQueryType.PublicIP)
                {
                    return result;
                }
                // Mapped is non-null here because setPublic returned true.
                bool isNatted = !test1.Mapped.Equals(result.LocalEndPoint);
                Response test2 = udpTest(socket, server, CHANGE_IP | CHANGE_PORT);
                // A reply to a change request that arrives from the very endpoint asked means the
                // server ignored the request, so no type can be derived.
                if (test2.Error == STUNQueryError.Success && test2.From != null && test2.From.Equals(server))
                {
                    result.QueryError = STUNQueryError.NotSupported;
                }
                else if (!isNatted)
                {
                    // With no translation, a reply from another address arriving means nothing
                    // filters inbound UDP; a missing reply means something does.
                    setType(result, test2.Error == STUNQueryError.Success ? STUNNATType.OpenInternet : STUNNATType.SymmetricUDPFirewall);
                }
                else if (test2.Error == STUNQueryError.Success)
                {
                    // The unsolicited reply from another IP and port got through the NAT.
                    setType(result, STUNNATType.FullCone);
                }
                else if (queryType == STUNQueryType.ExactNAT)
                {
                    if (test1.Changed == null)
                    {
                        result.QueryError = STUNQueryError.NotSupported;
                        return result;
                    }
                    // Reusing the same socket keeps the local port, so a different mapping reveals
                    // that the mapping depends on the destination.
                    Response test1b = udpTest(socket, test1.Changed, 0);
                    if (test1b.Error != STUNQueryError.Success)
                    {
                        result.QueryError = test1b.Error;
                    }
                    else if (!test1b.Mapped.Equals(test1.Mapped))
                    {
                        setType(result, STUNNATType.Symmetric);
                    }
                    else
                    {
                        // Test III: only the reply's source port changes, which tells address
                        // filtering apart from port filtering.
                        Response test3 = udpTest(socket, server, CHANGE_PORT);
                        setType(result, test3.Error == STUNQueryError.Success ? STUNNATType.Restricted : STUNNATType.PortRestricted);
                    }
                }
            }
            catch (Exception)
            {
                // PublicEndPoint may already be set when this overwrites the error.
                result.QueryError = STUNQueryError.Failed;
            }
            finally
            {
                // Runs on early returns too, so the final QueryError decides whether the socket is
                // closed.
                finish(result, socket, closeSocket);
            }
            return result;
        }

        /// <summary>
        /// TCP variant of Query; test II and test III are not run because filtering is not probed.
        /// </summary>
        public static STUNQueryResult Query_TCP(IPEndPoint server, STUNQueryType queryType, bool closeSocket, NATTypeDetectionRFC natTypeDetectionRFC = NATTypeDetectionRFC.Rfc3489)
        {
            STUNQueryResult result = new STUNQueryResult();
            if (natTypeDetectionRFC != NATTypeDetectionRFC.Rfc3489)
            {
                result.QueryError = STUNQueryError.NotSupported;
                return result;
            }
            // Stays null if getLocalAddress throws; finish accepts null.
            Socket socket = null;
            try
            {
                IPEndPoint local = new IPEndPoint(getLocalAddress(server), 0);
                // tcpTest replaces local with the endpoint actually bound, including the chosen
                // port.
                Response test1 = tcpTest(server, ref local, out socket);
                result.LocalEndPoint = local;
                if (!setPublic(result, test1) || queryType == STUNQueryType.PublicIP)
                {
                    return result;
                }
                if (test1.Mapped.Equals(local))
                {
                    setType(result, STUNNATType.OpenInternet);
                }
                else if (queryType == STUNQueryType.ExactNAT)
                {
                    if (test1.Changed == null)
                    {
                        result.QueryError = STUNQueryError.NotSupported;
                        return result;
                    }
                    Socket second;
                    // Binds a second connection to the same local endpoint, which tcpTest allows
                    // through ReuseAddress, and compares the two mappings.
                    Response test1b = tcpTest(test1.Changed, ref local, out second);
                    second?.Dispose();
                    if (test1b.Error != STUNQueryError.Success)
                    {
                        result.QueryError = test1b.Error;
                    }
                    else
                    {
                        // inbound TCP filtering cannot be probed with STUN: a cone mapping is reported port restricted
                        setType(result, test1b.Mapped.Equals(test1.Mapped) ? STUNNATType.PortRestricted : STUNNATType.Symmetric);
                    }
                }
            }
            catch (Exception)
            {
                result.QueryError = STUNQueryError.Failed;
            }
            finally
            {
                finish(result, socket, closeSocket);
            }
            return result;
        }

        /// <summary>
        /// Ownership passes to the caller only for a successful query with closeSocket false, for
        /// example a PublicIP query that keeps its bound UDP socket.
        /// </summary>
        private static void finish(STUNQueryResult result, Socket socket, bool closeSocket)
        {
            if (closeSocket || result.QueryError != STUNQueryError.Success)
            {
                socket?.Dispose();
            }
            else
            {
                result.Socket = socket;
            }
        }

        /// <summary>
        /// Treats a Success reply without a usable mapped address as BadResponse. PublicEndPoint is
        /// copied whatever the error.
        /// </summary>
        private static bool setPublic(STUNQueryResult result, Response test1)
        {
            result.QueryError = test1.Error;
            if (test1.Error == STUNQueryError.Success && test1.Mapped == null)
            {
                result.QueryError = STUNQueryError.BadResponse;
            }
            result.PublicEndPoint = test1.Mapped;
            return result.QueryError == STUNQueryError.Success;
        }

        /// <summary>
        /// Symmetric is the only type given address-and-port dependent mapping. Restricted gets
        /// address filtering; PortRestricted, Symmetric and SymmetricUDPFirewall get
        /// address-and-port filtering; every other type gets endpoint-independent filtering.
        /// </summary>
        private static void setType(STUNQueryResult result, STUNNATType type)
        {
            result.NATType = type;
            result.MappingBehavior = type == STUNNATType.Symmetric ? STUNNatMappingBehavior.AddressAndPortDependMapping : STUNNatMappingBehavior.EndpointIndependentMapping;
            result.FilteringBehavior = type == STUNNATType.Restricted ? STUNNatFilteringBehavior.AddressDependFiltering
                : (type == STUNNATType.PortRestricted || type == STUNNATType.Symmetric || type == STUNNATType.SymmetricUDPFirewall) ? STUNNatFilteringBehavior.AddressAndPortDependFiltering
                : STUNNatFilteringBehavior.EndpointIndependentFiltering;
        }

        private static IPAddress getLocalAddress(IPEndPoint server)
        {
            // Connecting a UDP socket sends no packet; it only makes the OS choose the route and
            // source address, which is then read back.
            using (Socket probe = new Socket(server.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                probe.Connect(server);
                return ((IPEndPoint)probe.LocalEndPoint).Address;
            }
        }

        private static byte[] buildBindingRequest(byte changeFlags, out byte[] transactionId)
        {
            // the RFC 5389 magic cookie opens the transaction ID: an RFC 3489 server echoes it, coturn answers TCP only with it
            transactionId = RandomNumberGenerator.GetBytes(16);
            Buffer.BlockCopy(new byte[] { 0x21, 0x12, 0xA4, 0x42 }, 0, transactionId, 0, 4);
            // The length field counts only the bytes after the 20-byte header. With CHANGE_PORT,
            // length is 8, the message is 28 bytes and msg[27] is 0x02.
            int length = changeFlags != 0 ? 8 : 0;
            byte[] msg = new byte[20 + length];
            writeUInt16(msg, 0, (ushort)STUNMessageTypes.BindingRequest);
            writeUInt16(msg, 2, (ushort)length);
            Buffer.BlockCopy(transactionId, 0, msg, 4, 16);
            if (changeFlags != 0)
            {
                // The attribute is written as type, value length 4, and four value bytes, of which
                // only the last carries flags.
                writeUInt16(msg, 20, ATTR_CHANGE_REQUEST);
                writeUInt16(msg, 22, 4);
                msg[27] = changeFlags;
            }
            return msg;
        }

        /// <summary>
        /// Sends the request up to twice and returns the first reply that matches the transaction;
        /// stray datagrams are skipped until the window ends.
        /// </summary>
        private static Response udpTest(Socket socket, IPEndPoint target, byte changeFlags)
        {
            byte[] transactionId;
            byte[] request = buildBindingRequest(changeFlags, out transactionId);
            byte[] buffer = new byte[2048];
            Response response = new Response();
            for (int attempt = 0; attempt < 2 && response.Error == STUNQueryError.Timedout; attempt++)
            {
                socket.SendTo(request, target);
                // Math.Max keeps each window at least 1 ms even when ReceiveTimeout is 0 or 1.
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(Math.Max(1, ReceiveTimeout / 2));
                while (response.Error == STUNQueryError.Timedout)
                {
                    // The remaining time is recomputed after each skipped datagram, so stray
                    // traffic cannot stretch the window.
                    int waitMs = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                    // Poll takes microseconds, hence the factor 1000.
                    if (waitMs <= 0 || !socket.Poll(waitMs * 1000, SelectMode.SelectRead))
                    {
                        break;
                    }
                    // The placeholder only needs an address family that matches the target.
                    EndPoint from = new IPEndPoint(target.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
                    int count;
                    try
                    {
                        count = socket.ReceiveFrom(buffer, ref from);
                    }
                    catch (SocketException)
                    {
                        // Ends only this attempt. Error is still Timedout, so the outer loop sends
                        // again if an attempt remains.
                        break;
                    }
                    // An error reply with a matching transaction also returns true, so it ends the
                    // wait as well.
                    if (parseResponse(buffer, count, transactionId, response))
                    {
                        response.From = (IPEndPoint)from;
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// The socket is always created and passed out, so the caller disposes it even when the
        /// test fails.
        /// </summary>
        private static Response tcpTest(IPEndPoint target, ref IPEndPoint local, out Socket socket)
        {
            Response response = new Response();
            socket = new Socket(target.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.Bind(local);
            local = (IPEndPoint)socket.LocalEndPoint;
            IAsyncResult connect = socket.BeginConnect(target, null, null);
            // Checking Connected skips EndConnect after a refused connect, so this returns
            // Timedout instead of throwing.
            if (!connect.AsyncWaitHandle.WaitOne(ReceiveTimeout) || !socket.Connected)
            {
                return response;
            }
            socket.EndConnect(connect);
            byte[] transactionId;
            socket.Send(buildBindingRequest(0, out transactionId));
            socket.ReceiveTimeout = ReceiveTimeout;
            byte[] header = receiveExact(socket, 20);
            if (header == null)
            {
                return response;
            }
            // Big-endian body length from header bytes 2 and 3, at most 65535.
            int length = (header[2] << 8) | header[3];
            byte[] body = receiveExact(socket, length);
            if (body == null)
            {
                return response;
            }
            byte[] message = header.Concat(body).ToArray();
            if (!parseResponse(message, message.Length, transactionId, response))
            {
                // parseResponse returns false only for a short message or a foreign transaction
                // ID.
                response.Error = STUNQueryError.BadTransactionID;
            }
            response.From = target;
            return response;
        }

        /// <summary>
        /// Loops because a TCP Receive can return fewer bytes than asked. A closed peer (0 bytes)
        /// or a receive timeout yields null; a length of 0 returns an empty array.
        /// </summary>
        private static byte[] receiveExact(Socket socket, int length)
        {
            byte[] data = new byte[length];
            int offset = 0;
            try
            {
                while (offset < length)
                {
                    int count = socket.Receive(data, offset, length - offset, SocketFlags.None);
                    if (count <= 0)
                    {
                        return null;
                    }
                    offset += count;
                }
            }
            catch (SocketException)
            {
                return null;
            }
            return data;
        }

        /// <summary>
        /// Returns false to mean the message is ignored. True means the message belongs to this
        /// transaction, and response.Error is then set.
        /// </summary>
        private static bool parseResponse(byte[] data, int count, byte[] transactionId, Response response)
        {
            if (count < 20 || !data.AsSpan(4, 16).SequenceEqual(transactionId))
            {
                return false;
            }
            ushort type = readUInt16(data, 0);
            if (type == (ushort)STUNMessageTypes.BindingErrorResponse)
            {
                response.Error = STUNQueryError.ServerError;
                return true;
            }
            if (type != (ushort)STUNMessageTypes.BindingResponse)
            {
                response.Error = STUNQueryError.BadResponse;
                return true;
            }
            // Stops at the declared length or at the received bytes, whichever ends first.
            int end = Math.Min(count, 20 + readUInt16(data, 2));
            int offset = 20;
            while (offset + 4 <= end)
            {
                ushort attrType = readUInt16(data, offset);
                int attrLength = readUInt16(data, offset + 2);
                int value = offset + 4;
                // A truncated attribute ends the walk, but the reply still counts as Success with
                // whatever was read.
                if (value + attrLength > end)
                {
                    break;
                }
                switch (attrType)
                {
                    case ATTR_MAPPED_ADDRESS:
                        // MAPPED_ADDRESS overwrites an earlier XOR value, while the XOR forms only
                        // fill an empty slot; a null decode keeps the earlier value.
                        response.Mapped = readAddress(data, value, attrLength, null) ?? response.Mapped;
                        break;
                    case ATTR_XOR_MAPPED_ADDRESS:
                    case ATTR_XOR_MAPPED_ADDRESS_OLD:
                        response.Mapped = response.Mapped ?? readAddress(data, value, attrLength, transactionId);
                        break;
                    case ATTR_CHANGED_ADDRESS:
                    case ATTR_OTHER_ADDRESS:
                        // The first changed or other address seen is kept.
                        response.Changed = response.Changed ?? readAddress(data, value, attrLength, null);
                        break;
                }
                // Values are padded to 4 bytes: length 8 moves 8 bytes on, length 5 also moves 8.
                offset = value + ((attrLength + 3) & ~3);
            }
            response.Error = STUNQueryError.Success;
            return true;
        }

        /// <summary>
        /// Reads family at offset+1, port at offset+2 and the IPv4 address at offset+4. Only family
        /// 0x01 with 8 or more bytes decodes; any other family yields null.
        /// </summary>
        private static IPEndPoint readAddress(byte[] data, int offset, int length, byte[] xorKey)
        {
            if (length < 8 || data[offset + 1] != 0x01)
            {
                return null;
            }
            byte[] address = new byte[4];
            Buffer.BlockCopy(data, offset + 4, address, 0, 4);
            int port = readUInt16(data, offset + 2);
            if (xorKey != null)
            {
                // The XOR key is the transaction ID, whose first four bytes buildBindingRequest
                // filled with the cookie. The port uses key bytes 0 and 1, and the address uses
                // bytes 0 to 3.
                port ^= (xorKey[0] << 8) | xorKey[1];
                for (int i = 0; i < 4; i++)
                {
                    address[i] ^= xorKey[i];
                }
            }
            return new IPEndPoint(new IPAddress(address), port);
        }

        /// <summary>
        /// Big-endian, as all STUN header and attribute fields are.
        /// </summary>
        private static ushort readUInt16(byte[] data, int offset)
        {
            return (ushort)((data[offset] << 8) | data[offset + 1]);
        }

        private static void writeUInt16(byte[] data, int offset, ushort value)
        {
            data[offset] = (byte)(value >> 8);
            data[offset + 1] = (byte)value;
        }
    }
}
