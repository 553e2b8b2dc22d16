/*
 * System command with the single payload byte 1, whose reply is parsed as GetPanelStatusResponse.
 */
using System.Collections.Generic;

namespace Zenbebex.SPC.run.Protocol.SystemControlAndMonitoring
{
    internal class GetPanelStatusRequest : SystemCommandRequest<GetPanelStatusResponse>
    {
        public GetPanelStatusRequest(uint destination) : base(destination)
        {
            Data = new List<byte>() {
                1
            };
        }
    }
}
