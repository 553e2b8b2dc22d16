/*
 * Requests the names of consecutive areas by sending the first area number and the count as two
 * raw bytes.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class GetAreaText : CommandMessage
    {
        internal byte StartAreaNumber { get; private set; }
        internal byte AreaCount { get; private set; }

        internal GetAreaText(byte areaNumber, byte areaCount = 1)
            : base(Command.GetAreaText)
        {
            StartAreaNumber = areaNumber;
            AreaCount = areaCount;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return new byte[] {
					StartAreaNumber, 
					AreaCount
                };
        }

        /// <summary>
        /// This is an exact match: 16 bytes per area on top of a fixed 6. So 2 areas need a Length
        /// of exactly 38, and a count of 0 needs exactly 6.
        /// </summary>
        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return responseMessage.Command == Command && responseMessage.Length == (6 + (16 * AreaCount));
        }
    }
}
