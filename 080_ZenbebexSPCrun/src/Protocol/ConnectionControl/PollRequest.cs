/*
 * Poll frame on the Connection function with minor code 0x00, whose reply is built with minor code
 * 0x01.
 */
namespace Zenbebex.SPC.run.Protocol.ConnectionControl
{
    using System.Collections.Generic;

    internal class PollRequest : EdpRequest<PollResponse>
    {
        /// <summary> <inheritdoc /> </summary>
        public PollRequest() : this(0)
        {
        }

        /// <summary> <inheritdoc /> </summary>
        internal PollRequest(uint number) : base(number, FunctionCode.Connection, 0x00)
        {
        }

        /// <summary> <inheritdoc /> </summary>
        protected override bool OnParseData(List<byte> data)
        {
            return CommandMajor == FunctionCode.Connection && CommandMinor == 0x00;
        }

        /// <summary> <inheritdoc /> </summary>
        internal override EdpResponse OnCreateResponse(EdpResponse response)
        {
            // The reply gets the poll's Data and minor code 0x01, the value PollResponse accepts.
            var baseRes = base.OnCreateResponse(response);
            baseRes.Data = Data;
            baseRes.CommandMinor = 0x01;

            return baseRes;
        }
    }
}
