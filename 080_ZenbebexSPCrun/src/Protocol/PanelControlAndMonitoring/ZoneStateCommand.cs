/*
 * Byte codes for the zone commands Zone sends: inhibit, deinhibit, isolate and deisolate.
 */
namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal enum ZoneStateCommand : byte
    {
        Inhibit = 0x03,
        Deinhibit = 0x04,
        Isolate = 0x09,
        Deisolate = 0x0A,
    }
}
