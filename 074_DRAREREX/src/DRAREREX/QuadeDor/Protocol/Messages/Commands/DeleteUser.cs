/*
 * Command that deletes one user from the panel. The payload is only the user number as encoded by
 * IProtocol, and checking the reply is left to the base class.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class DeleteUser : CommandMessage
    {
        internal int UserNumber { get; private set; }

        internal DeleteUser(int userNumber)
            : base(Command.DeleteUser)
        {
            UserNumber = userNumber;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return protocol.GetUserNumber(UserNumber);
        }
    }
}
