/*
 * Asks for the output state at one location by sending the Location enum as a single byte. Only a
 * reply with this command and a Length of exactly 7 is accepted.
 */
using System.Collections.Generic;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    internal class GetOutputState : CommandMessage
    {
        internal Location Location { get; private set; }

        internal GetOutputState(Location location)
            : base(Command.GetOutputState)
        {
            Location = location;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            yield return (byte)Location;
        }

        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return responseMessage.Command == Command && responseMessage.Length == 7;
        }
    }
}
