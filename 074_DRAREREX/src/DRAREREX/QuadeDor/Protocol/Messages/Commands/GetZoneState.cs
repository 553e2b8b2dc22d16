/*
 * Requests the states of a run of zones. The payload is the protocol-encoded start zone followed
 * by a one-byte count.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class GetZoneState : CommandMessage
    {
        internal int StartZoneNumber { get; private set; }
        internal byte ZonesCount { get; private set; }

        internal GetZoneState(int zoneNumber, byte zonesCount = 1)
            : base(Command.GetZoneState)
        {
            StartZoneNumber = zoneNumber;
            ZonesCount = zonesCount;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            // The initializer appends ZonesCount after the zone-number bytes already copied in by
            // the constructor.
            var result = new List<byte>(protocol.GetZoneNumber(StartZoneNumber))
							{
								ZonesCount
							};
            return result;
        }

        /// <summary>
        /// This is an exact check: Length minus 6 must equal the count. So 8 zones need a Length of
        /// exactly 14, and both shorter and longer replies are rejected.
        /// </summary>
        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return responseMessage.Command == Command && 
				(responseMessage.Length - 6) == ZonesCount;
        }
    }
}
