/*
 * Connection-function frame with minor code 0x02. Gate tries it after PollRequest, and its reply
 * uses minor code 0x03.
 */
namespace Zenbebex.SPC.run.Protocol.ConnectionControl
{
    using System.Collections.Generic;

    internal class TcpEstablishRequest : EdpRequest<TcpEstablishResponse>
    {
        /// <summary> <inheritdoc /> </summary>
        public TcpEstablishRequest() : this(0)
        {
        }

        /// <summary> <inheritdoc /> </summary>
        internal TcpEstablishRequest(uint number) : base(number, FunctionCode.Connection, 0x02)
        {
        }

        /// <summary> <inheritdoc /> </summary>
        protected override bool OnParseData(List<byte> data)
        {
            return CommandMajor == FunctionCode.Connection && CommandMinor == 0x02;
        }

        /// <summary> <inheritdoc /> </summary>
        internal override EdpResponse OnCreateResponse(EdpResponse response)
        {
            // Assigns the request's Data to the reply and sets minor code 0x03, which
            // TcpEstablishResponse checks for.
            var baseRes = base.OnCreateResponse(response);
            baseRes.Data = Data;
            baseRes.CommandMinor = 0x03;

            return baseRes;
        }
    }
}
