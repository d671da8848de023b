/*
 * Converts the fixed-size frame stream header between its little-endian byte form and typed
 * fields, and pairs a header with its payload bytes as a media frame. DecodeFrameHeader checks and
 * fills a header from received bytes, and EncodeFrameHeader produces the bytes for sending.
 * MxMediaFrame keeps its own copy of the header, so a frame can sit in a queue without being
 * affected by the header object it was built from. The frame's seconds and milliseconds are
 * combined into one millisecond value, which the queues use for duration and pacing.
 */
using System;
using System.Buffers.Binary;
using System.Reflection;

namespace MeldaLor
{
    // 40-byte frame stream header (FSH), little-endian, preceding every media payload
    public class MxFrameHeader
    {
        public const uint FSH_MAGIC_CODE = 0x000001FF;

        public uint mediaFrmLen;
        public uint timeStampSec;
        public ushort timeStampMsec;
        public ushort audSampleFrq;
        public byte codecType;
        public byte streamType;
        public byte frmType;
        public byte fps;
        public byte vidLoss;
        public byte playBackStatus;
        public byte vidResolution;
        public byte chNo;

        public MxFrameHeader()
        {
        }

        /// <summary>
        /// All fields are value types, so this shallow clone is a fully independent copy.
        /// </summary>
        internal MxFrameHeader copy()
        {
            return (MxFrameHeader)this.MemberwiseClone();
        }

        public bool DecodeFrameHeader(byte[] data)
        {
            try
            {
                // Rejected input leaves every field at its previous value, because nothing is
                // assigned until the magic and length checks pass.
                if (data == null || data.Length < MxConstants.FSH_LEN)
                {
                    return false;
                }
                ReadOnlySpan<byte> b = data;
                if (BinaryPrimitives.ReadUInt32LittleEndian(b) != FSH_MAGIC_CODE)
                {
                    return false;
                }
                uint len = BinaryPrimitives.ReadUInt32LittleEndian(b.Slice(4));
                // A declared frame length shorter than the header length is rejected.
                if (len < MxConstants.FSH_LEN)
                {
                    return false;
                }
                mediaFrmLen = len;
                timeStampSec = BinaryPrimitives.ReadUInt32LittleEndian(b.Slice(8));
                timeStampMsec = BinaryPrimitives.ReadUInt16LittleEndian(b.Slice(12));
                audSampleFrq = BinaryPrimitives.ReadUInt16LittleEndian(b.Slice(14));
                codecType = b[16];
                streamType = b[17];
                frmType = b[18];
                fps = b[19];
                vidLoss = b[20];
                playBackStatus = b[21];
                vidResolution = b[22];
                chNo = b[23];
                return true;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return false;
        }

        public void EncodeFrameHeader(out byte[] data)
        {
            // Only the first 24 bytes are written; any remaining header bytes stay zero.
            data = new byte[MxConstants.FSH_LEN];
            Span<byte> b = data;
            BinaryPrimitives.WriteUInt32LittleEndian(b, FSH_MAGIC_CODE);
            BinaryPrimitives.WriteUInt32LittleEndian(b.Slice(4), mediaFrmLen);
            BinaryPrimitives.WriteUInt32LittleEndian(b.Slice(8), timeStampSec);
            BinaryPrimitives.WriteUInt16LittleEndian(b.Slice(12), timeStampMsec);
            BinaryPrimitives.WriteUInt16LittleEndian(b.Slice(14), audSampleFrq);
            b[16] = codecType;
            b[17] = streamType;
            b[18] = frmType;
            b[19] = fps;
            b[20] = vidLoss;
            b[21] = playBackStatus;
            b[22] = vidResolution;
            b[23] = chNo;
        }
    }

    public class MxMediaFrame : IDisposable
    {
        public MxFrameHeader frameHeader;
        public byte[] payload;

        public MxMediaFrame()
        {
            frameHeader = new MxFrameHeader();
        }

        public MxMediaFrame(MxFrameHeader header)
        {
            // Because the header is copied, later edits to the caller's header object do not
            // change this frame's timestamp or flags.
            frameHeader = header != null ? header.copy() : new MxFrameHeader();
        }

        public long getTimeInMs()
        {
            // The seconds are widened to long before multiplying so large values cannot overflow
            // uint; for example, 12 s and 345 ms give 12345.
            return frameHeader == null ? 0 : (long)frameHeader.timeStampSec * 1000 + frameHeader.timeStampMsec;
        }

        public void Dispose()
        {
            // Only drops the payload reference; the header stays, so getTimeInMs still works after
            // disposal.
            payload = null;
        }
    }
}
