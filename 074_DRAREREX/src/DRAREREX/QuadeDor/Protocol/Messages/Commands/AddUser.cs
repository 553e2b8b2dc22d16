/*
 * Command that adds a user to the panel. Its payload is exactly the bytes the User struct produces
 * for the given protocol, with nothing added before or after them.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;
using DRAREREX.QuadeDor.Protocol.Structs;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    internal class AddUser : CommandMessage
    {
        internal User User { get; private set; }

        internal AddUser(User user)
            : base(Command.AddUser)
        {
            User = user;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return User.GetRawData(protocol);
        }
    }
}
