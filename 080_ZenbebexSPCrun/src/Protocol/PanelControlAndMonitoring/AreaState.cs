/*
 * Byte values for area set levels, from unset through two partsets to fullset.
 */
namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal enum AreaState : byte
    {
        Unset = 0x00,
        Partset_A = 0x01,
        Partset_B = 0x02,
        Fullset = 0x03,
    }
}
