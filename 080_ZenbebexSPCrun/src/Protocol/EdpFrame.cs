using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zenbebex.SPC.run.Protocol
{
    /// <summary>
    /// Base class for all frames. It specifies how to determine targets of message.
    /// </summary>
    internal abstract class EdpFrame
    {
        /// <summary>
        /// Payload of frame.
        /// </summary>
        internal List<byte> Data = new List<byte>();
        /// <summary>
        /// Raw data of frame.
        /// </summary>
        private byte[] _rawData;

        /// <summary>
        /// Fixed header size in bytes: header, version, flag, three 4-byte ids, command major and
        /// minor, 2-byte CRC and 2-byte length. A frame with no payload is exactly this long.
        /// </summary>
        private const int MIN_SIZE = 21;

        private const byte HEADER = 0x45;

        private const byte VERSION = 0x02;

        /// <summary>
        /// Create instance of class.
        /// </summary>
        internal EdpFrame()
        {
            _flag = ProtocolFlags.NotReplyCompressed;
        }

        /// <summary>
        /// Seq.No 32-Bit for sent status command.
        /// </summary>
        internal uint SequenceNumber { get; set; }

        /// <summary>
        /// 32-Bit Serial Number. This is the unique SPC ID. The source address of a frame received 
        /// from an individual panel should be set to the panel serial number. A frame received 
        /// from the SPC Gateway should set the customer reference field.
        /// </summary>
        internal uint SourceId { get; set; }

        /// <summary>
        /// 32-Bit Serial Number. The destination address of a frame destined for an SPC panel should be set to 
        /// the serial number.The destination address of a frame destined for an SPC Gateway should be set to 
        /// the customer reference.
        /// </summary>
        internal uint DestinationId { get; set; }

        /// <summary>
        /// Function code for common commands. It is used for determine what command it is.
        /// </summary>
        internal FunctionCode CommandMajor { get; set; }

        /// <summary>
        /// Command minor code.
        /// </summary>
        internal byte CommandMinor { get; set; }

        /// <summary>
        /// 16-bit CRC (Cyclic Redundancy Check)
        ///	All messages have a 16-bit CRC check on them.
        /// </summary>
        internal ushort CRC { get; private set; }

        /// <summary>
        /// Length of frame.
        /// </summary>
        internal ushort Length { get; private set; }

        /// <summary>
        /// Additional flags.
        /// </summary>
        private ProtocolFlags _flag;

        /// <summary>
        /// Returns text-based description of frame.
        /// </summary>
        internal virtual string Description
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The actual frame is concatenation of the data field and Command major and minor fields.
        /// </summary>
        protected virtual void OnGetBytes()
        {
            // Layout: offset 0 header, 1 version, 2 flag, 3 sequence, 7 source, 11 destination, 15
            // major, 16 minor, 17-18 CRC, 19-20 payload length, 21 payload. BitConverter writes
            // these in host byte order, which is little-endian on the usual Windows targets.
            var list = new List<byte>();
            list.Add(HEADER);
            list.Add(VERSION);
            list.Add((byte)_flag);
            list.AddRange(BitConverter.GetBytes(SequenceNumber));
            list.AddRange(BitConverter.GetBytes(SourceId));
            list.AddRange(BitConverter.GetBytes(DestinationId));
            list.Add((byte)CommandMajor);
            list.Add(CommandMinor);
            // Placeholder for the CRC at offsets 17-18; it is overwritten once the whole frame has
            // been built.
            list.Add(0);
            list.Add(0);
            // Length counts payload bytes only, so a 5-byte payload gives a 26-byte frame.
            Length = (ushort)Data.Count;
            list.AddRange(BitConverter.GetBytes(Length));
            list.AddRange(Data);
            _rawData = list.ToArray();
            // The CRC routine skips offsets 17 and 18, so the zero placeholder does not affect the
            // result.
            CRC = calculateCRC(_rawData);
            byte[] crc = BitConverter.GetBytes(CRC);
            _rawData[17] = crc[0];
            _rawData[18] = crc[1];
        }

        /// <summary>
        /// Get frame as byte list.
        /// </summary>
        internal List<byte> GetBytes()
        {
            // The bytes are built once and then cached, so changes to Data or ids after the first
            // call are not reflected in later calls.
            if (_rawData == null)
                OnGetBytes();
            return _rawData.ToList<byte>();
        }

        protected virtual bool OnParseData(List<byte> data)
        {
            return true;
        }

        /// <summary>
        /// Initialize instance from stream of bytes.
        /// </summary>
        /// <param name="data">Received frame.</param>
        /// <returns>True if success. Otherwise returns false.</returns>
        internal bool Parse(List<byte> data)
        {

            // Kept even when parsing fails, so a later GetBytes returns the received bytes
            // unchanged.
            _rawData = data.ToArray();
            if (_rawData.Length >= MIN_SIZE && _rawData[0] == HEADER && _rawData[1] == VERSION)
            {
                
                // The CRC is read before the length check because both must pass before any field
                // is trusted.
                CRC = BitConverter.ToUInt16(_rawData, 17);
                // The total size must equal 21 plus the declared payload length; a short or padded
                // frame is rejected.
                if (_rawData.Length == (MIN_SIZE + edp_net2hs(_rawData, 19)) && calculateCRC(_rawData) == CRC)
                {
                    _flag = (ProtocolFlags)_rawData[2];
                    SequenceNumber = BitConverter.ToUInt32(_rawData, 3);
                    SourceId = BitConverter.ToUInt32(_rawData, 7);
                    DestinationId = BitConverter.ToUInt32(_rawData, 11);
                    CommandMajor = (FunctionCode)_rawData[15];
                    CommandMinor = _rawData[16];

                    Length = BitConverter.ToUInt16(_rawData, 19);

                    // This repeats the size check with the same little-endian length, so it always
                    // passes once the check above has passed.
                    if (_rawData.Length == (MIN_SIZE + this.Length))
                    {
                        Data = _rawData.Skip(MIN_SIZE).ToList();
                        // Subclasses validate the command codes and decode the payload; the base
                        // implementation accepts any payload.
                        return OnParseData(Data);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Return 2 bytes from packet as a little-endian value.
        /// </summary>
        internal UInt16 edp_net2hs(byte[] packet, int index)
        {
            // The low byte comes first: bytes 0x05 0x00 give 5.
            return Convert.ToUInt16(packet.ElementAt(index + 1) << 8 | packet.ElementAt(index));
        }

        /// <summary>
        /// Calculate crc.
        /// </summary>
        internal UInt16 calculateCRC(byte[] data)
        {
            // The loop runs over the header plus the declared payload, bounded by the array
            // length. The two CRC bytes are excluded so the same routine works when building a
            // frame and when checking one.
            UInt16 i = 0;
            UInt16 length = 0;
            UInt16 crcOffset = 0;
            int offset = 0;
            byte tmp;
            byte crcl = 0xff;
            byte crch = 0xff;

            // The declared payload length is read from the frame itself, so the length field must
            // already be written.
            length = (ushort)(edp_net2hs(data, 19) + 21);
            crcOffset = 17;

            while (i < length && offset < data.Length)
            {
                if (i != crcOffset + 0 && i != crcOffset + 1)
                {
                    // Each step shifts the 16-bit register left by one, adds the data byte to the
                    // low half, and applies the XOR mask if the top bit was set before the shift.
                    tmp = crch;
                    ushort value = (ushort)(((crch << 8) + crcl) << 1);
                    crcl = (byte)value;
                    crch = (byte)(value >> 8);
                    // Byte addition wraps without carrying into crch.
                    crcl += data[offset];
                    if ((tmp & 0x80) == 0x80)
                    {
                        crcl ^= 0x97;
                        crch ^= 0xa0;
                    }

                }
                i++;
                offset++;
            }
            return (UInt16)((crch << 8) + crcl);
        }
    }
}
