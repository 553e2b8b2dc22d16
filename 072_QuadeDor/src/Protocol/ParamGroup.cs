/*
 * Bit-flag groups: each value is a distinct power of two, so values combine with bitwise OR.
 */
using System;

namespace Protocol
{
    [Flags]
    enum ParamGroup
    {
        Permanent = 1,
        Eventual = 2,
        OBD = 4,
        OBD_OEM = 8,
        LVCAN200 = 16,
        ALLCAN300 = 32,
        CANCONTROL = 64,
        BLE = 128
    }
}
