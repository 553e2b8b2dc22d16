/*
 * Sub-codes of the event function, separating an event from its reply.
 */
namespace Zenbebex.SPC.run.Protocol
{
    internal enum EventSubCode : byte
    {
        Event = 0x00,
        Reply = 0x01,
    }
}
