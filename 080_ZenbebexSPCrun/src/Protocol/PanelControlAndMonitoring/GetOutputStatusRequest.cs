/*
 * Builds the payload of a panel command asking for the states of outputs from start to stop.
 */
using System;
using System.Collections.Generic;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class GetOutputStatusRequest : CommandRequest<GetOutputStatusResponse>
    {
        internal UInt16 NumberStart;
        internal UInt16 NumberStop;

        public GetOutputStatusRequest(uint destination, UInt16 start, UInt16 stop)
            : base(destination)
        {
            NumberStart = start;
            NumberStop = stop;
            // Payload is EntityType.Output, then start and stop as BitConverter bytes, 5 bytes in
            // all; on a little-endian host start 2 becomes 02 00.
            Data = new List<byte>() {
                (byte)EntityType.Output
            };
            Data.AddRange(BitConverter.GetBytes(NumberStart));
            Data.AddRange(BitConverter.GetBytes(NumberStop));
        }
    }
}
