/*
 * Requests the details of one zone, sent as the protocol's encoding of the zone number.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    internal class GetZoneDetails : CommandMessage
    {
        internal int ZoneNumber { get; private set; }

        internal GetZoneDetails(int startZone) 
            : base(Command.GetZoneDetails)
        {
            ZoneNumber = startZone;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return protocol.GetZoneNumber(ZoneNumber);
        }

        /// <summary>
        /// A matching command needs a Length of 40 or more. A reply for which IsNak is true is also
        /// taken as the answer, so a refusal does not count as unmatched.
        /// </summary>
        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return (responseMessage.Command == Command && responseMessage.Length >= 40) || 
                    responseMessage.IsNak();
        }
    }
}
