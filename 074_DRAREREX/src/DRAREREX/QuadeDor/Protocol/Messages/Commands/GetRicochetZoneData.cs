/*
 * Requests data for one zone by its protocol-encoded zone number. A reply is accepted when it
 * carries this command and has a Length of at least 9, and there is no NAK path.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    internal class GetRicochetZoneData : CommandMessage
    {
        internal int ZoneNumber { get; private set; }

        internal GetRicochetZoneData(int zoneNumber)
            : base(Command.GetRicochetZoneData)
        {
            ZoneNumber = zoneNumber;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return protocol.GetZoneNumber(ZoneNumber);
        }

        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return responseMessage.Command == Command && responseMessage.Length >= 9;
        }
    }
}
