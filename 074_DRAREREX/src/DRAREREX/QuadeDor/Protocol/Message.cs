/*
 * Builds and parses the framed packets exchanged with the panel. A frame is the start byte 't',
 * the message type, the total frame length, a sequence number, the payload (whose first byte is
 * the command or event code) and a trailing CRC-8. GetRawData wraps a subclass's GetData bytes in
 * this framing. Parse walks a received buffer frame by frame, checks each CRC, and hands event and
 * response frames to EventMessage.TryParse and ResponseMessage.TryParse.
 */
using System.Collections.Generic;
using System.Linq;
using DRAREREX.QuadeDor.Protocol.Consts;
using System;

namespace DRAREREX.QuadeDor.Protocol
{
    internal class Message
    {
        internal static byte MessageStart = (byte)'t';

        #region Properties

        public MessageType MessageType { get; private set; }
        public byte SequenceNumber { get; protected set; }
        
        #endregion

        #region Methods

        /// <summary>
        /// Subclasses return the payload without framing; the base message has none.
        /// </summary>
        protected virtual IEnumerable<byte> GetData(IProtocol protocol)
        {
            return Enumerable.Empty<byte>();
        }

        protected Message(MessageType type)
        {
            MessageType = type;
        }

        /// <summary>
        /// Inserting at index 0 in reverse order yields start, type, length, sequence, payload,
        /// CRC. The length byte is computed after the sequence byte is inserted, so Count + 4
        /// equals payload + 5: four header bytes plus the CRC. A one-byte command payload therefore
        /// gives a length byte of 6 and a 6-byte frame.
        /// </summary>
        internal byte[] GetRawData(byte sequence, IProtocol protocol)
        {
            var result = new List<byte>(GetData(protocol));
            result.Insert(0, sequence);
            result.Insert(0, (byte)(result.Count + 4));
            result.Insert(0, (byte)MessageType);
            result.Insert(0, MessageStart);
            // The CRC covers every byte before it, including the start byte.
            result.Add(CalcCRC8(result, result.Count));

            return result.ToArray();
        }
      
        /// <summary>
        /// CRC-8 with initial value 0xFF and polynomial 0x85, shifting most significant bit first,
        /// with no final XOR. It processes at most `bytes` bytes starting at `start`, and fewer if
        /// the data ends first.
        /// </summary>
        internal static byte CalcCRC8(IEnumerable<byte> data, int bytes, int start = 0)
        {
            byte crc = 0xFF;
            byte DBPOLY = 0x85;
            int count = 0;
            foreach (byte _byte in data.Skip(start))
            {
                // Counting before the check is what stops the loop after exactly `bytes` bytes.
                if (++count > bytes)
                {
                    break;
                }

                crc = (byte)(crc ^ _byte);
                for (sbyte i = 0; i < 8; i++)
                {
                    if ((crc & 0x80) == 0x80)
                    {
                        crc = (byte)((crc << 1) ^ DBPOLY);
                    }
                    else
                    {
                        crc <<= 1;
                    }
                }
            }

            return crc;
        }

        /// <summary>
        /// Lazy iterator, so nothing is read until the result is enumerated. Buffers shorter than 5
        /// bytes yield nothing.
        /// </summary>
        internal static IEnumerable<Message> Parse(byte[] res, IProtocol protocol)
        {
            if (res.Length < 5)
            {
                yield break;
            }

            // Each step jumps by the length byte of the current frame, so frames must be back to
            // back. The loop bound keeps res[start + 2] inside the buffer.
            for (int start = 0; start < res.Length - 2; start += res[start + 2])
            {
                int messageLength = res[start + 2];
                // A wrong start byte, a length below the five-byte minimum, or a length past the
                // buffer end stops the whole parse, and later frames in the buffer are dropped.
                // The minimum also prevents a zero step from looping forever.
                if (res[start] != MessageStart || messageLength < 5 || messageLength > res.Length - start)
                {
                    yield break;
                }

                // Because this CRC has no final XOR, running it over an intact frame including its
                // own CRC byte yields 0.
                if (CalcCRC8(res, messageLength, start) != 0)
                {
                    yield break;
                }

                // Each frame is copied, so sub-parsers see offsets relative to the frame start:
                // [3] sequence, [4] code, [5] first data byte.
                var data = new byte[messageLength];
                Array.Copy(res, start, data, 0, messageLength);

                Message message;
                switch ((MessageType)res[start + 1])
                {
                    // Command and notification frames, and unknown types, produce no message.
                    case MessageType.Command:
                        break;
                    case MessageType.Notification:
                        break;
                    case MessageType.Message:
                        if (Messages.EventMessage.TryParse(data, protocol, out message))
                        {
                            yield return message;
                        }

                        break;
                    case MessageType.Response:
                        if (Messages.ResponseMessage.TryParse(data, protocol, out message))
                        {
                            yield return message;
                        }

                        break;
                }
            }
        }

        #endregion
    }
}
