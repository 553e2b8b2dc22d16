/*
 * Sub-codes of the connection function: a poll, a TCP establish, and the reply to each.
 */
namespace Zenbebex.SPC.run.Protocol
{
    internal enum ConnectionSubCode : byte
    {
        Poll = 0x00,
        PollReply = 0x01,
        TcpEstablish = 0x02,
        TcpEstablishReply = 0x03,
    }
}
