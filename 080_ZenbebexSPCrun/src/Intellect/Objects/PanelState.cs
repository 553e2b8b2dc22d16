/*
 * Panel condition flags that combine in one value, such as Connected | Tamper = 0x03; Disconnected
 * is zero, meaning no flag set.
 */
using System;

namespace Zenbebex.SPC.run.Intellect.Objects
{
    [Flags]
    internal enum PanelState
    {
        Disconnected = 0x00,
        Connected = 0x01,
        Tamper = 0x02,
        Fault = 0x04,
        EngineerMode = 0x08,
        PsuBattery = 0x10,
        PsuMain = 0x20,
    }
}
