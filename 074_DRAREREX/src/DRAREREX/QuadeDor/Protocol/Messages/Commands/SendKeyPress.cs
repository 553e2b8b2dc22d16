/*
 * Command that simulates one keypad key press by sending the KeypressCode enum value as a single
 * byte.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class SendKeyPress : CommandMessage
    {
        internal KeypressCode Code { get; private set; }

        internal SendKeyPress(KeypressCode code)
            : base(Command.SendKeyPress)
        {
            Code = code;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {   
            yield return (byte) Code;
        }
    }
}
