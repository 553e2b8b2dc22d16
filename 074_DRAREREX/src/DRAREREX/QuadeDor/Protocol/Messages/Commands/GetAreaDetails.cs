/*
 * Requests the details of a single area by sending its number as one raw byte.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    internal class GetAreaDetails : CommandMessage
    {
        internal byte AreaNumber { get; private set; }

        internal GetAreaDetails(byte number)
            : base(Command.GetAreaDetails)
        {
            AreaNumber = number;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            yield return AreaNumber;
        }

        /// <summary>
        /// Accepts a reply for this command whose Length is exactly 0x1F (31). It also accepts any
        /// reply for which IsNak is true, so a refusal counts as the answer to this request.
        /// </summary>
        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return (responseMessage.Command == Command && 
                    responseMessage.Length == 0x1F) ||
                   responseMessage.IsNak();
        }
    }
}
