/*
 * Requests one user's record by the protocol-encoded user number. The reply must carry this
 * command and have a Length of at least 21.
 */
using System.Collections.Generic;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class GetUser : CommandMessage
    {
        internal int UserNumber { get; private set; }

        internal GetUser(int userNumber)
            : base(Command.GetUser)
        {
            UserNumber = userNumber;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return protocol.GetUserNumber(UserNumber);
        }

        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return responseMessage.Command == Command && responseMessage.Length >= 21;
        }
    }
}
