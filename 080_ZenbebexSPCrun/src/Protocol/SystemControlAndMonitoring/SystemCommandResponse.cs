/*
 * Accepts a parsed frame only when it is a SystemCmd reply with minor code 1 and a non-empty
 * payload.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenbebex.SPC.run.Protocol.SystemControlAndMonitoring
{
    internal class SystemCommandResponse : EdpResponse
    {
        protected override bool OnParseData(List<byte> data)
        {
            return CommandMajor == FunctionCode.SystemCmd && CommandMinor == 1 && Data.Any();
        }
    }
}
