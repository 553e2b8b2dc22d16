/*
 * Reply to a TCP establish frame; it parses only as Connection with minor code 3, the value
 * TcpEstablishRequest sets.
 */
namespace Zenbebex.SPC.run.Protocol.ConnectionControl
{
    using System.Collections.Generic;

    internal class TcpEstablishResponse : EdpResponse
    {
        /// <summary> <inheritdoc /> </summary>
        protected override bool OnParseData(List<byte> data)
        {
            return CommandMajor == FunctionCode.Connection && CommandMinor == 3;
        }
    }
}
