/*
 * Builds the payload of a panel command asking for the states of zones from start to stop.
 */
using System;
using System.Collections.Generic;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class GetZoneStatusRequest : CommandRequest<GetZoneStatusResponse>
    {
        internal UInt16 NumberStatrt;
        internal UInt16 NumberStop;

        public GetZoneStatusRequest(uint destination, UInt16 start, UInt16 stop)
            : base(destination)
        {
            NumberStatrt = start;
            NumberStop = stop;
            // Payload is EntityType.Zone, then start and stop as BitConverter bytes; start 1, stop
            // 8 on a little-endian host gives type, 01 00, 08 00.
            Data = new List<byte>() {
                (byte)EntityType.Zone
            };
            Data.AddRange(BitConverter.GetBytes(NumberStatrt));
            Data.AddRange(BitConverter.GetBytes(NumberStop));
        }
    }
}
