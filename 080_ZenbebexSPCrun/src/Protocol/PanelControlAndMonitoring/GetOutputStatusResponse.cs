/*
 * Maps a binary output status reply onto the requested number range, one payload byte per output
 * after the reply byte.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class GetOutputStatusResponse : CommandStatusResponse<bool>
    {
        protected override bool OnParseData(List<byte> data)
        {
            // Every byte after the first must be 0 or 1; DefaultIfEmpty lets a one-byte payload
            // pass with max 0.
            if (base.OnParseData(data) && Data.Skip(1).DefaultIfEmpty().Max<byte>() <= 1)
            {
                GetOutputStatusRequest r = this.Request as GetOutputStatusRequest;
                if (r == null)
                    return false;
                if (r.NumberStart == r.NumberStop && r.NumberStart == 0)
                    return false;
                // Start 3, stop 5 and payload [code,1,0,1] give 3→true, 4→false, 5→true; a short
                // payload ends the loop early.
                for (int number = r.NumberStart, index = 1; number <= r.NumberStop && index < Data.Count; number++, index++)
                {
                    States.Add(number, Data[index] != 0);
                }
                return States.Any();
            }
            return false;
        }
    }
}
