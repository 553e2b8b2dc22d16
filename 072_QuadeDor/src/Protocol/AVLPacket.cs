/*
 * Parses AVL packets arriving over UDP or TCP. Each static TryParse walks one offset through the
 * raw bytes, checks the frame fields, reads a one-byte record count and passes each record to
 * AVLRecord.TryParse. Any failed check returns false with a null result. On success, the private
 * constructor runs, the base sorts the records, and CreateAnswer builds the acknowledgement bytes,
 * whose layout differs per framing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal abstract class AVLPacket
    {
        internal readonly Codecs Codec;
        protected internal IReadOnlyList<AVLRecord> Records { get; protected set; }

        internal abstract byte[] CreateAnswer();

        protected AVLPacket(Codecs codec, IEnumerable<AVLRecord> records)
        {
            this.Codec = codec;
            // OrderBy is stable, so records with equal timestamps keep their wire order; otherwise
            // Records follows time, not packet order.
            Records = records.OrderBy(r => r.Timestamp).ToList();
        }
    }

    internal sealed class AVLPacketOverUDP: AVLPacket
    {
        private static readonly Byte NON_USABLE_BYTE = 0x01;

        internal readonly UInt16 PacketID;
        internal readonly Byte AVLPacketID;
        internal readonly String IMEI;

        private AVLPacketOverUDP(Codecs codec, IEnumerable<AVLRecord> records, UInt16 packetID, Byte avlPacketID, String imei)
            : base(codec, records)
        {
            PacketID = packetID;
            AVLPacketID = avlPacketID;
            IMEI = imei;
        }

        internal override byte[] CreateAnswer()
        {
            var answer = new List<byte>() { 0x00, 0x05, NON_USABLE_BYTE, AVLPacketID, (Byte)Records.Count };
            // Inserting at index 2 puts the packet ID between the 0x00 0x05 prefix and the 0x01
            // byte. Reverse turns BitConverter's little-endian host order high byte first, so ID
            // 0x1234 yields 00 05 12 34 01, then the AVL packet ID and the count.
            answer.InsertRange(2, BitConverter.GetBytes(PacketID).Reverse());
            return answer.ToArray();
        }

        internal static Boolean TryParse(Byte[] raw, out AVLPacketOverUDP result)
        {
            result = null;

            if (raw.Length <= 52)
                return false;

            Int32 parseOffset = 0;

            UInt16 pacerLength = raw.GetUInt16Reversed(ref parseOffset);
            // The length field counts every byte after itself, so a 60-byte datagram must declare
            // 58.
            if (pacerLength != raw.Length - 2)
                return false;

            UInt16 packetID = raw.GetUInt16Reversed(ref parseOffset);
            if (raw[parseOffset++] != NON_USABLE_BYTE)
                return false;
            Byte avlPacketID = raw[parseOffset++];

            String imei;
            if (!IMEIPacket.TryParseIMEI(raw, ref parseOffset, out imei))
                return false;

            // Only the CODEC8Ext codec byte is accepted; the record count after it is one byte, so
            // at most 255 records.
            if (raw[parseOffset++] != (byte)Codecs.CODEC8Ext)
                return false;

            Byte count = raw[parseOffset++];
            List<AVLRecord> records = new List<AVLRecord>();
            for (Int32 i = 0; i < count; i++)
            {
                AVLRecord record;
                if (!AVLRecord.TryParse(raw, ref parseOffset, out record))
                    return false;

                records.Add(record);
            }

            result = new AVLPacketOverUDP(Codecs.CODEC8Ext, records, packetID, avlPacketID, imei);
            return true;
        }
    }

    internal sealed class AVLPacketOverTCP: AVLPacket
    {
        private AVLPacketOverTCP(Codecs codec, IEnumerable<AVLRecord> records)
            : base(codec, records)
        {
        }

        internal override byte[] CreateAnswer()
        {
            // The acknowledgement is the record count as four bytes, reversed from host order, so
            // three records give 00 00 00 03 on a little-endian host.
            return BitConverter.GetBytes((UInt32)Records.Count).Reverse().ToArray();
        }

        internal static Boolean TryParse(Byte[] raw, out AVLPacketOverTCP result)
        {
            result = null;

            // Frames shorter than 15 bytes are rejected before any field is read.
            if (raw.Length < 4 + 4 + 1 + 1 + 1 + 4)
                return false;

            Int32 parseOffset = 0;

            if (raw.GetUInt32Reversed(ref parseOffset) != 0x00000000)
                return false;

            // The declared length excludes the 4-byte zero preamble, the length field and the
            // 4-byte CRC, hence minus 12: a 45-byte frame must declare 33.
            if (raw.GetUInt32Reversed(ref parseOffset) != raw.Length - 12)
                return false;

            if(raw[parseOffset++] != (Byte)Codecs.CODEC8Ext)            
                return false;

            // The CRC covers the data field from offset 8 up to the CRC. It is read at a fixed
            // index, so parseOffset stays on the record count.
            UInt16 crc = Crc16.ComputeChecksum(raw, 8, raw.Length - 12);
            if ( raw.GetUInt32Reversed(raw.Length - 4) != crc)
                return false;

            Byte count = raw[parseOffset++];
            List<AVLRecord> records = new List<AVLRecord>();
            for (Int32 i = 0; i < count; i++)
            {
                AVLRecord record;
                if (!AVLRecord.TryParse(raw, ref parseOffset, out record))
                    return false;

                records.Add(record);
            }

            result = new AVLPacketOverTCP(Codecs.CODEC8Ext, records);
            return true;
        }
    }
}
