/*
 * Byte codes for area commands; the values are explicit and not in declaration order, such as
 * Unset = 0x02.
 */
namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal enum AreaStateCommand : byte
    {
        Set = 0x01,
        PartsetA = 0x0F,
        PartsetB = 0x10,
        SetDelay = 0x1F,
        Unset = 0x02,
        ForceSet = 0x1E,
    }
}
