/*
 * Builds the payload of a panel command asking for the states of areas from start to stop.
 */
using System;
using System.Collections.Generic;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class GetAreaStatusRequest : CommandRequest<GetAreaStatusResponse>
    {
        internal UInt16 NumberStatrt;
        internal UInt16 NumberStop;

        public GetAreaStatusRequest(uint destination, UInt16 start, UInt16 stop)
            : base(destination)
        {
            NumberStatrt = start;
            NumberStop = stop;
            // Payload is EntityType.Area, then start and stop as BitConverter bytes; start 1, stop
            // 16 on a little-endian host gives 5 bytes: type, 01 00, 10 00.
            Data = new List<byte>() {
                (byte)EntityType.Area
            };
            Data.AddRange(BitConverter.GetBytes(NumberStatrt));
            Data.AddRange(BitConverter.GetBytes(NumberStop));
        }
    }
}
