/*
 * Reply to a poll; it parses only as Connection with minor code 0x01, which is what PollRequest
 * sets on its replies.
 */
namespace Zenbebex.SPC.run.Protocol.ConnectionControl
{
    using System.Collections.Generic;

    internal class PollResponse : EdpResponse
    {
        /// <summary> <inheritdoc /> </summary>
        protected override bool OnParseData(List<byte> data)
        {
            return CommandMajor == FunctionCode.Connection && CommandMinor == 0x01;
        }
    }
}
