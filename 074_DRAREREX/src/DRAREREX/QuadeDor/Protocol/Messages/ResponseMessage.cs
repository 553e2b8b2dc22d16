/*
 * Panel reply to a command. TryParse keeps the sequence number from frame byte 3, the command code
 * from byte 4, the total frame length, and the bytes between the code and the CRC as Data. IsAck
 * and IsNak recognise one-byte acknowledgement replies.
 */
using System.Collections.Generic;
using System.Linq;
using DRAREREX.QuadeDor.Protocol.Consts;


namespace DRAREREX.QuadeDor.Protocol.Messages
{
    /// <summary>
    /// Представляет сообщегия, передаваемый от панели как ответ на команду от АРМ.
    /// </summary>
    internal class ResponseMessage : Message
    {
        #region Methods

        protected ResponseMessage(Command command, byte sequence, int length, IEnumerable<byte> data)
            : base(MessageType.Response)
        {
            Command = command;
            SequenceNumber = sequence;
            Length = length;
            Data = data;
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", MessageType, Command, System.BitConverter.ToString(Data.ToArray()));
        }
        #endregion

        #region Properties

        /// <summary>
        /// A deferred Skip/Take over the frame array from Parse, so each enumeration re-reads that
        /// array.
        /// </summary>
        internal IEnumerable<byte> Data { get; private set; }

        internal int Length { get; private set; }

        internal Command Command { get; private set; }
        #endregion

        #region methods

        internal bool IsAck()
        {
            // 6 and 21 are the ASCII ACK and NAK control codes. A reply counts as one only when
            // that code is the sole data byte.
            return Data.Count() == 1 && Data.First() == 6;
        }

        internal bool IsNak()
        {
            return Data.Count() == 1 && Data.First() == 21;
        }

        internal static bool TryParse(byte[] res, IProtocol protocol, out Message message)
        {
            if (res.Length < 6)
            {
                message = null;
                return false;
            }

            try
            {
                // Example: a 7-byte frame gives Length 7 and Data holding just the byte at index
                // 5. Parse passes a fresh copy for each frame.
                message = new ResponseMessage(
                (Command)res[4],
                res[3],
                res.Length,
                res.Skip(5).Take(res.Length - 6));

                return true;
            }
            catch
            {
                message = null;
                return false;
            }


        }

        #endregion
    }
}
