/*
 * Adds to the base object a thread-safe map of floors keyed by string; it sends no state events of
 * its own.
 */
using DRAREREX.Misc;
using SharpHandlers;
using System.Collections.Concurrent;

namespace Valnotra.ValnotraRun.Objects
{
    class Elevator : BaseObject
    {
        internal readonly ConcurrentDictionary<string, Floor> Floors = new ConcurrentDictionary<string, Floor>();
        internal Elevator(Msg parameters, IMessageSender eventSender)
            : base(parameters, eventSender)
        { 
        }
    }
}
