/*
 * Logs on by sending the code string as plain ASCII bytes, with no length byte or padding.
 * Characters outside ASCII become '?', and a null code makes GetBytes throw.
 */
using System.Collections.Generic;
using System.Text;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class LogOn : CommandMessage
    {
        internal string UDLCode { get; private set; }

        internal LogOn(string udl)
            : base(Command.LogOn)
        {
            UDLCode = udl;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return Encoding.ASCII.GetBytes(UDLCode);
        }
    }
}
