/*
 * Byte values for zone states from 0x00 to 0x0D, which Zone stores and maps to notice state names.
 */
namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal enum ZoneState : byte
    {
        Isolate = 0x00,
        Inhibit = 0x01,
        Soak = 0x02,
        Offline = 0x03,
        Dcsub = 0x04,
        Alarm = 0x05,
        AlarmConfirmed = 0x06,
        Trouble = 0x07,
        Masked = 0x08,
        Closed = 0x09,
        Open = 0x0A,
        Short = 0x0B,
        Discon = 0x0C,
        Fault = 0x0D,
    }
}
