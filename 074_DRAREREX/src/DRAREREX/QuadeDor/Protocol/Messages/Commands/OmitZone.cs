/*
 * Command that omits one zone. The payload is only the zone number in the protocol's encoding, and
 * the reply check is left to the base class.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class OmitZone : CommandMessage
    {
        internal int ZoneNumber { get; private set; }

        internal OmitZone(int zoneNumber)
            : base(Command.OmitZone)
        {
            ZoneNumber = zoneNumber;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return protocol.GetZoneNumber(ZoneNumber);
        }
    }
}
