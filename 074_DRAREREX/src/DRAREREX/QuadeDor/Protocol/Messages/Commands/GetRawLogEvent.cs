/*
 * Requests raw log events starting at a log number. The payload is a two-byte log number followed
 * by the number of events wanted.
 */
using System;
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class GetRawLogEvent : CommandMessage
    {
        internal UInt16 LogNumber { get; private set; }
        internal byte EventsCount { get; private set; }

        internal GetRawLogEvent(UInt16 logNumber, byte eventsCount = 1)
            : base(Command.GetRawLogEvent)
        {
            LogNumber = logNumber;
            EventsCount = eventsCount;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            // BitConverter writes LogNumber in the host's byte order, low byte first on
            // little-endian machines. The count byte is appended after those two bytes.
            List<byte> bytes = new List<byte>(BitConverter.GetBytes(LogNumber));
            bytes.Add(EventsCount);
            return bytes;
        }

        /// <summary>
        /// Each event needs 8 bytes on top of a fixed 6, so 3 events need a Length of at least 30.
        /// Longer replies still pass.
        /// </summary>
        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return (responseMessage.Command == Command) && 
                   (responseMessage.Length >= (6 + (8 * EventsCount)));
        }
    }
}
