/*
 * Carries a single monitoring result, either a list of events or a device state. Each constructor
 * sets one of the two and leaves the other null.
 */
using System.Collections.Generic;

namespace zk.run.Devices
{
    /// <summary>
    /// Результат мониторинга
    /// </summary>
    sealed class ZKMonitoringResult
    {
        internal readonly List<ZKDeviceEvent> Events;
        internal readonly ZKDeviceState State;

        internal ZKMonitoringResult(List<ZKDeviceEvent> events)
        {
            Events = events;
            State = null;
        }

        internal ZKMonitoringResult(ZKDeviceState st)
        {
            Events = null;
            State = st;
        }
    }
}
