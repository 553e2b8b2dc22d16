/*
 * Requests one log event as text by sending its 16-bit log number.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    internal class GetTextLogEvent : CommandMessage
    {
        internal UInt16 LogNumber { get; private set; }

        internal GetTextLogEvent(UInt16 logNumber)
            : base(Command.GetTextLogEvent)
        {
            LogNumber = logNumber;
        }

        /// <summary>
        /// The two bytes come from BitConverter in host order. For example, log 0x0102 is sent as
        /// 0x02, 0x01 on a little-endian host.
        /// </summary>
        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return BitConverter.GetBytes(LogNumber);
        }

        /// <summary>
        /// Any reply of this command with a Length of 6 or more is accepted.
        /// </summary>
        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return responseMessage.Command == Command &&
                   responseMessage.Length >= 6;
        }
    }
}
