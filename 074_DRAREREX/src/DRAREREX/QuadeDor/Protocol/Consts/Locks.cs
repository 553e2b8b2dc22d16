/*
 * Lock flags, one bit each of a byte: six ControlTimer bits, then CstOP2ATag and CstOP2BCode at
 * the top.
 */
using System;

namespace DRAREREX.QuadeDor.Protocol.Consts
{
    [Flags]
    internal enum Locks : byte
    {
        ControlTimer1 = 0x01,
        ControlTimer2 = 0x02,
        ControlTimer3 = 0x04,
        ControlTimer4 = 0x08,
        ControlTimer5 = 0x10,
        ControlTimer6 = 0x20,
        CstOP2ATag = 0x40,
        CstOP2BCode = 0x80,
    }

}
