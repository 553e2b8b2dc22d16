/*
 * Transport protocol choice stored in one byte: UDP is zero, TCP is one.
 */
namespace Zenbebex.SPC.run.Contracts
{
    internal enum TransportLayer : byte
    {
        Udp = 0x00,
        Tcp = 0x01,
    }
}
