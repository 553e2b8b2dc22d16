/*
 * Holds parsed per-entity states of a status reply, keyed by entity number.
 */
using System.Collections.Generic;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class CommandStatusResponse<T> : CommandResponse where T : struct
    {
        internal Dictionary<int, T> States = new Dictionary<int, T>();
    }
}
