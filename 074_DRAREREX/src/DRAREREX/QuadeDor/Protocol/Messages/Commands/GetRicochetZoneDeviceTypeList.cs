/*
 * Requests device types for a run of zones. The payload is the protocol-encoded start zone
 * followed by a one-byte zone count.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    internal class GetRicochetZoneDeviceTypeList : CommandMessage
    {
        internal int StartZoneNumber { get; private set; }
        internal byte ZonesCount { get; private set; }

        internal GetRicochetZoneDeviceTypeList(int zoneNumber, byte zonesCount = 1)
            : base(Command.GetRicochetZoneDeviceTypeList)
        {
            StartZoneNumber = zoneNumber;
            ZonesCount = zonesCount;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            // The collection initializer runs after the constructor has copied the zone-number
            // bytes, so the count byte lands after them. The result is zone number, then count.
            var result = new List<byte>(protocol.GetZoneNumber(StartZoneNumber))
                             {
                                 ZonesCount
                             };
            return result;
        }

        /// <summary>
        /// Only a minimum Length of 7 is checked, however many zones ZonesCount asked for.
        /// </summary>
        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return responseMessage.Command == Command && responseMessage.Length >= 7;
        }
    }
}
