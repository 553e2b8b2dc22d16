/*
 * Parameter groups, each a distinct single bit, so any set of groups combines into one mask.
 */
using System;

namespace Protocol {
    [Flags] internal enum ParamGroup {
        Permanent = 1,
        Eventual = 2,
        OBD = 4,
        OBD_OEM = 8,
        LVCAN200 = 16,
        ALLCAN300 = 32,
        CANCONTROL = 64,
        BLE = 128,
    }
}
