/*
 * Requests the names of a run of zones. The payload is the protocol-encoded start zone and then a
 * one-byte count.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class GetZoneText : CommandMessage
    {
        internal int StartZoneNumber { get; private set; }
        internal byte ZoneCount { get; private set; }

        internal GetZoneText(int zoneNumber, byte zoneCount = 1)
            : base(Command.GetZoneText)
        {
            StartZoneNumber = zoneNumber;
            ZoneCount = zoneCount;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            var result = new List<byte>(protocol.GetZoneNumber(StartZoneNumber))
                             {
                                 ZoneCount
                             };
            return result;
        }

        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            // The match is exact at 32 bytes per zone plus a fixed 6. So 3 zones need a Length of
            // 102, and the default single zone needs 38.
            return responseMessage.Command == Command && responseMessage.Length == (6 + (32 * ZoneCount));
        }
    }
}
