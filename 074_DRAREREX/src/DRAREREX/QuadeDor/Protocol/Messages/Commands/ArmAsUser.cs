/*
 * Command that arms on behalf of one user. The payload is only the user number in the protocol's
 * encoding, and there is no reply check of its own.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class ArmAsUser : CommandMessage
    {
        internal int UserNumber { get; private set; }

        internal ArmAsUser(int userNumber)
            : base(Command.ArmAsUser)
        {
            UserNumber = userNumber;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return protocol.GetUserNumber(UserNumber);
        }
    }
}
