/*
 * Requests a run of area flags. The payload is two raw bytes, the first flag index and then how
 * many flags to read, with one flag by default.
 */
using System.Collections.Generic;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class GetAreaFlags : CommandMessage
    {
        internal byte StartFlag { get; private set; }
        internal byte FlagCount { get; private set; }

        internal GetAreaFlags(byte startFlag, byte flagCount = 1)
            : base(Command.GetAreaFlags)
        {
            StartFlag = startFlag;
            FlagCount = flagCount;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            yield return StartFlag;
            yield return FlagCount;
        }

        /// <summary>
        /// Length must be at least 6 plus FlagCount. For example, 4 flags need 10 or more, and
        /// since the sum is done in int, a count of 255 needs 261.
        /// </summary>
        internal override bool IsValidReply(ResponseMessage responseMessage)
        {
            return responseMessage.Command == Command && responseMessage.Length >= 6 + FlagCount;
        }
    }
}
