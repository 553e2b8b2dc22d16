/*
 * Event mask in 16 bits: All is 0x3E, every event bit but DebugMessage; Object sets all sixteen.
 */
using System;

namespace DRAREREX.QuadeDor.Protocol.Consts
{
    [Flags]
    internal enum EventMessages : ushort
    {
        DebugMessage = 0x0001,
        ZoneEvent = 0x0002,
        AreaEvent = 0x0004,
        OutputEvent = 0x0008,
        UserEvent = 0x0010,
        LogEvent = 0x0020,
        All = 0x003E,
        Object = 0xffff,
    }
}
